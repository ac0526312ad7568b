using Android.Content;
using Android.Util;
using Android.Widget;

namespace cyriLia.Certificati.Droid
{
	/// <summary>
	/// A TextView that draws its text with the app's typeface.
	/// </summary>
	public class StyledTextView : TextView
	{
		public StyledTextView(Context context) : base(context)
		{
			Initialize();
		}

		public StyledTextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public StyledTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			Typeface = Theme.DefaultTypeface;
		}
	}
}
