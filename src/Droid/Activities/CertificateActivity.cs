/*
 * Screen for writing a sickness certificate. View-model observers keep the form's blocks up to
 * date, and the defaults are set only after the observers are registered. The certificate type,
 * incentive and ICD-9 problem are picked in dialogs opened by id. Sending first reads the three
 * dates and the typed fields back into the view model, then awaits SendAsync and shows any failure
 * as an error.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Droid.Activities.Adapters;

namespace cyriLia.Certificati.Droid.Activities
{
	/// <summary>
	/// Writes a sickness certificate for the patient passed in and sends it from the menu. The
	/// worker data block opens EditPatient, which hands the patient back (request code 1).
	/// </summary>
	[Activity(Label = "Certificato di malattia", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class CertificateActivity : ActivityBase<CertificateViewModel>
	{
		/// <summary>
		/// Blocks found in OnCreate; the dates are typed as text and parsed only when the
		/// certificate is sent.
		/// </summary>
		LinearDetailBlock WorkerDataBlock;
		TitleValueBlock ReleaseDateBlock;
		TitleValueBlock StartDateBlock;
		TitleValueBlock EndDateBlock;
		LinearDetailBlock TypeBlock;
		LinearDetailBlock ProblemBlock;
		EditText DiagnosisEditView;
		CheckBox WorkdayBlock;
		CheckBox TraumaBlock;
		LinearDetailBlock IncentivesBlock;

		/// <summary>
		/// Dialog ids passed to ShowDialog and matched in OnCreateDialog.
		/// </summary>
		public const int ShowProblems = 30;
		public const int ShowTypes = 31;
		public const int ShowIncentives = 32;

		/// <summary>
		/// Index 0 of each list is the default: the certificate type set in OnCreate, and the
		/// incentive shown when none is chosen.
		/// </summary>
		static readonly string[] Types = { "Inizio", "Continuazione", "Ricaduta" };
		static readonly string[] Incentives = { "Nessuna", "Terapia salvavita", "Causa di servizio", "Invalidità riconosciuta" };

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.CertificateView);

			WorkerDataBlock = FindViewById<LinearDetailBlock> (Resource.Id.WorkerDataBlock);
			ReleaseDateBlock = FindViewById<TitleValueBlock> (Resource.Id.ReleaseDateBlock);
			StartDateBlock = FindViewById<TitleValueBlock> (Resource.Id.StartDateBlock);
			EndDateBlock = FindViewById<TitleValueBlock> (Resource.Id.EndDateBlock);
			TypeBlock = FindViewById<LinearDetailBlock> (Resource.Id.TypeBlock);
			ProblemBlock = FindViewById<LinearDetailBlock> (Resource.Id.ProblemBlock);
			DiagnosisEditView = FindViewById<EditText> (Resource.Id.DiagnosisEditView);
			WorkdayBlock = FindViewById<CheckBox> (Resource.Id.WorkdayBlock);
			TraumaBlock = FindViewById<CheckBox> (Resource.Id.TraumaBlock);
			IncentivesBlock = FindViewById<LinearDetailBlock> (Resource.Id.IncentivesBlock);

			// The worker data block opens the patient editor through the view model; the edited
			// patient comes back in OnActivityResult.
			WorkerDataBlock.ItemClick += (sender, e) => ViewModel.EditPatientDetail ();
			TypeBlock.ItemClick += (sender, e) => ShowDialog (ShowTypes);
			ProblemBlock.ItemClick += (sender, e) => ShowDialog (ShowProblems);
			IncentivesBlock.ItemClick += (sender, e) => ShowDialog (ShowIncentives);

			// Observers are registered before the defaults below are assigned, so those
			// assignments fill the blocks through them.
			this.RegisterObserver (vm => vm.Patient, ViewModel_PatientChanged);
			this.RegisterObserver (vm => vm.ReleaseDate, () => ReleaseDateBlock.ValueText = ViewModel.ReleaseDate.ToString (Constants.DisplayDateTimeFormat));
			this.RegisterObserver (vm => vm.StartDate, () => StartDateBlock.ValueText = ViewModel.StartDate.ToString (Constants.DisplayDateTimeFormat));
			this.RegisterObserver (vm => vm.EndDate, () => EndDateBlock.ValueText = ViewModel.EndDate.ToString (Constants.DisplayDateTimeFormat));
			this.RegisterObserver (vm => vm.TypeNote, () => TypeBlock.ValueText = ViewModel.TypeNote);
			// A problem is shown as its code and its description, separated by a space.
			this.RegisterObserver (vm => vm.SelectedProblem, () => ProblemBlock.ValueText = ViewModel.SelectedProblem.Code + " " + ViewModel.SelectedProblem.Description);
			this.RegisterObserver (vm => vm.DiagnosisNote, () => DiagnosisEditView.Text = ViewModel.DiagnosisNote);
			// A null incentive means none, so the block shows "Nessuna".
			this.RegisterObserver (vm => vm.Agevolazioni, () => IncentivesBlock.ValueText = ViewModel.Agevolazioni ?? Incentives [0]);
			// Once sent, the protocol screen takes over and this form is closed.
			this.RegisterObserver (vm => vm.Sent, () => Finish ());

			WorkerDataBlock.TitleText = ViewModel.DatiDelLavoratoreLabel;
			// Set directly because Agevolazioni is not assigned here, so its observer would not
			// fill the block.
			IncentivesBlock.ValueText = Incentives [0];

			ViewModel.ReleaseDate = DateTime.Today;
			ViewModel.StartDate = DateTime.Today;
			ViewModel.EndDate = DateTime.Today;
			ViewModel.TypeNote = Types [0];

			// Assigning the patient fills the worker data block through its observer.
			ViewModel.Patient = GetNavigationArgument<Patient> (Pages.Arguments.Patient);
		}

		void ViewModel_PatientChanged ()
		{
			// A missing patient leaves the block empty; otherwise it shows the surname, then the
			// name.
			WorkerDataBlock.ValueText = ViewModel.Patient == null ? "" : ViewModel.Patient.Surname + " " + ViewModel.Patient.Name;
		}

		void ShowErrorMessage (string message)
		{
			// HasError is cleared before it is set true, so each new message sets it again even
			// while an error is already showing.
			ViewModel.HasError = false;
			ViewModel.ErrorMessage = message;
			ViewModel.HasError = true;
		}

		bool ParseDate (TitleValueBlock block, string name, out DateTime date)
		{
			// Only the display format in the invariant culture is accepted; anything else reports
			// the named field as invalid.
			if (DateTime.TryParseExact (block.ValueText, Constants.DisplayDateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return true;

			ShowErrorMessage ("Data " + name + " non valida: usare il formato gg/mm/aaaa");
			return false;
		}

		bool SynchronizeToModel ()
		{
			DateTime releaseDate, startDate, endDate;

			// The || checks stop at the first bad date, so only one error is shown. The view model
			// is changed only when all three dates parse.
			if (!ParseDate (ReleaseDateBlock, "di rilascio", out releaseDate)
			    || !ParseDate (StartDateBlock, "di inizio", out startDate)
			    || !ParseDate (EndDateBlock, "di fine", out endDate))
				return false;

			ViewModel.ReleaseDate = releaseDate;
			ViewModel.StartDate = startDate;
			ViewModel.EndDate = endDate;
			ViewModel.DiagnosisNote = DiagnosisEditView.Text;
			ViewModel.GiornataLavorata = WorkdayBlock.Checked;
			ViewModel.Trauma = TraumaBlock.Checked;
			return true;
		}

		async void Send ()
		{
			// An invalid date has already shown its error, so nothing is sent.
			if (!SynchronizeToModel ())
				return;

			try {
				await ViewModel.SendAsync ();
			} catch (Exception exception) {
				// A failed send is shown as an error, so the exception never leaves the async void
				// method.
				ShowErrorMessage (exception.Message);
			}
		}

		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);

			// EditPatient edits the same patient and hands it back.
			if (requestCode == 1 && resultCode == Result.Ok) {
				// The label is refreshed directly as well as through the Patient observer.
				ViewModel.Patient = GetNavigationReturnArgument<Patient> (data, Pages.Arguments.Patient);
				ViewModel_PatientChanged ();
			}
		}

		/// <summary>
		/// Android creates each managed dialog once per id and then reuses it, so the problem
		/// search view and its handlers are kept between openings.
		/// </summary>
		protected override Dialog OnCreateDialog (int id, Bundle bundle)
		{
			if (id == ShowTypes) {
				var builder = GetDialogBuilder ("Tipo di certificato");
				builder.SetItems (Types, (sender, e) => ViewModel.TypeNote = Types [e.Which]);
				return builder.Create ();
			}

			if (id == ShowIncentives) {
				var builder = GetDialogBuilder ("Agevolazioni");
				// Choosing "Nessuna" (index 0) stores null. Any other choice stores its text, for
				// example index 2 stores "Causa di servizio".
				builder.SetItems (Incentives, (sender, e) => ViewModel.Agevolazioni = e.Which == 0 ? null : Incentives [e.Which]);
				return builder.Create ();
			}

			if (id == ShowProblems) {
				var builder = GetDialogBuilder ("Ricerca problema ICD-9");
				var view = this.LayoutInflater.Inflate (Resource.Layout.ProblemSearchView, null);
				var search = view.FindViewById<SearchView> (Resource.Id.ProblemSearchView);
				var searchResult = view.FindViewById<ListView> (Resource.Id.ProblemListView);

				search.SetIconifiedByDefault (false);
				// Each change of the query builds a new search view model. Any property change on
				// it replaces the list adapter with its results.
				search.QueryTextChange += (sender, args) => {
					var vm = new ProblemSearchViewModel ();
					vm.SearchText = search.Query;
					vm.PropertyChanged += (s2, e2) => {
						searchResult.Adapter = new ProblemsListAdapter (this, vm.SearchResult);
					};
					vm.Search ();
				};

				builder.SetView (view);
				var dialog = builder.Create ();

				searchResult.ItemClick += (sender, e) => {
					// The typed diagnosis is kept; an empty one takes the problem's description.
					ViewModel.DiagnosisNote = DiagnosisEditView.Text;
					// The list position indexes the adapter that holds the current results.
					ViewModel.SelectedProblem = ((ProblemsListAdapter)searchResult.Adapter) [e.Position];
					dialog.Dismiss ();
				};

				return dialog;
			}

			return base.OnCreateDialog (id, bundle);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.menu_certificate_actions, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Every menu item is reported as handled; only the send action does anything here.
			base.OnOptionsItemSelected (item);
			switch (item.ItemId) {
			case Resource.Id.action_send:
				Send ();
				break;
			}

			return true;
		}
	}
}
