/*
 * Drives the patient list page. LoadAsync syncs with the server on a background task when asked
 * to, or when no patient is stored locally. It then reloads the local patients on the UI context,
 * sorted by surname and name and grouped by surname initial. FilterText narrows that list into
 * SearchResult, and selecting a patient navigates to the detail page. _allPatients stays null
 * until the first load completes, and both filtering and refreshing do nothing before then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Shared;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class PatientsViewModel : SearchViewModel<Model.Patient>
    {
        private IEnumerable<Model.Patient> _allPatients;
        private IEnumerable<IGrouping<string, Model.Patient>> _groupedPatients;
        public IEnumerable<IGrouping<string, Model.Patient>> GroupedPatients
        {
            get => _groupedPatients;
            set
            {
                if (ReferenceEquals(value, _groupedPatients)) return;
                _groupedPatients = value;
                OnPropertyChanged();
            }
        }

        private string _filterText;
        public string FilterText
        {
            get => _filterText;
            set
            {
                if (value == _filterText) return;
                _filterText = value;
                ApplyFilter();
                OnPropertyChanged();
            }
        }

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

        private readonly SyncService _syncService;
        private readonly PatientManager _manager;

        /// <summary>
        /// The SyncService is built from the Practitioner property taken from the base class at
        /// construction time.
        /// </summary>
        public PatientsViewModel() : base()
        {
            _manager = new PatientManager();
            _syncService = new SyncService(Practitioner);
         }

        public override void Search() { LoadAsync(false); }

        /// <summary>
        /// Looks up the selected patient by Id in the loaded list and reloads the list only if that
        /// entry's name or surname differs, for example after the patient was edited. ToDictionary
        /// throws if two loaded patients share an Id.
        /// </summary>
        public void RefreshPatientList()
        {
            if (_allPatients != null && Patient != null)
            {
                var patientsById = _allPatients.ToDictionary(x => x.Id);
                var old = Patient;
                patientsById.TryGetValue(old.Id, out var newPerson);

                if (old != null && newPerson != null)
                {
                    if (old.Name != newPerson.Name || old.Surname != newPerson.Surname)
                        LoadPatients();
                }
                
            }
        }

        /// <summary>
        /// Skipped when the global flag "AccessCodeJustSet" is "true", so a code set just now does
        /// not trigger a second prompt.
        /// </summary>
        public void CheckAccessCode()
        {
            if (ApplicationController.Current.Global.ContainsKey("AccessCodeJustSet") && ApplicationController.Current.Global["AccessCodeJustSet"] == "true")
                return;
            
            if (ApplicationController.Current.GetService<ISecurityService>().HasAccessCode())
                ApplicationController.Current.NavigateTo(Pages.Identifiers.AccessCode, null);
        }

        /// <summary>
        /// Runs on a background thread; a sync happens only for an explicit refresh or when the
        /// local store has no patients.
        /// </summary>
        private void InternalLoad(bool refresh)
        {
            if (refresh || !_manager.AnyPatient())
                _syncService.SyncAll();
        }

        /// <summary>
        /// Runs on the UI context. LoadPatients and the IsLoading reset happen even when the task
        /// failed, so locally stored patients are still shown. The task's AggregateException is
        /// unwrapped to its inner exception. AccessRevokedException is swallowed with no error
        /// shown, and CertificatiBaseException messages are shown as they are.
        /// </summary>
        private void InternalLoadCompleted(Task task)
        {
            try
            {
                LoadPatients();
            }
            finally
            {
                IsLoading = false;
            }

            if (task.Exception != null)
            {
                var exception = ((task.Exception != null) ? task.Exception.InnerException : null) ?? task.Exception;
                if (exception is AccessRevokedException)
                {
                    return;
                }

                ErrorMessage = exception is CertificatiBaseException
                    ? exception.Message
                    : "Si è verificato un problema durante il caricamento della lista pazienti. Riprovare più tardi.";
                HasError = true;
            }
        }

        private void LoadPatients()
        {
            // OrderBy is deferred, so the sort runs again each time _allPatients is enumerated.
            // Patients with an empty surname are grouped under "".
            _allPatients = _manager.GetAllPatients().OrderBy(k => k.Surname).ThenBy(k => k.Name);
            GroupedPatients = _allPatients.GroupBy(k => !string.IsNullOrEmpty(k.Surname) ? k.Surname.Substring(0, 1).ToUpper() : "");
        }

        /// <summary>
        /// A load already in progress makes the call a no-op. FromCurrentSynchronizationContext
        /// requires a caller on a thread with a synchronization context, normally the UI thread;
        /// elsewhere it throws InvalidOperationException.
        /// </summary>
        public void LoadAsync(bool refresh)
        {
            if (IsLoading.GetValueOrDefault(false))
                return;
            LoadingMessage = "verifica nuovi pazienti";
            IsLoading = true;
            Task.Factory.StartNew(() => InternalLoad(refresh), CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default).ContinueWith(InternalLoadCompleted, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Matches on surname or name. Results are ordered by where the filter starts in lowercased
        /// surname plus name: for "ros", "Rossi Mario" ranks 0 and "Bianchi Rosa" ranks 7. With an
        /// empty filter every rank is 0, and the stable OrderBy keeps the surname/name order.
        /// </summary>
        private void ApplyFilter()
        {
            if (_allPatients == null) return;
            var filterText = FilterText.Trim();
            var filteredPatient = string.IsNullOrEmpty(filterText)
                ? _allPatients
                : _allPatients.Where(t => t.Surname.ContainsIgnoreCase(filterText) || t.Name.ContainsIgnoreCase(filterText));
            var loweredFilter = filterText.ToLower();
            SearchResult = new ObservableCollection<Model.Patient>(filteredPatient.OrderBy(k => (k.Surname + k.Name).ToLower().IndexOf(loweredFilter)));
        }

        /// <summary>
        /// A fresh copy is read from storage by Id; the passed instance is used only when that read
        /// returns null.
        /// </summary>
        public void PatientSelected(Model.Patient patient)
        {
            Patient = _manager.Read(patient.Id);
            if (Patient == null)
                Patient = patient;
            var parameters = new Dictionary<string, object>();
            parameters.Add(Pages.Arguments.Patient, Patient);
            ApplicationController.Current.NavigateTo(Pages.Identifiers.PatientDetail, parameters);
        }
    }

}
