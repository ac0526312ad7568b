using Android.Graphics;

namespace cyriLia.Certificati.Droid
{
	/// <summary>
	/// The typefaces the screens apply to their text views.
	/// </summary>
	public static class Theme
	{
		public static Typeface DefaultTypeface = Typeface.Default;

		public static Typeface TextViewTypeface = Typeface.Default;
	}
}
