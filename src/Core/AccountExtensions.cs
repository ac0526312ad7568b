using Xamarin.Auth;

namespace cyriLia.Certificati.Core
{
    public static class AccountExtensions
    {
        /// <summary>
        /// An account is logged once activated: it holds the SAC credentials and the activation
        /// code. A missing account is not logged.
        /// </summary>
        public static bool IsLogged(this Account account)
        {
            return account != null
                && HasValue(account, "Username")
                && HasValue(account, "Password")
                && HasValue(account, "Pincode")
                && HasValue(account, "ActivationCode");
        }

        static bool HasValue(Account account, string key)
        {
            string value;
            return account.Properties.TryGetValue(key, out value) && !string.IsNullOrEmpty(value);
        }
    }
}
