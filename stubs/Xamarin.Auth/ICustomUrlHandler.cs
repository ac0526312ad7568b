// Stand-in for Xamarin.Auth's ICustomUrlHandler: something that opens a web address for the app.
using System;
using Android.Content;

namespace Xamarin.Auth
{
	public interface ICustomUrlHandler
	{
		void OpenUrl(Uri url, Context context);
	}
}
