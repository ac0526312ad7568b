/*
 * Intercepts inflation of the listed text widgets, matching names without regard to case, and
 * builds them through the inflater, adding the android.widget prefix to non-internal names. It
 * then posts a call that applies Theme.DefaultTypeface to any result that is a TextView. Any other
 * name returns null, so normal inflation takes over.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;

namespace cyriLia.Certificati.Droid.Activities
{
	public class LayoutInflaterFactory : Java.Lang.Object, LayoutInflater.IFactory
	{
		private static readonly string[] elements = new string[]{
			"TextView", "CheckedTextView", "EditText",
			"Button","com.android.internal.widget.DialogTitle",
			"com.android.internal.view.menu.ActionMenuItemView"
		};

		#region IFactory implementation

		public View OnCreateView (string name, Android.Content.Context context, Android.Util.IAttributeSet attrs)
		{
			if(elements.Any(e=>e.Equals(name, StringComparison.OrdinalIgnoreCase)))
			{
				if(!name.StartsWith("com.android.internal"))
					name="android.widget." + name;

				View view = LayoutInflater.From(context).CreateView(name, null, attrs);
				new Handler().Post(()=>
				{
					var tv=view as Android.Widget.TextView;
					if (tv!=null)
						tv.SetTypeface (Theme.DefaultTypeface, Android.Graphics.TypefaceStyle.Normal);
				});
				return view;
			}
			return null;
		}

		#endregion
	}
}
