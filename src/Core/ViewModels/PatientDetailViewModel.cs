/*
 * Backs the patient detail page. Assigning Patient rebuilds the Phones list from the patient's
 * home, mobile and work numbers before change listeners are told. The Display properties read
 * Patient directly, so a patient must be set before they are used. The action methods put their
 * arguments in a dictionary and ask ApplicationController to navigate to the map, phone, mail or
 * sent-sickness-notes page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Content;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class PatientDetailViewModel: ViewModelBase
    {
        private Model.Patient _patient;
        
        public string SelectedPhone
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        
        public Model.Patient Patient
        {
            get => _patient;
            // CompletePatient runs before OnPropertyChanged, so listeners already see the matching
            // Phones collection.
            set
            {
                if (ReferenceEquals(value, _patient)) return;
                _patient = value;
                CompletePatient();
                OnPropertyChanged();
            }
        }

        private ObservableCollection<KeyValuePair<string,string>> _phones;
        public ObservableCollection<KeyValuePair<string,string>> Phones
        {
            get => _phones;
            set
            {
                if (ReferenceEquals(value, _phones)) return;
                _phones = value;
                OnPropertyChanged();
            }
        }
        
        public string DisplayDateOfBirth => "nato il " + Patient.DateOfBirth.AdjustDateOfBirth();
        public string DisplayName => Patient.Surname + " " + Patient.Name;

        /// <summary>
        /// Null or empty numbers are returned unchanged. Other numbers go through the Replace
        /// extension with "/", space and "-".
        /// </summary>
        public string DisplayHomePhone => string.IsNullOrEmpty(Patient.HomePhone)
            ? Patient.HomePhone
            : Patient.HomePhone.Replace(new string[] {"/", " ", "-"});

        public string DisplayMobilePhone => string.IsNullOrEmpty(Patient.MobilePhone)
            ? Patient.MobilePhone
            : Patient.MobilePhone.Replace(new string[] { "/", " ", "-" });

        public string DisplayWorkPhone => string.IsNullOrEmpty(Patient.WorkPhone)
            ? Patient.WorkPhone
            : Patient.WorkPhone.Replace(new string[] { "/", " ", "-" });

        public string DisplayAddress => BuildDisplayAddress(Patient);

        /// <summary>
        /// Does nothing when the patient has no address parts.
        /// </summary>
        public void ShowMap()
        {
            if (string.IsNullOrEmpty(DisplayAddress)) return;
            var parameters = new Dictionary<string, object>();
            parameters.Add("map_address", DisplayAddress);
            ApplicationController.Current.NavigateTo(Pages.Identifiers.Map, parameters);
        }

        /// <summary>
        /// An explicit number takes priority; when none is given, the phone currently selected in
        /// the view is used.
        /// </summary>
        public void ExecuteCall(string phoneNumber = null)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("phone_number", phoneNumber ?? SelectedPhone);
            ApplicationController.Current.NavigateTo(Pages.Identifiers.Phone, parameters);
        }

        /// <summary>
        /// Skips navigation when the patient has no e-mail; subject and body are passed as empty
        /// strings.
        /// </summary>
        public void ComposeMail()
        {
            if (string.IsNullOrEmpty(Patient.Email)) return;
            var parameters = new Dictionary<string, object>();
            parameters.Add("email_address", Patient.Email);
            parameters.Add("email_subject", "");
            parameters.Add("email_body", "");
            ApplicationController.Current.NavigateTo(Pages.Identifiers.SendMail, parameters);
        }

        public void ShowSentSicknessNotes()
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(Pages.Arguments.Patient, Patient);
            ApplicationController.Current.NavigateTo(Pages.Identifiers.SicknessNotesSent, parameters);
        }

        /// <summary>
        /// Non-empty parts are joined in the order address, city, postal code, province, with each
        /// part after the first trimmed. For example "Via Roma 1", "Torino", "", "TO" gives "Via
        /// Roma 1, Torino, TO". The Any check is needed because Aggregate without a seed throws on
        /// an empty sequence. A null patient yields "".
        /// </summary>
        private string BuildDisplayAddress(Model.Patient patient)
        {
            var address = "";
            if (patient != null)
            {
                var addressArray = new string[] {patient.ResidenceAddress, patient.ResidenceCity, patient.ResidencePostalCode, patient.ResidenceProvince};
                if (addressArray.Any(c => !string.IsNullOrEmpty(c)))
                {
                    address = addressArray.Where(c => !string.IsNullOrEmpty(c)).Aggregate((c, n) => c + ", " + n.Trim());
                }
            }

            return address.Trim();
        }

        /// <summary>
        /// Each label is added at most once, so the dictionary cannot hit a duplicate key. Empty
        /// numbers are left out, so Phones can be empty.
        /// </summary>
        private void CompletePatient()
        {
            var phones = new Dictionary<string,string>();
            if (!string.IsNullOrEmpty(DisplayHomePhone))
                phones.Add("Casa", DisplayHomePhone);
            if (!string.IsNullOrEmpty(DisplayMobilePhone))
                phones.Add("Cellulare", DisplayMobilePhone);
            if (!string.IsNullOrEmpty(DisplayWorkPhone))
                phones.Add("Lavoro", DisplayWorkPhone);

            Phones = new ObservableCollection<KeyValuePair<string, string>>(phones);
        }
    }

}
