// Stand-in for Xamarin.Auth's OAuth1Authenticator: its UI is the sign-in page opened in the
// browser; the redirect address that brings the app back completes it.
using System;
using Android.Content;

namespace Xamarin.Auth
{
	public class OAuth1Authenticator
	{
		readonly Uri _authorizeUrl;

		public OAuth1Authenticator(Uri authorizeUrl)
		{
			_authorizeUrl = authorizeUrl;
		}

		/// <summary>
		/// Raised with the redirect address when the sign-in completes.
		/// </summary>
		public event EventHandler<Uri> Completed;

		/// <summary>
		/// The intent that opens the sign-in page; the authenticator then waits for the redirect.
		/// </summary>
		public Intent GetUI(Context context)
		{
			AndroidUrlHandler.Instance.Pending = this;
			return AndroidUrlHandler.ViewIntent(_authorizeUrl);
		}

		internal void OnRedirect(Uri url)
		{
			Completed?.Invoke(this, url);
		}
	}
}
