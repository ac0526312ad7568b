/*
 * Lists ASL entries for a region and passes back the one the user taps. OnCreate binds the list
 * and registers view-model observers. It then copies the callback and region code from the
 * navigation arguments and starts the search. A new SearchResult rebuilds the adapter, and a new
 * SelectedItem navigates back.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Droid.Activities;
using cyriLia.Certificati.Droid.Activities.Adapters;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Droid
{
    [Activity (Label = "Seleziona la tua ASL")]		
	public class AslSelectorActivity : ActivityBase<AslSearchViewModel>
	{
		private ListView AslListView;

		protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
			
			SetContentView(Resource.Layout.AslView);

            AslListView = FindViewById<ListView>(Resource.Id.AslListView);
			
            AslListView.ItemClick += (sender, e) => {
                // The tapped position indexes the current adapter, which holds the items of the
                // latest SearchResult.
                ViewModel.SelectedItem = ((AslListAdapter)AslListView.Adapter)[e.Position];
                ViewModel.SelectAsl();
            };

            RegisterObserver(vm => vm.SearchResult, ViewModel_SearchResultChanged);
            RegisterObserver(vm => vm.SelectedItem, ViewModel_SelectedItem);

            // Callback and RegionCode are both assigned before Search is called, which is the last
            // step of OnCreate.
            ViewModel.Callback = this.GetNavigationArgument<ICallbackListener<Asl>>(Pages.Arguments.CallbackListener);
            ViewModel.RegionCode = this.GetNavigationArgument<string>(Pages.Arguments.RegionCode);
            ViewModel.Search();
        }

        private void ViewModel_SelectedItem()
        {
            ApplicationController.Current.NavigateBack();
        }

		private void ViewModel_SearchResultChanged()
		{
            AslListView.Adapter = new AslListAdapter(this, ViewModel.SearchResult);
		}
	}
}
