/*
 * Compound view with a title above an EditText. The layout is inflated into the block itself, and
 * the title, value, hint, password input and read-only state come from CustomBlock XML attributes.
 * The text properties read and write the child views directly, and focus requests are forwarded to
 * the value field.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace cyriLia.Certificati.Droid
{
	/// <summary>
	/// A title over an editable value. DonePressed is raised by the keyboard's done action.
	/// </summary>
	public class TitleValueBlock : LinearLayout
	{
		private TextView TitleTextView;
		private EditText ValueEditText;

		public event EventHandler<System.EventArgs> DonePressed;

		public TitleValueBlock(Context context) : base(context)
		{
			Initialize(context, null);
		}

		public TitleValueBlock(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(context, attrs);
		}

		public TitleValueBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize(context, attrs);
		}

		/// <summary>
		/// The layout is attached to this block, so FindViewById on the block finds its children.
		/// </summary>
		private void Initialize(Context context, IAttributeSet attrs)
		{
			((LayoutInflater)base.Context.GetSystemService(Android.Content.Context.LayoutInflaterService)).Inflate(Resource.Layout.titlevalueblock, this, true);

			TitleTextView = FindViewById<TextView>(Resource.Id.TitleValue_TitleTextView);
			ValueEditText = FindViewById<EditText>(Resource.Id.TitleValue_ValueEditText);

			ValueEditText.EditorAction += HandleEditorAction;

			// A block made in code has no attributes: its texts stay unset and the field stays
			// editable.
			if (attrs != null)
			{
				// An attribute missing from the XML gives null for the strings and the defaults
				// below for the number and the flag.
				var array = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomBlock, 0, 0);

				TitleText = array.GetString(Resource.Styleable.CustomBlock_TitleText);
				ValueText = array.GetString(Resource.Styleable.CustomBlock_ValueText);
				ValueHint = array.GetString(Resource.Styleable.CustomBlock_ValueHint);

				// ValueType 1 is "password" in the CustomBlock attributes.
				if (array.GetInt(Resource.Styleable.CustomBlock_ValueType, 0) == 1)
					ValueEditText.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;

				// A read-only block disables the field, so the value can be set only in code.
				ValueEditText.Enabled = !array.GetBoolean(Resource.Styleable.CustomBlock_Readonly, false);

				array.Recycle();
			}
		}

		private void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			// Only the Done action with a subscriber is marked handled; other actions keep the
			// keyboard's default behaviour.
			e.Handled = false;

			if (e.ActionId == ImeAction.Done && DonePressed != null)
			{
				DonePressed.Invoke(this, new EventArgs());
				e.Handled = true;
			}
		}

		public string TitleText
		{
			get { return TitleTextView.Text; }
			set { TitleTextView.Text = value; }
		}

		public string ValueText
		{
			get { return ValueEditText.Text; }
			set { ValueEditText.Text = value; }
		}

		public string ValueHint
		{
			get { return ValueEditText.Hint; }
			set { ValueEditText.Hint = value; }
		}

		/// <summary>
		/// RequestFocus() on the block moves the cursor into the value field, as AccessCodeActivity
		/// relies on after a wrong code.
		/// </summary>
		public override bool RequestFocus(FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect)
		{
			return ValueEditText.RequestFocus(direction, previouslyFocusedRect);
		}
	}
}
