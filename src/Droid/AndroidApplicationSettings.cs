/*
 * Stores string settings by name in the app's default shared preferences. Get returns null for an
 * unknown name, and Set commits through Apply without waiting for the disk write.
 */
using Android.App;
using Android.Content;
using Android.Preferences;

namespace cyriLia.Certificati.Droid
{
	public class AndroidApplicationSettings : IApplicationSettings
	{
		private ISharedPreferences SharedPreferences;
		
		public AndroidApplicationSettings()
		{
			SharedPreferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
		}

		public string Get(string name)
		{
			return SharedPreferences.GetString(name, null);
		}

		public void Set(string name, string value)
		{
			var editor = SharedPreferences.Edit();
			editor.PutString(name, value);
			editor.Apply();
		}
	}
}
