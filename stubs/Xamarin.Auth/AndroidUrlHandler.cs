// Stand-in for Xamarin.Auth's AndroidUrlHandler: opens web addresses in the browser and hands the
// redirect address that brings the app back to the authenticator whose sign-in page is open.
using System;
using Android.App;
using Android.Content;

namespace Xamarin.Auth
{
	public class AndroidUrlHandler : ICustomUrlHandler
	{
		public static AndroidUrlHandler Instance { get; } = new AndroidUrlHandler();

		/// <summary>
		/// The authenticator waiting for its redirect address, if any.
		/// </summary>
		internal OAuth1Authenticator Pending { get; set; }

		/// <summary>
		/// Starts the browser on the address, from the given context or the application's.
		/// </summary>
		public void OpenUrl(Uri url, Context context)
		{
			var intent = ViewIntent(url);
			intent.AddFlags(ActivityFlags.NewTask);
			(context ?? Application.Context).StartActivity(intent);
		}

		/// <summary>
		/// Hands the redirect address to the waiting authenticator; false when none is waiting.
		/// </summary>
		public bool HandleOpenUrl(Uri url)
		{
			var authenticator = Pending;
			Pending = null;
			if (authenticator == null)
			{
				return false;
			}
			authenticator.OnRedirect(url);
			return true;
		}

		/// <summary>
		/// The app is back without a redirect: the open sign-in is given up.
		/// </summary>
		public void WillEnterForeground()
		{
			Pending = null;
		}

		internal static Intent ViewIntent(Uri url)
		{
			return new Intent(Intent.ActionView, Android.Net.Uri.Parse(url.AbsoluteUri));
		}
	}
}
