using System.Linq;
using Android.App;
using Xamarin.Auth;

namespace cyriLia.Certificati.Core
{
    /// <summary>
    /// The app's accounts, one per service, kept in the device's account store.
    /// </summary>
    public class Context
    {
        static Context _current;

        public static Context Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new Context();
                }

                return _current;
            }
        }

        AccountStore Store
        {
            get { return AccountStore.Create(Application.Context); }
        }

        /// <summary>
        /// Returns null when no account is stored for the service.
        /// </summary>
        public Account AccountFor(string serviceId)
        {
            return Store.FindAccountsForService(serviceId).FirstOrDefault();
        }

        /// <summary>
        /// The account takes the place of any account stored for the service.
        /// </summary>
        public void SaveAccount(string serviceId, Account account)
        {
            RemoveAccount(serviceId);
            Store.Save(account, serviceId);
        }

        public void RemoveAccount(string serviceId)
        {
            var store = Store;
            foreach (var account in store.FindAccountsForService(serviceId).ToList())
            {
                store.Delete(account, serviceId);
            }
        }
    }
}
