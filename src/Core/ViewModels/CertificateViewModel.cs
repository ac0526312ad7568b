/*
 * Holds the fields of a sickness certificate form and sends it. SendAsync asks for confirmation
 * and builds a SicknessNoteRete from the fields. It then checks connectivity, runs Validate, and
 * sends the note through SicknessNoteManager on a background thread. On success it records the
 * SicknessNote and ProtocolId and reports an event, and ShowResult navigates to the SendMEF page.
 * Connectivity problems are thrown to the caller, while validation and send failures are shown
 * through ErrorMessage and HasError.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core.Data;
using cyriLia.Certificati.Core.Model;
using static cyriLia.Certificati.ReportingCenter;
using Xamarin.Auth;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class CertificateViewModel : ViewModelBase
    {
        private string _protocolId;
        public string ProtocolId
        {
            get
            {
                return _protocolId;
            }
            set
            {
                if (value == _protocolId)
                    return;
                
                _protocolId = value;
                OnPropertyChanged();
            }
        }

        private string _typeNote;
        public string TypeNote
        {
            get
            {
                return _typeNote;
            }
            set
            {
                if (value == _typeNote)
                    return;
                
                _typeNote = value;
                OnPropertyChanged();
            }
        }

        private string _diagnosisNote;
        public string DiagnosisNote
        {
            get
            {
                return _diagnosisNote;
            }
            set
            {
                if (value == _diagnosisNote)
                    return;
                
                _diagnosisNote = value;
                OnPropertyChanged();
            }
        }

        private DateTime _releaseDate;
        public DateTime ReleaseDate
        {
            get
            {
                return _releaseDate;
            }
            set
            {
                if (value == _releaseDate)
                    return;
                
                _releaseDate = value;
                OnPropertyChanged();
            }
        }

        private DateTime _startDate;
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                if (value == _startDate)
                    return;
                
                _startDate = value;
                OnPropertyChanged();
            }
        }

        private DateTime _endDate;
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                if (value == _endDate)
                    return;
                
                _endDate = value;
                OnPropertyChanged();
            }
        }

        private Problem _selectedProblem;
        public Problem SelectedProblem
        {
            get
            {
                return _selectedProblem;
            }
            set
            {
                if (value == _selectedProblem)
                    return;
                
                _selectedProblem = value;
                OnPropertyChanged();

                // Choosing a problem fills DiagnosisNote with its description only when the note
                // is empty, so text the user typed is kept.
                if (string.IsNullOrEmpty(DiagnosisNote) && _selectedProblem != null)
                {
                    DiagnosisNote = _selectedProblem.Description;
                }
            }
        }

        private Patient _patient;
        public Patient Patient
        {
            get
            {
                return _patient;
            }
            set
            {
                if (value == _patient)
                    return;
                
                _patient = value;
                OnPropertyChanged();
            }
        }

        private SicknessNoteRete _sicknessNote;

        public SicknessNoteRete SicknessNote
        {
            get
            {
                return _sicknessNote;
            }
            set
            {
                if (value == _sicknessNote)
                    return;
                
                _sicknessNote = value;
                OnPropertyChanged();
            }
        }

        public bool GiornataLavorata
        {
            get { return Get<bool>(); }
            set { Set<bool>(value); }
        }

        public bool Trauma
        {
            get { return Get<bool>(); }
            set { Set<bool>(value); }
        }

        public string Agevolazioni
        {
            get { return Get<string>(); }
            set { Set<string>(value); }
        }

        public string DatiDelLavoratoreLabel
        {
            get { return Get<string>(); }
            set { Set<string>(value); }
        }

        public string DatiDelLavoratoreColor
        {
            get { return Get<string>(); }
            set { Set<string>(value); }
        }

        public CertificateViewModel()
        {
            // These are the same label and colour that Validate restores at the start of every
            // run.
            DatiDelLavoratoreLabel = "Dati del lavoratore *";
            DatiDelLavoratoreColor = "#94C11C";
        }

        public async Task SendAsync()
        {
            // The buttons are passed in the order "No", "Si", and choosing Button1 returns without
            // sending anything.
            if (await ApplicationController.Current.GetService<IDialogService>().Ask("Inviare il certificato?", "", "No", "Si") == MessagingResult.Button1)
                return;
            
            HasError = false;

            SicknessNoteRete sicknessNote = new SicknessNoteRete();
            // A fresh Guid and the current local time are used on every call, so each send creates
            // a distinct note.
            sicknessNote.Id = Guid.NewGuid();
            sicknessNote.CreationDate = DateTime.Now;
            sicknessNote.LastPublishedDate = DateTime.Now;
            sicknessNote.ReleaseDate = ReleaseDate;
            sicknessNote.StartDate = StartDate;
            sicknessNote.EndDate = EndDate;
            sicknessNote.VisitKind = "A";
            sicknessNote.TypeNote = TypeNote;
            sicknessNote.DiagnosisNote = DiagnosisNote;
            // PatientRecord is null when no patient is selected; Validate then throws before
            // anything is sent.
            sicknessNote.PatientRecord = Patient != null ? Patient.RecordId : null;
            sicknessNote.Owner = Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName).Username;
            sicknessNote.Worked = GiornataLavorata;
            sicknessNote.Trauma = Trauma;
            sicknessNote.Incentives = Agevolazioni;

            if (_selectedProblem != null)
            {
                sicknessNote.ProblemICD9 = _selectedProblem.Code;
                sicknessNote.ProblemDescription = _selectedProblem.Description;
            }

            // Both connectivity checks sit outside the try block. Their exceptions propagate to
            // the caller of SendAsync instead of setting ErrorMessage, although HasError has
            // already been reset.
            var status = Reachability.InternetConnectionStatus();

            if (status == NetworkStatus.NotReachable)
            {
                throw new Exception("Connettività assente o limitata. E' impossibile inviare il certificato. Riprovare più tardi.");
            }

            // The second check requires the host named in the HostName setting to be reachable.
            var host = ApplicationController.Current.GetService<IApplicationSettings>().Get(Constants.Settings.HostName);
            var hostReachable = Reachability.IsHostReachable(host);

            if (!hostReachable)
            {
                throw new Exception("Non è possibile inviare il certificato a causa dell'assenza di connettività. Riprovare più tardi.");
            }

            try
            {
                // Validate(false) throws on the first problem it finds; the catch below turns that
                // into ErrorMessage, and nothing is sent.
                Validate(false);

                LoadingMessage = "invio del certificato in corso";               
                IsLoading = true;

                // Sending runs on the thread pool so the loading message can show in the meantime.
                await Task.Run(() =>
                {
                    var sicknessNoteManager = new SicknessNoteManager();
                    sicknessNoteManager.Send(sicknessNote, Patient, Practitioner.AslCode, Practitioner.RegionCode);
                });

                // SicknessNote and ProtocolId are set only after Send returns. ProtocolId is read
                // from the note, so Send is what fills it in.
                this.SicknessNote = sicknessNote;

                ProtocolId = sicknessNote.ProtocolId;

                MessagingCenter.Send<object, ReportEvent>(this, Messages.EventOccurred, new ReportEvent { Identifier = "SicknessNote.Sent" });
             
            }
            catch (Exception exception)
            {
                // For an AggregateException only the first inner exception's message is shown.
                if (exception is AggregateException)
                {
                    var aggregateException = (AggregateException)exception;
                    ErrorMessage = aggregateException.InnerExceptions[0].Message;
                }
                else
                {
                    ErrorMessage = exception.Message;
                }

                HasError = true;
            }
            finally
            {
                LoadingMessage = "";
                IsLoading = false;
            }
            
            // ShowResult runs after every attempt that got past the connectivity checks and
            // decides for itself, from HasError, whether to navigate.
            ShowResult();

        }
			
		public void EditPatientDetail()
		{
			Dictionary<String, object> parameters = new Dictionary<string, object>();
			parameters.Add(Pages.Arguments.Patient, this.Patient);
			ApplicationController.Current.NavigateTo(Pages.Identifiers.EditPatient, parameters);
		}

        private bool _sent;

        public bool Sent
        {
            get { return _sent; }
            set
            {
                if (value == _sent)
                    return;
                _sent = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// With silent set, no exception is ever thrown, so the call only resets the label and
        /// colour. Otherwise the diagnosis is checked first and the patient next. Each later
        /// failing field overwrites error, so the last failure in the order tax code, name,
        /// surname, address, city is reported. For example, a missing tax code and a missing city
        /// report the city.
        /// </summary>
        public void Validate(bool silent = false)
        {
            DatiDelLavoratoreLabel = "Dati del lavoratore *";
            DatiDelLavoratoreColor = "#94C11C";

            if (string.IsNullOrEmpty(DiagnosisNote) && !silent)
            {
                throw new Exception("Inserire la diagnosi");
            }

            string error = null;
            // A null patient returns at once, skipping the field checks.
            if (Patient == null)
            {
                error = "Nessun paziente selezionato. Impossibile inviare il certificato.";
                if (!silent)
                    throw new Exception(error);
                return;
            }

            if (string.IsNullOrEmpty(Patient.TaxCode))
            {
                error = "E' necessario impostare il codice fiscale del paziente";
            }

            if (string.IsNullOrEmpty(Patient.Name))
            {
                error = "E' necessario impostare il nome del paziente";
            }

            if (string.IsNullOrEmpty(Patient.Surname))
            {
                error = "E' necessario impostare il cognome del paziente";
            }

            if (string.IsNullOrEmpty(Patient.ResidenceAddress))
            {
                error = "E' necessario impostare l'indirizzo di residenza del paziente";
            }

            if (string.IsNullOrEmpty(Patient.ResidenceCity))
            {
                error = "E' necessario impostare la città di residenza del paziente";
            }

            if (!string.IsNullOrEmpty(error) && !silent)
            {
                throw new Exception(error);
            }
        }

        private void ShowResult()
        {
            // HasError != true treats both false and null as success.
            if (HasError != true)
            {
                var param = new Dictionary<String, object>();
                param.Add(Pages.Arguments.Patient, Patient);
                param.Add(Pages.Arguments.ProtocolId, ProtocolId);
                param.Add(Pages.Arguments.ReleaseDate, ReleaseDate);

                // The patient, protocol id and release date are passed to the SendMEF page, and
                // Sent becomes true only after that navigation.
                ApplicationController.Current.NavigateTo(Pages.Identifiers.SendMEF, param);

                Sent = true;
            }
        }
    }
}
