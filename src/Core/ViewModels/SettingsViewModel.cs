/*
 * Edits the app settings and the credentials of the MEF service account. Init reads the stored
 * flags and host from ApplicationController settings, the credentials from the MEF account and the
 * device data. Save asks for confirmation when a clean flag is on, validates the credentials,
 * stores the account, rewrites the settings if any changed, reinitialises the controller and
 * navigates. Every property lives in the dictionary of ViewModelBase through Get and Set, so all
 * of them read null until Init or a binding sets them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class SettingsViewModel : ViewModelBase
	{
        /// <summary>
        /// Null until Init runs; Save treats null like false.
        /// </summary>
        public bool? MustCleanAccount
        {
            get
            {
                return Get<bool?>();
            }
            set
            {
                Set(value);
            }
        }

        public bool? MustCleanDatabase
        {
            get
            {
                return Get<bool?>();
            }
            set
            {
                Set(value);
            }
        }

        public string ServerHost
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string MEFUsername
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string MEFPassword
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string MEFPincode
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string CloudName
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string DeviceId
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string DeviceName
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string AppVersion
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }      

        public string AppName
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string ArchiveId
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public void Init()
        {
            // Stored flags are strings. Null, empty or "0" means false and any other value means
            // true, so "1" and "yes" both give true.
            var notLogged = ApplicationController.Current.Settings.Get(Constants.Settings.NotLogged);
            var deleteDB = ApplicationController.Current.Settings.Get(Constants.Settings.DeleteDB);
            var host = ApplicationController.Current.Settings.Get(Constants.Settings.HostName);

            // Building FalseString or TrueString and parsing it back simply yields false or true.
            MustCleanAccount = bool.Parse(string.IsNullOrEmpty(notLogged) || notLogged == "0" ? bool.FalseString : bool.TrueString);
            MustCleanDatabase = bool.Parse(string.IsNullOrEmpty(deleteDB) || deleteDB == "0" ? bool.FalseString : bool.TrueString);
            ServerHost = host;

            // Without a stored MEF account the three credential fields keep their previous values,
            // which are null on first use.
            var mefAccount = Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName);
           
            if (mefAccount != null)
            {
                // The indexer throws if the stored account lacks any of these three keys.
                MEFUsername = mefAccount.Properties["Username"];
                MEFPassword = mefAccount.Properties["Password"];
                MEFPincode = mefAccount.Properties["Pincode"]; 
            }

            // Reading Practitioner may load it through PractitionerManager on first access. A null
            // result leaves CloudName empty.
            if (Practitioner != null)
                CloudName = Practitioner.Name + " " + Practitioner.Surname;
            else
                CloudName = "";

            DeviceName = ApplicationController.Current.DeviceInfo.DeviceName;
            // ToLower throws here if DeviceId or ArchiveId is null.
            DeviceId = ApplicationController.Current.DeviceInfo.DeviceId.ToLower();
            AppVersion = ApplicationController.Current.DeviceInfo.ApplicationVersion;
            AppName = ApplicationController.Current.DeviceInfo.ApplicationName;
            ArchiveId = ApplicationController.Current.DeviceInfo.ArchiveId.ToLower();
        }

        public async Task Save()
        {
            // Clears the error flag before validating again; ErrorMessage keeps its old text until
            // the next ShowError.
            HasError = false;

            // A null flag counts as false.
            var mustCleanAccount = MustCleanAccount == true;
            var mustCleanDatabase = MustCleanDatabase == true;

            // Confirmation is asked only when a clean flag is on. Any answer other than Button2
            // lets the save continue.
            if (mustCleanAccount || mustCleanDatabase)
            {
                var dialog = ApplicationController.Current.GetService<IDialogService>();
                // A Button2 ("No") result ends the save with nothing changed, not even the credentials.
                var result = await dialog.Ask("", "Questa impostazione cancellerà i dati dell'app dal dispositivo. Continuare?", "Si, cancella i dati", "No, non cancellare i dati");
                if (result == MessagingResult.Button2)
                    return;
            }

            // Validation runs after the confirmation. An empty value or the literal "username",
            // "password" or "pincode" is rejected, and each check stops the save with its own
            // message.
            if (string.IsNullOrEmpty(MEFUsername) || MEFUsername.Equals("username"))
            {
                ShowError("Inserire una username valida");
                return;
            }

            if (string.IsNullOrEmpty(MEFPassword) || MEFPassword.Equals("password"))
            {
                ShowError("Inserire una password valida");
                return;
            }

            if (string.IsNullOrEmpty(MEFPincode) || MEFPincode.Equals("pincode"))
            {
                ShowError("Inserire un pincode valido");
                return;
            }

            // An existing account is updated in place. Otherwise a new Account with an empty
            // username holds the three properties.
            var mefAccount = Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName);
            if (mefAccount == null)
            {
                var properties = new Dictionary<string, string>
                {
                    { "Username", this.MEFUsername },
                    { "Password", this.MEFPassword },
                    { "Pincode", this.MEFPincode }
                };

                mefAccount = new Account("", properties);
            }
            else
            {
                mefAccount.Properties["Username"] = MEFUsername;
                mefAccount.Properties["Password"] = MEFPassword;
                mefAccount.Properties["Pincode"] = MEFPincode;
            }

            // The account is saved before the settings are compared, so the credentials persist
            // even when nothing else changed.
            Context.Current.SaveAccount(Constants.Slave.Account.MEFServiceName, mefAccount);

            // Flags are written as "1" or "0", the form Init reads back.
            var newMustCleanAccount = MustCleanAccount == true ? "1" : "0";
            var newMustCleanDatabase = MustCleanDatabase == true ? "1" : "0";
            var newHost = ServerHost;

            bool shouldRestart = false;

            // The settings are rewritten only when at least one of the three stored strings
            // differs. For example, stored "0" against a new "1" for NotLogged triggers the
            // rewrite and ApplicationController.Init; if all three match, neither happens.
            if (ApplicationController.Current.Settings.Get(Constants.Settings.NotLogged) != newMustCleanAccount
                || ApplicationController.Current.Settings.Get(Constants.Settings.DeleteDB) != newMustCleanDatabase
                || ApplicationController.Current.Settings.Get(Constants.Settings.HostName) != newHost)
            {
                // All three keys are written together, including the ones that did not change.
                ApplicationController.Current.Settings.Set(Constants.Settings.NotLogged, newMustCleanAccount);
                ApplicationController.Current.Settings.Set(Constants.Settings.DeleteDB, newMustCleanDatabase);
                ApplicationController.Current.Settings.Set(Constants.Settings.HostName, newHost);

                shouldRestart = true;
            }

            if (shouldRestart)
                ApplicationController.Current.Init();

            // With the account-clean flag on, the user goes to the Welcome page; otherwise
            // navigation goes back with an empty argument dictionary.
            if (MustCleanAccount == true)
                ApplicationController.Current.NavigateTo(Pages.Identifiers.Welcome, null);
            else
                ApplicationController.Current.NavigateBack(new Dictionary<string, object>());
        }
	}
}
