/*
 * Keeps the app access code as a SHA-1 hash in application settings and checks an entered code by
 * hashing it and comparing. Setting a null or empty code stores an empty string, which
 * HasAccessCode treats as no code.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using cyriLia.Certificati.Droid.Activities;
using System.Security.Cryptography;
using System.Text;

namespace cyriLia.Certificati.Droid
{
	public class AndroidSecurityService : ISecurityService
	{
		private const string AccessCodeName = "AccessCodeFARMA";
		Encoding encoding;
		HashAlgorithm hashAlgorithm;
		
		public AndroidSecurityService()
		{
			encoding = Encoding.UTF8;
			hashAlgorithm = SHA1.Create();
		}

		public bool HasAccessCode()
		{
			return !string.IsNullOrEmpty(GetAccessCode());
		}
		
		public bool IsAccessCodeValid(string accessCode)
		{
			return GetAccessCode() == Hash(accessCode);
		}
		
		public void SetAccessCode(string accessCode)
		{
			var hash = !string.IsNullOrEmpty(accessCode) ? Hash(accessCode) : "";
			ApplicationController.Current.GetService<IApplicationSettings>().Set(AccessCodeName, hash);
		}
		
		public string GetAccessCode()
		{
			return ApplicationController.Current.GetService<IApplicationSettings>().Get(AccessCodeName);	
		}
		
		private string Hash(string accessCode)
		{
			// The digest bytes are turned into a string by UTF-8 decoding. The same conversion
			// runs both when storing and when checking, so the same code yields equal strings.
			var bytes = hashAlgorithm.ComputeHash(encoding.GetBytes(accessCode));
			return encoding.GetString(bytes);
		}
	}
}
