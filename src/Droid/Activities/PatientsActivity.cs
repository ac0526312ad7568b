/*
 * Lists the patients and lets the user search, refresh and open one. OnCreate runs CheckAccessCode
 * and then starts a first load with refresh: false. Observers on GroupedPatients and SearchResult
 * swap in a new list adapter whenever either changes, and typing in the search view writes
 * FilterText. IsLoading drives both a modal spinner and the swipe-refresh indicator, while
 * pull-to-refresh and the refresh menu item reload with refresh: true. The static MustRefresh flag
 * is read and cleared by the next OnResume, and a tapped row's adapter item is handed to
 * PatientSelected.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.ViewModels;


namespace cyriLia.Certificati.Droid.Activities
{
    [Activity(Label = "Pazienti", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PatientsActivity : ActivityBase<PatientsViewModel>
    {
        // UI controls
        ListView PatientsListView;
        SearchView SearchPatientsView;
        ProgressDialog progressBar;
        /// <summary>
        /// Pull-down container around the list; its gesture raises Refresh.
        /// </summary>
        Android.Support.V4.Widget.SwipeRefreshLayout Refresher;
        /// <summary>
        /// Static and internal, so it is shared by every instance and can be set from anywhere in
        /// the assembly; OnResume reads it and then clears it.
        /// </summary>
        static internal bool MustRefresh;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The action bar shows no home icon and no up arrow on this screen.
            ActionBar.SetDisplayShowHomeEnabled(false);
            ActionBar.SetDisplayHomeAsUpEnabled(false);
            ActionBar.SetHomeButtonEnabled(false);

            SetContentView(Resource.Layout.Patients);

            SearchPatientsView = FindViewById<SearchView>(Resource.Id.searchView);
            PatientsListView = FindViewById<ListView>(Resource.Id.patientsListView);
            Refresher = FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.pull_to_refresh);
            //colori rotella di attesa
            Refresher.SetColorScheme(Resource.Color.material_blue_grey_800, Resource.Color.material_blue_grey_950,
                Resource.Color.background_floating_material_dark, Resource.Color.background_floating_material_light);

            Refresher.Refresh += (a, b) => {

				// LoadAsync is not awaited; the end of the load is seen only through the IsLoading
				// observer, which also stops the refresh indicator.
				ViewModel.LoadAsync(refresh: true); //reload

			};

            this.RegisterObserver(vm => vm.IsLoading, ViewModel_IsLoadingChanged);
            this.RegisterObserver(vm => vm.GroupedPatients, ViewModel_GroupedPatientsChanged);
            this.RegisterObserver(vm => vm.SearchResult, ViewModel_SearchResultChanged);

            // Every text change, clearing included, copies the query to FilterText; the filtered
            // list comes back through the SearchResult observer.
            SearchPatientsView.QueryTextChange += (sender, e) =>
            {
                ViewModel.FilterText = SearchPatientsView.Query;                
            };

            PatientsListView.FastScrollEnabled = true;

            PatientsListView.ItemClick += listView_ItemClick;

            // The access-code check runs before the first load is started.
            ViewModel.CheckAccessCode();
           
            ViewModel.LoadAsync(refresh: false); //just start load from database
        }

        protected override void OnResume()
        {
            base.OnResume();

            //se dobbiamo rifare il Load perché è stata apportata una modifica
            //al paziente o lo abbiamo inserito nuovo
            if (MustRefresh) 
                PatientsListView.Adapter = new Adapters.PatientsListAdapter(this, new System.Collections.ObjectModel.ObservableCollection<Core.Model.Patient>());
            else
            {
                // Without the flag the view model refreshes its list; with it, the branch above
                // puts an adapter over an empty collection in place instead.
                ViewModel.RefreshPatientList();
            }

            // Cleared in both branches, so a set flag affects just one resume.
            MustRefresh = false;
        }

        //compile the menu of the application (option menu)
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.patient_option_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnsettings:
                    // Opens settings with no navigation argument.
                    ApplicationController.Current.NavigateTo(Pages.Identifiers.Settings, null);
                    break;

                case Resource.Id.mnrefresh:
                    ViewModel.LoadAsync(true);
                    break;

            }

            // Returns true for every item, listed or not.
            return true;
        }

        void ViewModel_IsLoadingChanged()
        {
            // A null IsLoading means no load state yet, so nothing is shown or hidden.
            if (!ViewModel.IsLoading.HasValue)
                return;

            if (ViewModel.IsLoading.Value)
            {
                // A new non-cancelable spinner is made each time loading starts; the false branch
                // dismisses whichever one was made last.
                progressBar = new ProgressDialog(this);
                progressBar.SetCancelable(false);
                progressBar.SetMessage("Ricezione pazienti in corso...");
                progressBar.SetProgressStyle(ProgressDialogStyle.Spinner);
                progressBar.Show();
            }
            else
                progressBar.Dismiss();

            // The pull-to-refresh indicator mirrors the loading flag, so it stops spinning once
            // IsLoading turns false.
            Refresher.Refreshing = ViewModel.IsLoading.Value;
        }

        void ViewModel_SearchResultChanged()
        {
            // Search results replace the adapter outright; the grouped list comes back only when
            // GroupedPatients changes again.
            PatientsListView.Adapter = new Adapters.PatientsListAdapter(this, ViewModel.SearchResult.AsEnumerable());			
        }

        void ViewModel_GroupedPatientsChanged()
        {
            PatientsListView.Adapter = new Adapters.PatientsListAdapter(this, ViewModel.GroupedPatients);
        }

        void listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var listView = sender as ListView;

            // Guards a tap made before any adapter has been set.
            if (listView.Adapter == null)
                return;


            // Every adapter assigned in this file is a PatientsListAdapter, so the cast holds;
            // e.Position indexes straight into it.
            var selectedItem = ((Adapters.PatientsListAdapter)listView.Adapter)[e.Position];
            ViewModel.PatientSelected(selectedItem);
        }
    }
}
