/*
 * Lists regions and lets the user pick one. OnCreate binds the list and registers observers. It
 * then takes the callback from the navigation arguments and starts the search. A new SearchResult
 * replaces the adapter, and a change to ReturnValue finishes the activity.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Droid.Activities;
using cyriLia.Certificati.Droid.Activities.Adapters;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Droid
{
     [Activity (Label = "Seleziona la tua regione")]		
	public class RegionSelectorActivity : ActivityBase<RegionSearchViewModel>
    {
		private ListView RegionsListView;

		protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
			
			this.SetContentView(Resource.Layout.RegionsView);
			
			this.RegionsListView = FindViewById<ListView>(Resource.Id.RegionsListView);
			
			this.RegionsListView.ItemClick += (sender, e) => {
                // The tapped item is read from the adapter by position, then the view model's
                // SelectAsl handles the choice.
                ViewModel.SelectedItem = ((RegionsListAdapter) RegionsListView.Adapter)[e.Position];
                ViewModel.SelectAsl();
            };

            RegisterObserver(vm => vm.SearchResult, ViewModel_SearchResultChanged);
            RegisterObserver(vm => vm.ReturnValue, ViewModel_ReturnValue);

            ViewModel.Callback = this.GetNavigationArgument<ICallbackListener<Asl>>(Pages.Arguments.CallbackListener);
            ViewModel.Search();
        }

        /// <summary>
        /// Closes this screen with Finish once the view model sets a return value, instead of
        /// navigating back through the application controller.
        /// </summary>
        private void ViewModel_ReturnValue()
        {
            Finish();
        }

        private void ViewModel_SearchResultChanged()
        {
            this.RegionsListView.Adapter = new RegionsListAdapter(this, ViewModel.SearchResult);
        }
    }
}
