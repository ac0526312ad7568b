// Stand-in for Xamarin.Auth's Account: a user name with its named properties (credentials and
// settings), as kept by the AccountStore.
using System.Collections.Generic;

namespace Xamarin.Auth
{
	public class Account
	{
		public Account(string username, Dictionary<string, string> properties)
		{
			Username = username;
			Properties = new Dictionary<string, string>(properties);
		}

		public string Username { get; set; }

		public Dictionary<string, string> Properties { get; }
	}
}
