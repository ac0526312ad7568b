/*
 * Collects the credentials, pincode, activation code and Asl needed to activate the app, and saves
 * them only after a remote check succeeds. Init pre-fills the fields from the saved account and
 * settings. SelectRegionAndAsl opens the region selector with this object as listener, and the
 * chosen Asl comes back through the ReturnValue setter. SaveAsync validates the fields, builds an
 * Account and awaits DoActivate, which fetches the patient list and posts a license request. Only
 * if DoActivate leaves HasError unset does SaveAsync persist the account, settings and
 * practitioner and move on to the SetAccessCode page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core.Data;
using cyriLia.Certificati.Core.ViewModels;
using Xamarin.Auth;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class AuthorizationViewModel : ViewModelBase, ICallbackListener<cyriLia.Certificati.Core.Model.Asl>
    {
        public bool? IsAuthenticated
        {
            get { return Get<bool?>(); }
            set { Set(value); }
        }

        public string Username
        {
            get { return Get<String>(); }
            set { Set(value); }
        }

        public string Password
        {
            get { return Get<String>(); }
            set { Set(value); }
        }

        public string Pincode
        {
            get { return Get<String>(); }
            set { Set(value); }
        }

        public string ActivationCode
        {
            get { return Get<String>(); }
            set { Set(value); }
        }

        public string ValidationMessage
        {
            get { return Get<String>(); }
            set { Set(value); }
        }

        public bool IsValidationFailed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public Model.Asl Asl
        {
            get { return Get<Model.Asl>(); }
            set { Set(value); }
        }

        public bool ShowAslSelector
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public void Init()
        {
            // The account is looked up under the same service name that SaveAsync uses to store
            // it.
            var account = Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName);

            // An account that is already logged in goes straight to the access code page; the
            // fields below are still pre-filled afterwards.
            if (account.IsLogged())
            {
                ApplicationController.Current.NavigateTo(Pages.Identifiers.SetAccessCode, null);
            }

            if (account != null)
            {
                // These property keys match the keys written into the Account dictionary in
                // SaveAsync.
                Username = account.Properties["Username"];
                Pincode = account.Properties["Pincode"];

            }

            var codiceAsl = ApplicationController.Current.Settings.Get(Constants.Settings.MEFCodiceAsl);
            var codiceRegione = ApplicationController.Current.Settings.Get(Constants.Settings.MEFCodiceRegione);

            // The Asl is restored only when a code was stored. It is looked up by CodiceAsl inside
            // the stored region's list; if no entry matches, Asl stays null and SaveAsync will ask
            // the user to select one.
            if (!string.IsNullOrEmpty(codiceAsl))
            {
                Asl = ClassificationDAL.SearchAslByRegion(codiceRegione).FirstOrDefault(asl => asl.CodiceAsl == codiceAsl);
            }

            ShowAslSelector = true;
        }

        public void SelectRegionAndAsl()
        {
            var param = new Dictionary<string, object>();
            // Passing this object as listener lets RegionSearchViewModel forward the chosen Asl
            // into ReturnValue, which also sets Asl.
            param.Add(Pages.Arguments.CallbackListener, this);

            ApplicationController.Current.NavigateTo(Pages.Identifiers.RegionSelector, param);
        }

        public async Task SaveAsync()
        {
            IsValidationFailed = false;

            // Each field is also refused when it equals its literal word, such as "username". The
            // checks run in order and stop at the first failure, so only one message is shown at a
            // time.
            if (string.IsNullOrEmpty(Username) || Username.Equals("username"))
            {
                ValidationMessage = "Inserire una username valida";
                IsValidationFailed = true;
                return;
            }

            if (string.IsNullOrEmpty(Password) || Password.Equals("password"))
            {
                ValidationMessage = "Inserire una password valida";
                IsValidationFailed = true;
                return;
            }

            if (string.IsNullOrEmpty(Pincode) || Pincode.Equals("pincode"))
            {
                ValidationMessage = "Inserire un pincode valido";
                IsValidationFailed = true;
                return;
            }

            if (string.IsNullOrEmpty(ActivationCode) || ActivationCode.Equals("codice"))
            {
                ValidationMessage = "Inserire un codice di attivazione valido";
                IsValidationFailed = true;
                return;
            }

            if (Asl == null)
            {
                ValidationMessage = "Selezionare la ASL di appartenenza";
                IsValidationFailed = true;
                return;
            }                

            // The Account is keyed by Username, and its properties carry everything Init later
            // reads back.
            var account = new Account(Username, new Dictionary<string, string>
            {
                {"Username",Username},
                {"Password",Password},
                {"Pincode",Pincode},
                {"ActivationCode",ActivationCode},
                {"AslCode",Asl.CodiceAsl},
                {"RegionCode", Asl.CodiceRegione}
            });

            var practitioner = Model.Practitioner.LoadFromAccount(account);

            // DoActivate does not throw; it reports failure through HasError, which the next check
            // reads before anything is saved.
            await DoActivate(practitioner, account);
           
            // HasError is a nullable bool, and null is treated as no error.
            if (HasError != null && (bool)HasError)
            {
                return;
            }               

            // Persistence runs only after a successful activation; the two settings hold the Asl
            // and region codes that Init uses to restore Asl.
            Context.Current.SaveAccount(Constants.Slave.Account.MEFServiceName, account);
            ApplicationController.Current.Settings.Set(Constants.Settings.MEFCodiceAsl, Asl.CodiceAsl);
            ApplicationController.Current.Settings.Set(Constants.Settings.MEFCodiceRegione, Asl.CodiceRegione);
            PractitionerDAL.Save(practitioner);
            ApplicationController.Current.NavigateTo(Pages.Identifiers.SetAccessCode, null);
        }


        async Task DoActivate(Model.Practitioner practitioner, Account account)
        {
            HasError = false;
            try
            {
                // IsLoading is dropped and raised again around each new LoadingMessage, once per
                // activation step.
                IsLoading = false;
                LoadingMessage = "Verifica credenziali in corso";
                IsLoading = true;

                SogeiClient sogeiClient = new SogeiClient(account);
              
                // The network calls run off the UI thread, so the loading messages show meanwhile.
                var patients = await Task.Run(() => sogeiClient.ElencoAssistiti(practitioner));

                // The patient list is cached before the license check, so it stays cached even if
                // that check fails.
                Cache.Patients = patients;

                IsLoading = false;
                LoadingMessage = "Verifica codice di attivazione in corso";
                IsLoading = true;

                // The request is a POST with a 30000 ms timeout, that is 30 seconds.
                var httpRequest = (HttpWebRequest)WebRequest.Create("http://updates.vendor.example/checkupdates/xml/reply/ActivationLicense");

                httpRequest.Method = "POST";
                httpRequest.Timeout = 30000;

                // The XML body carries the activation code, the fixed platform "Android", the
                // application code and version from DeviceInfo, and SecUtil.Hash of Username
                // instead of the username itself.
                var request = string.Format(
                    "<ActivationLicense xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://schemas.datacontract.org/2004/07/valvivex.it.LiveUpdates\">\n<ActivationCode>{0}</ActivationCode>\n<PlatformType>{1}</PlatformType>\n<ProductCode>{2}</ProductCode>\n<ProductVersion>{3}</ProductVersion>\n<UserActivationID>{4}</UserActivationID>\n</ActivationLicense>",
                    ActivationCode, "Android", ApplicationController.Current.DeviceInfo.ApplicationCode, ApplicationController.Current.DeviceInfo.ApplicationVersion, SecUtil.Hash(Username));

                var bytes = Encoding.UTF8.GetBytes(request);

                // GetRequestStream, GetResponse and XDocument.Load all block, so each is wrapped
                // in Task.Run like the patient list call.
                var requestStream = await Task.Run(() => httpRequest.GetRequestStream());

                requestStream.Write(bytes, 0, bytes.Length);

                var webResponse = await Task.Run(() => httpRequest.GetResponse());

                var responseStream = webResponse.GetResponseStream();

                var document = await Task.Run(() => XDocument.Load(responseStream));

                // All descendants are scanned, matching on local name only so the namespace is
                // ignored; every visited element name is written to the console.
                var el = document.Root.Descendants().FirstOrDefault(element =>
                {
                    System.Console.WriteLine(element.Name);
                    return element.Name.LocalName == "PartnerCompany";
                });

                // A PartnerCompany element, when present, is stored in AppData as a GlobalSettings
                // row keyed "PartnerCompany" with the element's text, replacing any earlier row.
                // Its absence is not treated as an error.
                if (el != null)
                {
                    ConnectionProvider.Get(Databases.AppData).InsertOrReplace(new Model.GlobalSettings
                    {
                        Key = el.Name.LocalName,
                        Value = el.Value
                    }
                    );

                }
            }
            catch (WebException wex)
            {
                // WebException.Response is null when no HTTP response arrived, for example on a
                // timeout. A status 500 shows the server's StatusDescription alone; any other
                // status is wrapped in the generic activation message.
                var httpWebResponse = wex.Response as HttpWebResponse;

                if (httpWebResponse != null)
                {
                    if (httpWebResponse.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ErrorMessage = httpWebResponse.StatusDescription;
                        HasError = true;
                        return;
                    }

                    ErrorMessage = "Si è verificato un problema durante la procedura di attivazione (" + httpWebResponse.StatusDescription + ")";
                }
                else
                {
                    ErrorMessage = "Si è verificato un problema durante la procedura di attivazione (" + wex.Message + ")";
                }

                HasError = true;           
            }
            catch (Exception ex)
            {
                ErrorMessage = "Si è verificato un problema durante la procedura di attivazione (" + ex.Message + ")";
                HasError = true;
            }
            finally
            {
                // The finally block clears the loading indicator on every path, including the
                // early return in the 500 branch.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Setting ReturnValue, as the Asl selection chain does, also copies the value into Asl,
        /// which SaveAsync requires to be non-null.
        /// </summary>
        public Model.Asl ReturnValue 
        {
            get { return Get<cyriLia.Certificati.Core.Model.Asl>(); }
            set { Set(value);
                Asl = value;
            }
        }
    }
}
