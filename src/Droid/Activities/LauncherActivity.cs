using Android.App;
using Android.OS;

namespace cyriLia.Certificati.Droid.Activities
{
	/// <summary>
	/// Entry point: opens the root page (Welcome, SetAccessCode or Patients) and closes.
	/// </summary>
	[Activity(Label = "Certificati", MainLauncher = true, NoHistory = true)]
	public class LauncherActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			ApplicationController.Current.NavigateTo(ApplicationController.Current.GetRootPageIdentifier());

			Finish();
		}
	}
}
