/*
 * The application entry point. On creation it hooks the shared workflow into activity lifecycle
 * callbacks, registers that workflow and the Android services with ApplicationController, then
 * calls Init.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin;
using cyriLia.Certificati.Core;

namespace cyriLia.Certificati.Droid
{
	[Application(Debuggable=false, Logo="@drawable/cloud_icon", Icon="@drawable/cloud_icon", Label="Certificati", Theme="@style/CustomActionBarTheme", ManageSpaceActivity=typeof(cyriLia.Certificati.Droid.Activities.SettingsActivity))]
	public class cyriLiaApplication : Application
	{
		/// <summary>
		/// Static, so a single workflow instance both tracks lifecycles and performs navigation.
		/// </summary>
		public static AndroidApplicationWorkflow workflow = new AndroidApplicationWorkflow();
		
		public cyriLiaApplication(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership){}
		
		public override void OnCreate()
		{
			base.OnCreate();

            Insights.Initialize("YOUR_INSIGHTS_API_KEY", this.ApplicationContext);

            RegisterActivityLifecycleCallbacks(workflow);
			ApplicationController.Current.RegisterWorkflow(workflow);
			ApplicationController.Current.RegisterServices(
				new AndroidApplicationSettings(),
				new AndroidDeviceInfo(),
				new AndroidSecurityService(),
				new AndroidDialogService(),
				new AndroidDispatcherService()
			);
			
			// Init runs last, once the workflow and every service are registered.
			ApplicationController.Current.Init();
		}
	}
}
