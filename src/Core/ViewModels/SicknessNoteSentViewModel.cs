/*
 * Lists a patient's sent sickness certificates in two views, FromDevice and FromMEF, and cancels a
 * selected certificate. Each view keeps its own loaded list, selected note and view mode in three
 * dictionaries keyed by CurrentView. Switching views restores the selection and mode, and setting
 * the mode triggers Refresh, which recomputes the enable flags. Loading and cancelling run on
 * background tasks whose continuations run on the caller's synchronization context, and IsLoading
 * blocks a new start while one is in progress. A successful cancel switches to View mode and
 * forces a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Core.ViewModels.Data;
using SQLite;
using Task = System.Threading.Tasks.Task;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class SicknessNoteSentViewModel : ViewModelBase
    {
        public enum SentViewMode
        {
            Undefined,
            View,
            Edit
        }

        [Flags]
        public enum SentViewType
        {
            FromDevice,
            FromMEF
        }

        private string _cancel_ProtocolId;
        private string _cancel_IdAnnullamento;
        private DateTime _cancel_DataRicezioneAnnullamento;

        /// <summary>
        /// Last list loaded for each view, so switching back to a view shows it without another
        /// load unless a reload is forced.
        /// </summary>
        private IDictionary<SentViewType, IEnumerable<SicknessNoteItemViewData>> _cache;
        /// <summary>
        /// Selected note remembered per view; UpdateSelected writes it and OnCurrentViewChanged
        /// reads it back.
        /// </summary>
        private IDictionary<SentViewType, SicknessNoteItemViewData> _cacheSelected;
        /// <summary>
        /// View mode remembered per view; a view with no entry starts in View mode.
        /// </summary>
        private IDictionary<SentViewType, SentViewMode> _cacheViewMode;

        public SicknessNoteSentViewModel()
        {
            _cache = new Dictionary<SentViewType, IEnumerable<SicknessNoteItemViewData>>();
            _cacheSelected = new Dictionary<SentViewType, SicknessNoteItemViewData>();
            _cacheViewMode = new Dictionary<SentViewType, SentViewMode>();

            // Setting the view here runs OnCurrentViewChanged: with empty caches the selection
            // becomes null and ViewMode becomes View, so Refresh leaves EnableModify null (no list
            // yet) and EnableCancel and EnableReply false.
            CurrentView = SentViewType.FromDevice;
        }

        #region DataBinding

        public ObservableCollection<SicknessNoteItemViewData> SicknessNotes
        {
            get { return this.Get<ObservableCollection<SicknessNoteItemViewData>>(); }
            set
            {
                this.Set(value);
                // A new list recomputes EnableModify and, in View mode, clears the selection.
                Refresh();
            }
        }

        public Patient Patient
        {
            get { return this.Get<Patient>(); }
            set { this.Set(value); }
        }

        public SicknessNoteItemViewData SelectedSicknessNote
        {
            get { return this.Get<SicknessNoteItemViewData>(); }
            set
            {
                // A cancelled note cannot be selected; the assignment is ignored and the previous
                // selection stays, so cancel and reply are never enabled for it.
                if (value != null && value.Annullato)
                    return;
                this.Set(value);
                UpdateSelected();
                // In Edit mode cancel and reply follow the selection (in View mode Refresh would
                // clear it again).
                if (ViewMode == SentViewMode.Edit)
                    Refresh();
            }
        }

        public SentViewType CurrentView
        {
            get { return this.Get<SentViewType>(); }
            set
            {
                this.Set(value);
                OnCurrentViewChanged();
            }
        }

        public SentViewMode ViewMode
        {
            get { return this.Get<SentViewMode>(); }
            set
            {
                this.Set(value);
                CurrentViewModeChanged();
            }
        }

        public bool? EnableModify
        {
            get { return this.Get<bool?>(); }
            set { this.Set(value); }
        }

        public bool? EnableCancel
        {
            get { return this.Get<bool?>(); }
            set { this.Set(value); }
        }

        public bool? EnableReply
        {
            get { return this.Get<bool?>(); }
            set { this.Set(value); }
        }

        #endregion

        #region Events

        private void UpdateSelected()
        {
            // Stores the selection under the current view, adding the key the first time that view
            // gets a selection.
            if (_cacheSelected.ContainsKey(CurrentView))
                _cacheSelected[CurrentView] = SelectedSicknessNote;
            else
                _cacheSelected.Add(CurrentView, SelectedSicknessNote);
        }

        public void OnCurrentViewChanged()
        {
            // The selection is restored before the mode. If the restored mode is View, the Refresh
            // run by the ViewMode setter clears the selection again. Example: FromMEF left in Edit
            // with note X selected comes back with X selected and EnableCancel true.
            SelectedSicknessNote = _cacheSelected.ContainsKey(CurrentView) ? _cacheSelected[CurrentView] : null;
            ViewMode = _cacheViewMode.ContainsKey(CurrentView) ? _cacheViewMode[CurrentView] : SentViewMode.View;
        }

        private void CurrentViewModeChanged()
        {
            // Records the new mode for the current view so OnCurrentViewChanged can restore it
            // later.
            if (_cacheViewMode.ContainsKey(CurrentView))
                _cacheViewMode[CurrentView] = ViewMode;
            else
                _cacheViewMode.Add(CurrentView, ViewMode);

            Refresh();
        }

        private void Refresh()
        {
            // In View mode nothing stays selected. Clearing the selection here does not loop,
            // because the selection setter calls Refresh only in Edit mode.
            if (ViewMode == SentViewMode.View)
                SelectedSicknessNote = null;

            // EnableModify is true when at least one note is not cancelled, false when all are
            // cancelled or the list is empty, and null while no list is loaded.
            EnableModify = (SicknessNotes != null) ? SicknessNotes.Any(n => !n.Annullato) : (bool?)null;
            EnableReply = EnableCancel = SelectedSicknessNote != null;
        }

        #endregion

        #region LoadAsync Members

        /// <summary>
        /// Shows the cached list for the current view unless forceReload is set; otherwise loads it
        /// on a background task and hands the result to InternalLoadCompleted.
        /// </summary>
        public void LoadAsync(bool forceReload = false)
        {
            if (IsLoading.GetValueOrDefault())
                return;

            if (!forceReload && _cache.ContainsKey(CurrentView))
            {
                // The cached sequence is wrapped in a new ObservableCollection, so the bound
                // collection is a distinct instance from the one held in the cache.
                SicknessNotes = new ObservableCollection<SicknessNoteItemViewData>(_cache[CurrentView]);
                return;
            }

            Func<object, ObservableCollection<SicknessNoteItemViewData>> loadMethod;

            if (CurrentView != SentViewType.FromMEF)
            {
                loadMethod = InternalLoadFromDevice;
                IsLoading = null;
            }
            else
            {
                loadMethod = InternalLoadFromMef;
            }

            HasError = false;

            // The list is kept for the view it was loaded for, even when the view changes
            // meanwhile.
            var view = CurrentView;

            // forceReload is passed as the task's state object; the load methods receive it as
            // refreshObj. The continuation runs on the synchronization context of the caller,
            // normally the UI thread, so it can set bound properties.
            Task.Factory
                .StartNew(loadMethod, forceReload, System.Threading.Tasks.TaskCreationOptions.LongRunning)
                .ContinueWith(
                    task => InternalLoadCompleted(task, view),
                    System.Threading.CancellationToken.None,
                    System.Threading.Tasks.TaskContinuationOptions.None,
                    System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        #endregion
        #region Task

        /// <summary>
        /// Asks for confirmation, then sends the cancel request for the selected note in the
        /// background; InternalCancelSicknessNoteCompleted reports the outcome.
        /// </summary>
        public async Task CancelSicknessNoteAsync()
        {
            if (IsLoading.GetValueOrDefault())
                return;
            HasError = false;
            ErrorMessage = "";

            // Without a selection only an error message is set and nothing is sent.
            if (SelectedSicknessNote == null)
            {
                ErrorMessage = "Selezionare un certificato";
                HasError = true;

                return;
            }

            var dialog = ApplicationController.Current.GetService<IDialogService>();
            // A Button2 answer is "no, non annullare"; nothing is sent.
            if (
                await
                    dialog.Ask("", "Vuoi procedere con l'annullamento del certificato selezionato?", "si, annulla",
                        "no, non annullare") == MessagingResult.Button2)
            {
                return;
            }

            // The protocol id is copied into a field because the parameterless background action
            // reads it there instead of from the selection.
            _cancel_ProtocolId = SelectedSicknessNote.ProtocolId;

            LoadingMessage = "Richiesta di annullamento";
            IsLoading = true;

            Task.Factory.StartNew(new Action(InternalCancelSicknessNote))
                .ContinueWith(
                    new Action<Task>(InternalCancelSicknessNoteCompleted),
                    System.Threading.CancellationToken.None,
                    System.Threading.Tasks.TaskContinuationOptions.None,
                    System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void ReplySicknessNote()
        {
        }

        public void ComposeSicknessNote()
        {
            // The current Patient is passed to the compose page under the Patient argument key.
            var args = new Dictionary<string, object>
            {
                { Pages.Arguments.Patient, Patient }
            };

            ApplicationController.Current.NavigateTo(Pages.Identifiers.WriteSicknessNote, args);
        }

        #endregion
        #region LoadAsync Implementation

        /// <summary>
        /// With refresh false, reads the patient's notes from the local database and falls back to
        /// downloading when none are stored. With refresh true, checks connectivity, downloads,
        /// stamps each note with the patient's tax code and saves the notes. The result is mapped
        /// to display items.
        /// </summary>
        private ObservableCollection<SicknessNoteItemViewData> InternalLoadFromMef(object refreshObj)
        {
            IEnumerable<SicknessNoteMEF> sicknessNotes = null;

            var refresh = (bool)refreshObj;
            if (!refresh)
            {
                try
                {
                    // A database error is caught here, which leaves sicknessNotes null and refresh
                    // false, so the query is run again further down.
                    sicknessNotes = ConnectionProvider.Get(Databases.ClinicalRecords).Table<SicknessNoteMEF>().Where(note => note.TaxCode == Patient.TaxCode).ToList();
                    refresh = (sicknessNotes.Count() == 0); // Se non ci sono certificati in DB recupero comunque da MEF

                }
                catch (Exception)
                {
                }
            }

            if (refresh)
            {
                if (Reachability.InternetConnectionStatus() == NetworkStatus.NotReachable)
                {
                    // These exceptions fault the task; InternalLoadCompleted shows their message
                    // as ErrorMessage.
                    throw new Exception("Connettività assente o limitata. Non è possibile recuperare la lista dei certificati inviati. Riprovare più tardi.");
                }
                else if (!Reachability.IsHostReachable(ApplicationController.Current.GetService<IApplicationSettings>().Get(Constants.Settings.HostName)))
                {
                    throw new Exception("Non è possibile recuperare la lista dei certificati a causa dell'assenza di connettività. Riprovare più tardi.");
                }

                // This code runs on a background thread, so the loading message is set through the
                // dispatcher service.
                ApplicationController.Current.GetService<IDispatcherService>().Dispatch(() =>
                {
                    LoadingMessage = "Download lista certificati";
                    IsLoading = true;
                });

                sicknessNotes = new SicknessNoteManager().MEFSentByPatient(Patient, this.Practitioner.RegionCode, this.Practitioner.AslCode);

                sicknessNotes.ForEach(note =>
                {
                    // The downloaded notes get the patient's tax code so the local query by
                    // TaxCode finds them on later loads.
                    note.TaxCode = Patient.TaxCode;
                });

                ConnectionProvider.Get(Databases.ClinicalRecords).InsertOrReplaceAll(sicknessNotes);
            }
            else if (sicknessNotes == null)
            {
                sicknessNotes = ConnectionProvider.Get(Databases.ClinicalRecords).Table<SicknessNoteMEF>().Where(note => note.TaxCode == Patient.TaxCode).ToList();
            }

            // Example title: a note released on a given date with protocol 123 reads "Certificato
            // del <date> con protocollo 123", with "\nANNULLATO" on a second line when it is
            // cancelled.
            return sicknessNotes.Select(c =>
                {
                    return new SicknessNoteItemViewData()
                            {
                                Title = String.Format("Certificato del {0} con protocollo {1}{2}",
                                    c.ReleaseDate.ToString(Constants.DisplayDateTimeFormat), c.ProtocolId, c.Deleted ? "\nANNULLATO" : ""),
                                Description = String.Format("dal {0} al {1} ({2})",
                                    c.StartDate.ToString(Constants.DisplayDateTimeFormat), c.EndDate.ToString(Constants.DisplayDateTimeFormat), AdaptTypeNote(c.TypeNote)),
                                ProtocolId = c.ProtocolId,
                                Annullato = c.Deleted,
                                DataRilascio = c.ReleaseDate,
                                DataInizio = c.StartDate,
                                DataFine = c.EndDate,
                                TipoVisita = c.VisitKind,
                                TipoCertificato = c.TypeNote
                            };
                }
                ).ToObservable();

        }

        private ObservableCollection<SicknessNoteItemViewData> InternalLoadFromDevice(object refreshObj)
        {
            var sicknessManager = new SicknessNoteManager();

            // Device notes are always read through the manager and ignore refreshObj. The
            // description starts with ProblemDescription, or with DiagnosisNote when that is null
            // or empty.
            return sicknessManager.DeviceSentByPatient(Patient)
                .Select(c => new SicknessNoteItemViewData()
                            {
                                Title = "Certificato del " + c.ReleaseDate.ToString(Constants.DisplayDateTimeFormat) +
                                    " con protocollo " + c.ProtocolId + (c.Deleted ? "\nANNULLATO" : ""),
                                Description = (!string.IsNullOrEmpty(c.ProblemDescription) 
                                    ? c.ProblemDescription : c.DiagnosisNote) + " dal " + 
                                    c.StartDate.ToString(Constants.DisplayDateTimeFormat) + " al " + c.EndDate.ToString(Constants.DisplayDateTimeFormat) + " (" + 
                                    AdaptTypeNote(c.TypeNote) + ")",
                                ProtocolId = c.ProtocolId,
                                Annullato = c.Deleted,
                                DataRilascio = c.ReleaseDate,
                                DataInizio = c.StartDate,
                                DataFine = c.EndDate,
                                TipoVisita = c.VisitKind,
                                TipoCertificato = c.TypeNote
                            }
                )
                .ToObservable();

        }
        /// <summary>
        /// Maps the type code by its first letter: "I" gives "Inizio", "C" gives "Continuazione",
        /// "R" gives "Ricaduta". Any other value is returned unchanged.
        /// </summary>
        private string AdaptTypeNote(string typeNote)
        {
            if (typeNote.StartsWith("I"))
                return "Inizio";
            if (typeNote.StartsWith("C"))
                return "Continuazione";
            if (typeNote.StartsWith("R"))
                return "Ricaduta";
            return typeNote;
        }


        /// <summary>
        /// view is the view the load started for. The result is cached under it even if the user
        /// has since switched views.
        /// </summary>
        private void InternalLoadCompleted(System.Threading.Tasks.Task<ObservableCollection<SicknessNoteItemViewData>> task, SentViewType view)
        {
            if (task.IsFaulted)
            {
                var taskException = task.Exception;
                // A faulted task wraps the thrown exception in an AggregateException, so the first
                // inner exception's message is shown.
                ErrorMessage = (taskException != null) ? taskException.InnerExceptions[0].Message : taskException.Message;

                IsLoading = false;
                HasError = true;

                // On failure the list already shown stays; if there was none, an empty list is
                // bound.
                SicknessNotes = SicknessNotes ?? new ObservableCollection<SicknessNoteItemViewData>();
            }
            else
            {
                ObservableCollection<SicknessNoteItemViewData> sentNotes = task.Result;

                if (_cache.ContainsKey(view))
                    _cache[view] = sentNotes;
                else
                    _cache.Add(view, sentNotes);

                // A list loaded for the other view is only cached; that view shows it from the
                // cache.
                if (view == CurrentView)
                    SicknessNotes = sentNotes;

                IsLoading = false;
            }
        }

        #endregion

        #region Cancel Members

        /// <summary>
        /// Sends the cancel request for _cancel_ProtocolId. The request returns the cancellation id
        /// and reception date through out parameters into the fields, and those values are then
        /// used to mark the note as cancelled.
        /// </summary>
        private void InternalCancelSicknessNote()
        {
            var sicknessNotesManager = new SicknessNoteManager();
            sicknessNotesManager.RequestCancel(_cancel_ProtocolId, Patient, Practitioner.AslCode, Practitioner.RegionCode, out _cancel_IdAnnullamento, out _cancel_DataRicezioneAnnullamento);
            sicknessNotesManager.MarkAsCancelled(_cancel_ProtocolId, _cancel_IdAnnullamento, _cancel_DataRicezioneAnnullamento);
        }

        private void InternalCancelSicknessNoteCompleted(Task task)
        {
            if (task.IsFaulted)
            {
                var taskException = task.Exception;
                ErrorMessage = (taskException != null) ? taskException.InnerExceptions[0].Message : taskException.Message;

                IsLoading = false;
                HasError = true;
            }
            else
            {
                // Clearing the selection and returning to View mode disables cancel and reply
                // before the list is reloaded.
                SelectedSicknessNote = null;
                ViewMode = SentViewMode.View;

                // IsLoading is cleared first because LoadAsync returns immediately while it is
                // true. The forced reload picks up the note's new cancelled state.
                IsLoading = false;
                LoadAsync(forceReload: true);
            }
        }

        #endregion
    }
}
