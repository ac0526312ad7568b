/*
 * Lets the user edit a patient's residence and availability details. OnCreate finds the views and
 * makes each city field and its next button open a city search dialog. It then registers
 * ViewModel_PatientChanged against vm.Patient and assigns the patient from the navigation
 * argument. The dialog id decides which group of city, postal code and province a picked search
 * result fills. The save menu item copies the views back into the patient and then commits the
 * view model.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Droid.Activities.Adapters;
using Android.Graphics;

namespace cyriLia.Certificati.Droid.Activities
{
	[Activity(Label = "Dati del lavoratore", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]	
	public class EditPatientActivity : ActivityBase<PatientViewModel>
	{
		/// <summary>
		/// City values are plain TextViews: they are set by the search dialog and clicked to open
		/// it. The other fields are read and written through ValueText.
		/// </summary>
		TitleValueBlock SurnameText;
		TitleValueBlock NameText;
		TitleValueBlock TaxCodeText;
		TitleValueBlock AddressText;
		TextView CityText;
		TitleValueBlock PostalCodeText;
		TitleValueBlock ProvinceText;
		TitleValueBlock AvailabilitySurnameText;
		TitleValueBlock AvailabilityAddressText;
		TextView AvailabilityCityText;
		TitleValueBlock AvailabilityPostalCodeText;
		TitleValueBlock AvailabilityProvinceText;
		TextView CityNextButton;
		TextView AvailabilityCityNextButton;

		/// <summary>
		/// Dialog ids that are passed to ShowDialog and checked in OnCreateDialog. ShowCities fills
		/// the residence group and ShowAvailableCities fills the availability group.
		/// </summary>
		public const int ShowCities = 10;
		public const int ShowAvailableCities = 11;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate(bundle);
			
			SetContentView (Resource.Layout.activity_patient);

			SurnameText = FindViewById<TitleValueBlock> (Resource.Id.surnameText);
			NameText = FindViewById<TitleValueBlock> (Resource.Id.nameText);
			TaxCodeText = FindViewById<TitleValueBlock> (Resource.Id.taxCodeText);
			AddressText = FindViewById<TitleValueBlock> (Resource.Id.addressText);
			CityText = FindViewById<TextView> (Resource.Id.cityText);
			PostalCodeText = FindViewById<TitleValueBlock> (Resource.Id.postalCodeText);
			ProvinceText = FindViewById<TitleValueBlock> (Resource.Id.provinceText);

			AvailabilitySurnameText = FindViewById<TitleValueBlock> (Resource.Id.availabilitySurnameText);
			AvailabilityAddressText = FindViewById<TitleValueBlock> (Resource.Id.availabilityAddressText);
			AvailabilityCityText = FindViewById<TextView> (Resource.Id.availabilityCityText);
			AvailabilityPostalCodeText = FindViewById<TitleValueBlock> (Resource.Id.availabilityPostalCodeText);
			AvailabilityProvinceText = FindViewById<TitleValueBlock> (Resource.Id.availabilityProvinceText);

			CityNextButton = FindViewById<TextView> (Resource.Id.cityNextButton);
			AvailabilityCityNextButton = FindViewById<TextView> (Resource.Id.availabilityCityNextButton);

			// The city text and its next button open the same dialog, and so do the availability
			// pair below.
			CityText.Click += CitySearch;
			CityNextButton.Click += CitySearch;

			AvailabilityCityText.Click += AvailabilityCitySearch;
			AvailabilityCityNextButton.Click += AvailabilityCitySearch;

			// Registered before the patient is assigned below, so that assignment can be the first
			// thing that fills the views.
			this.RegisterObserver (vm => vm.Patient, ViewModel_PatientChanged);

			//Ottengo il paziente passato come argomento dall'activity che mi ha chiamato
			ViewModel.Patient = GetNavigationArgument<cyriLia.Certificati.Core.Model.Patient> (Pages.Arguments.Patient);
		}
				
		void CitySearch(object sender, EventArgs e)
		{
			ShowDialog (ShowCities);
		}

		void AvailabilityCitySearch(object sender, EventArgs e)
		{
			ShowDialog (ShowAvailableCities);
		}

		/// <summary>
		/// Writes every view back into ViewModel.Patient, which must already be set. City fields
		/// are read through Text and the rest through ValueText.
		/// </summary>
		void SynchronizeToModel()
		{
			ViewModel.Patient.Surname = SurnameText.ValueText;
			ViewModel.Patient.Name = NameText.ValueText;
			ViewModel.Patient.TaxCode = TaxCodeText.ValueText;
			ViewModel.Patient.ResidenceAddress = AddressText.ValueText;
			ViewModel.Patient.ResidenceCity = CityText.Text;

			ViewModel.Patient.ResidencePostalCode = PostalCodeText.ValueText;
			ViewModel.Patient.ResidenceProvince = ProvinceText.ValueText;

			ViewModel.Patient.AvailabilitySurname = AvailabilitySurnameText.ValueText;
			ViewModel.Patient.AvailabilityAddress = AvailabilityAddressText.ValueText;
			ViewModel.Patient.AvailabilityCity = AvailabilityCityText.Text;

			ViewModel.Patient.AvailabilityPostalCode = AvailabilityPostalCodeText.ValueText;
			ViewModel.Patient.AvailabilityProvince = AvailabilityProvinceText.ValueText;
		}

		/// <summary>
		/// Mirrors SynchronizeToModel field by field. Both methods must list the same fields, or a
		/// field will be shown but never saved, or saved but never shown.
		/// </summary>
		void SynchronizeFromModel()
		{
			SurnameText.ValueText = ViewModel.Patient.Surname;
			NameText.ValueText = ViewModel.Patient.Name;
			TaxCodeText.ValueText = ViewModel.Patient.TaxCode;
			AddressText.ValueText = ViewModel.Patient.ResidenceAddress;
			CityText.Text = ViewModel.Patient.ResidenceCity;

			PostalCodeText.ValueText = ViewModel.Patient.ResidencePostalCode;
			ProvinceText.ValueText = ViewModel.Patient.ResidenceProvince;

			AvailabilitySurnameText.ValueText = ViewModel.Patient.AvailabilitySurname;
			AvailabilityAddressText.ValueText = ViewModel.Patient.AvailabilityAddress;
			AvailabilityCityText.Text = ViewModel.Patient.AvailabilityCity;

			AvailabilityPostalCodeText.ValueText = ViewModel.Patient.AvailabilityPostalCode;
			AvailabilityProvinceText.ValueText = ViewModel.Patient.AvailabilityProvince;
		}

		void ViewModel_PatientChanged ()
		{
			SynchronizeFromModel ();
		}

		/// <summary>
		/// Builds one city search dialog for both ids and passes any other id to the base class.
		/// Android's managed dialogs keep the dialog created for each id, so the id captured by the
		/// handlers below stays fixed for that dialog.
		/// </summary>
		protected override Dialog OnCreateDialog (int id, Bundle bundle)
		{
			if (id == ShowCities || id == ShowAvailableCities) {
				var builder = GetDialogBuilder ("Ricerca città");
				var view = this.LayoutInflater.Inflate (Resource.Layout.search_layout, null);
				var search = view.FindViewById<SearchView> (Resource.Id.citySearchView);
				// Looks up the SearchView's own text field by its platform resource name so it can
				// take the theme typeface.
				int textViewId = search.Context.Resources.GetIdentifier ("android:id/search_src_text", null, null);
				search.FindViewById<TextView> (textViewId).SetTypeface (Theme.TextViewTypeface, TypefaceStyle.Normal);
				var searchResult = view.FindViewById<ListView> (Resource.Id.citySearchResults);

				// Keeps the search field expanded instead of collapsed to an icon.
				search.SetIconifiedByDefault (false);
				// Every query change builds a fresh CitySearchViewModel holding the current query.
				// When that view model reports a property change, the list adapter is replaced
				// with one over its SearchResult. Search() starts the lookup.
				search.QueryTextChange += (sender, args) => {
					var vm = new CitySearchViewModel ();
					vm.SearchText = search.Query;
					vm.PropertyChanged += (s2, e2) => {
						searchResult.Adapter = new CitiesListAdapter (this, vm.SearchResult);
					};
					vm.Search ();
				};

				builder.SetView (view);					
				var dialog = builder.Create ();

				//Per gestire la TastiaSoftware che viene visualizzata automaticamente quando apro il Dialog di selezione città
				dialog.ShowEvent += (sender, e) => {
					search.SetIconifiedByDefault (false);
					// Focus is requested before the keyboard call so the keyboard goes to the
					// search field.
					search.RequestFocus ();
					var imm = (InputMethodManager)GetSystemService (Context.InputMethodService);
					imm.ToggleSoftInputFromWindow (search.ApplicationWindowToken, ShowSoftInputFlags.Forced, HideSoftInputFlags.None);
				};

				searchResult.ItemClick += (sender, e) => {
					// Reads the row from whatever adapter is set now, which is the latest one
					// built by the query handler.
					var item = ((CitiesListAdapter)searchResult.Adapter) [e.Position];

					// For example, a pick in the ShowCities dialog sets CityText to the item's
					// Name, PostalCodeText to its CAP and ProvinceText to its Province, and leaves
					// the availability fields untouched.
					if (id == ShowCities) {
						CityText.Text = item.Name;
						PostalCodeText.ValueText = item.CAP;
						ProvinceText.ValueText = item.Province;
					} else if (id == ShowAvailableCities) {
						AvailabilityCityText.Text = item.Name;
						AvailabilityPostalCodeText.ValueText = item.CAP;
						AvailabilityProvinceText.ValueText = item.Province;
					}

					dialog.Dismiss ();
				};

				return dialog;
			}

			return base.OnCreateDialog (id, bundle);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.citizen_menu, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		/// <summary>
		/// The base result is ignored and the method returns true for every item. Only menu_save
		/// acts: the views are synchronized before Commit, so the commit sees the edited values.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			base.OnOptionsItemSelected (item);
			switch (item.ItemId) {
			case Resource.Id.menu_save:
				SynchronizeToModel();
				ViewModel.Commit();
				break;
		}

			return true;
		}
	}
}
