/*
 * Lets the user choose, confirm or skip an app access code through ISecurityService. Init runs
 * once per instance and goes straight to the Patients page when a code already exists. Save checks
 * the length and the confirmation, stores the code, sets the AccessCodeJustSet flag in Global, and
 * clears the connection pool and creates the database through ConnectionProvider before
 * navigating. Failures in Save are shown through ErrorMessage and HasError, and Skip stores an
 * empty code.
 */
using System;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core.Data;
using cyriLia.Certificati.Core.Model;
using Xamarin.Auth;    

namespace cyriLia.Certificati.Core.ViewModels
{
    public class SetAccessCodeViewModel : ViewModelBase
    {
        public SetAccessCodeViewModel ()
        {           
            // Both fields start as empty strings so that the Length and Equals calls in Save never
            // run on null before the view sets them.
            AccessCode = "";
            AccessCodeConfirmation = "";

            SecurityService = ApplicationController.Current.GetService<ISecurityService>();
        }

        private string _accessCodeConfirmation;

        public string AccessCodeConfirmation
        {
            get
            {
                return _accessCodeConfirmation;
            }

            set
            {
                if (value == _accessCodeConfirmation)
                    return;
                
                _accessCodeConfirmation = value;
                OnPropertyChanged();
            }
        }

        private string _accessCode;

        public string AccessCode
        {
            get
            {
                return _accessCode;
            }

            set
            {
                if (value == _accessCode)
                    return;
                
                _accessCode = value;
                OnPropertyChanged();
            }
        }

        private ISecurityService SecurityService;

        private bool _initialized;
        public void Init()
        {
            // Later calls on the same instance return here without navigating again.
            if (_initialized)
                return;
            _initialized = true;

            if (SecurityService.HasAccessCode())
            {
                ApplicationController.Current.NavigateTo(Pages.Identifiers.Patients, null);                
            }
        }


        public void Save()
        {
            try 
            {
                HasError = false;

                // Only the length is checked: "abc12", with five characters, is rejected and
                // "abc123" passes.
                if (AccessCode.Length < 6)
                    throw new Exception("Impostare un codice valido di minimo sei caratteri alfanumerici");                

                // string.Equals compares ordinally and is case-sensitive, so "Abc123" does not
                // confirm "abc123".
                if (! AccessCode.Equals(AccessCodeConfirmation))
                    throw new Exception("Il codice di accesso e il codice di conferma non corrispondono");

                SecurityService.SetAccessCode(AccessCode);

				// The flag is added or overwritten, so repeated saves never fail on a duplicate
				// key.
				if (!ApplicationController.Current.Global.ContainsKey ("AccessCodeJustSet")) {
                    ApplicationController.Current.Global.Add("AccessCodeJustSet", "true");
                } else {					
                    ApplicationController.Current.Global["AccessCodeJustSet"] = "true";
                }
				
				// These steps run only after the checks pass and the code is stored, and the pool
				// is cleared before the database is created.
				ConnectionProvider.ClearPool();
				ConnectionProvider.CreateDatabase();
                ApplicationController.Current.NavigateTo(Pages.Identifiers.Patients, null);
                
            } 
            catch (Exception ex) 
            {
                ErrorMessage = ex.Message;
                HasError = true;
            }
        }

        public void Skip() {
            // Skipping stores an empty code without setting the Global flag or touching the
            // database.
            SecurityService.SetAccessCode("");
            ApplicationController.Current.NavigateTo(Pages.Identifiers.Patients, null);
        }
    }


}
