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

			// This screen never starts, so the workflow would keep it as its current activity and
			// the access code asked by the next screen would report back here instead of there.
			cyriLiaApplication.workflow.CurrentActivity = null;
		}
	}
}
