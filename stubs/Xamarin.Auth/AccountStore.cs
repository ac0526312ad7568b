// Stand-in for Xamarin.Auth's AccountStore: the accounts are kept per service in accounts.json in
// the app's files folder, as {"SERVICE":[{"Username":"..","Properties":{..}}]}.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.Content;

namespace Xamarin.Auth
{
	public class AccountStore
	{
		readonly string _path;

		AccountStore(string path)
		{
			_path = path;
		}

		public static AccountStore Create(Context context)
		{
			return new AccountStore(Path.Combine(context.FilesDir.AbsolutePath, "accounts.json"));
		}

		public IEnumerable<Account> FindAccountsForService(string serviceId)
		{
			List<Account> accounts;
			return Load().TryGetValue(serviceId, out accounts) ? accounts : new List<Account>();
		}

		/// <summary>
		/// Replaces the service's account with the same user name, if any.
		/// </summary>
		public void Save(Account account, string serviceId)
		{
			var all = Load();
			List<Account> accounts;
			if (!all.TryGetValue(serviceId, out accounts))
			{
				accounts = new List<Account>();
				all.Add(serviceId, accounts);
			}
			accounts.RemoveAll(a => a.Username == account.Username);
			accounts.Add(account);
			Write(all);
		}

		public void Delete(Account account, string serviceId)
		{
			var all = Load();
			List<Account> accounts;
			if (all.TryGetValue(serviceId, out accounts) && accounts.RemoveAll(a => a.Username == account.Username) > 0)
			{
				Write(all);
			}
		}

		Dictionary<string, List<Account>> Load()
		{
			if (!File.Exists(_path))
			{
				return new Dictionary<string, List<Account>>();
			}
			return JsonSerializer.Deserialize<Dictionary<string, List<Account>>>(File.ReadAllText(_path));
		}

		void Write(Dictionary<string, List<Account>> all)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			// This stub writes the accounts as plain JSON text, unlike Xamarin.Auth on Android,
			// which keeps them in a password-protected key store file.
			File.WriteAllText(_path, JsonSerializer.Serialize(all));
		}
	}
}
