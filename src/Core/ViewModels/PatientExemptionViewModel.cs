/*
 * Shows the exemptions of a patient. Setting Patient loads them through PatientManager and then
 * notifies bindings. As a result, Exemptions raises its change before Patient does.
 */
using System.Collections.Generic;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class PatientExemptionViewModel : ViewModelBase
    {
        IEnumerable<PatientExemption> _exemptions;
        Patient _patient;

        public IEnumerable<PatientExemption> Exemptions
        {
            get
            {
                return _exemptions;
            }

            set
            {
                if (value == _exemptions)
                    return;

                _exemptions = value;
                OnPropertyChanged("Exemptions");
            }
        }

        /// <summary>
        /// Runs synchronously for every new Patient, null included, and creates a fresh
        /// PatientManager on each call.
        /// </summary>
        void LoadExemption()
        {
            var manager = new PatientManager();
            Exemptions = manager.GetPatientExemptions(Patient);
        }

        public Patient Patient
        {
            get
            {
                return _patient;
            }

            set
            {
                // Assigning the same instance again is ignored, so it does not reload the
                // exemptions.
                if (value == _patient)
                    return;

                _patient = value;
                LoadExemption();
                OnPropertyChanged("Patient");
            }
        }
    }
}
