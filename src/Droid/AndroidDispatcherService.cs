/*
 * Posts actions to the Android main looper, so they run later on the UI thread.
 */
using System;

using Android.OS;

namespace cyriLia.Certificati.Droid
{
	public class AndroidDispatcherService : IDispatcherService, IDeviceService
	{
		public void Dispatch(Action action)
		{
			using (var handler = new Handler(global::Android.OS.Looper.MainLooper)) {
				handler.Post(action);
			}
		}
	}
}
