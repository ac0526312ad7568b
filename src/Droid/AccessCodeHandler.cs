/*
 * Times how long the app stays in the background. When the app returns after more than 30 seconds
 * and an access code is set, it navigates to the access-code page.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using cyriLia.Certificati.Core;
using System.Diagnostics;
using cyriLia.Certificati.Droid.Activities;

namespace cyriLia.Certificati.Droid
{
	public static class AccessCodeHandler
	{
		private static Stopwatch watcher = new Stopwatch();
		
		public static void EnterBackground()
		{
			// Only the first background entry starts timing, so repeated calls keep measuring from
			// the first one.
			if(!watcher.IsRunning)
				watcher.Start();
		}

		public static void EnterForeground()
		{
			var expire = false;
			
			if(watcher.IsRunning) { 
				watcher.Stop();
				// The elapsed time is read before Reset clears it, so each background period is
				// judged on its own.
				expire = watcher.ElapsedMilliseconds>30000;
				watcher.Reset();
			}

			var securityService = ApplicationController.Current.GetService<ISecurityService>();
			
			if(expire && securityService.HasAccessCode())
				ApplicationController.Current.NavigateTo(Pages.Identifiers.AccessCode, null);
		}
	}
}
