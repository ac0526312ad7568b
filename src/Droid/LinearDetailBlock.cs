/*
 * A custom view showing a title, an editable value and a button, inflated from the block layout.
 * Clicks on the container or the button raise ItemClick, and each change to the value text raises
 * ValueChanged. Title, value and hint can be set in XML through the CustomBlock attributes or from
 * code.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Text;

namespace cyriLia.Certificati.Droid
{
	public class LinearDetailBlock : LinearLayout
	{
		private TextView TitleTextView;
		private TextView ValueTextView;
		private TextView Button;
		private LinearLayout LayoutContainer;
		
		public event EventHandler<System.EventArgs> ItemClick;
		public event EventHandler<System.EventArgs> ValueChanged;
		
		public LinearDetailBlock(Context context) : base(context)
		{
			Initialize(context, null);	
		}

	    public LinearDetailBlock(Context context, IAttributeSet attrs) : base(context, attrs)
	    {
	        Initialize(context, attrs);
	    }

	    public LinearDetailBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
	    {
	        Initialize(context, attrs);
	    }
	    
        private void Initialize(Context context, IAttributeSet attrs)
        {
			((LayoutInflater)base.Context.GetSystemService(Android.Content.Context.LayoutInflaterService)).Inflate(Resource.Layout.block, this, true);
			
			// The views are looked up after inflating with attachToRoot true, since the layout's
			// children then belong to this block.
			LayoutContainer = FindViewById<LinearLayout>(Resource.Id.LayoutContainer);
			TitleTextView = FindViewById<TextView>(Resource.Id.TitleTextView);
			ValueTextView = FindViewById<TextView>(Resource.Id.ValueTextView);
			Button = FindViewById<TextView>(Resource.Id.Button);
			
			LayoutContainer.Click += HandleClick;
			
			// Also fires when ValueText is assigned from code, because that writes to the same
			// text view.
			ValueTextView.AfterTextChanged += HandleAfterTextChanged;
			Button.Click += HandleClick;

	        if (attrs != null)
	        {
	            // Reads title, value and hint from the CustomBlock styleable, where absent
	            // attributes give null, then recycles the typed array once read.
	            var array = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomBlock, 0, 0);
				
				TitleText = array.GetString (Resource.Styleable.CustomBlock_title);
				ValueText = array.GetString (Resource.Styleable.CustomBlock_value);
				ValueHint = array.GetString (Resource.Styleable.CustomBlock_hint);
				
				array.Recycle();
	        }
        }
        
        private void HandleAfterTextChanged (object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			if(ValueChanged!=null)
				ValueChanged.Invoke(sender, new EventArgs());
		}

        private void HandleClick (object sender, System.EventArgs e)
		{
			if(ItemClick!=null)
				ItemClick.Invoke(sender, e);
		}
		
		public string TitleText
		{
			get { return TitleTextView.Text; }
			set { TitleTextView.Text = value; }
		}

		public string ValueText
		{
			get { return ValueTextView.Text; }
			set { ValueTextView.Text = value; }
		}
		
		public string ValueHint
		{
			get { return ValueTextView.Hint; }
			set { ValueTextView.Hint = value; }
		}
		
		public override bool RequestFocus (FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect)
		{
			// Focus requests on the block go to the value view, so focusing the block puts the
			// cursor in its value.
			return ValueTextView.RequestFocus(direction, previouslyFocusedRect);
		}
	}
}
