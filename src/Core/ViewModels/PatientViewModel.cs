/*
 * Presents a single patient for editing. The display properties format birth date, name and
 * availability address, and Commit stores the local changes before navigating back with the
 * patient.
 */
using System;
using System.Collections.Generic;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class PatientViewModel : ViewModelBase
    {
        private Model.Patient _patient;
        public Model.Patient Patient
        {
            get => _patient;
            set
            {
                if (ReferenceEquals(value, _patient)) return;
                _patient = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// "nata" is used only when Gender uppercases to "FEMALE"; a null or any other gender gives
        /// "nato". A null patient gives "".
        /// </summary>
        public string DisplayBirthday => _patient != null 
            ? ((_patient.Gender != null && _patient.Gender.ToUpper() == "FEMALE" ? "nata" : "nato") + " il " + Patient.DateOfBirth.AdjustDateOfBirth())
            : "";
        public string DisplayName => _patient != null ? Patient.Surname + " " + Patient.Name : "";
        public string DisplayAvailabilityAddress
        {
            get
            {
                // Formats as postal code, trimmed city and province in parentheses, for example
                // "10100 Torino (TO)". It returns "" when the city is empty.
                return string.IsNullOrEmpty(Patient.AvailabilityCity)
                    ? ""
                    : string.Format("{0} {1} ({2})", Patient.AvailabilityPostalCode, Patient.AvailabilityCity.Trim(),
                        Patient.AvailabilityProvince);
            }
        }

        /// <summary>
        /// Local data is updated only for a patient with a non-empty Id. Navigation back happens in
        /// every case and passes the patient, which may be null.
        /// </summary>
        public void Commit()
        {
            if (Patient != null && !string.IsNullOrEmpty(Patient.Id))
            {
                var manager = new PatientManager();
                manager.UpdateLocalData(Patient);
            }
            var parameters = new Dictionary<string, object>{{ Pages.Arguments.Patient, Patient }};
            ApplicationController.Current.NavigateBack(parameters);
        }
    }

}
