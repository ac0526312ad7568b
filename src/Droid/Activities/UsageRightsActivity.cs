/*
 * Screen that shows the usage rights text as HTML. Accept and Deny go to the view model, which
 * reports the answer to the caller's listener.
 */
using Android.App;
using Android.OS;
using Android.Text;
using Android.Widget;
using cyriLia.Certificati.Core.ViewModels;

namespace cyriLia.Certificati.Droid.Activities
{
	/// <summary>
	/// Shows the usage rights; accept or deny is handed back to the listener passed in by the
	/// caller, and the screen closes.
	/// </summary>
	[Activity(Label = "Condizioni d'uso", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class UsageRightsActivity : ActivityBase<UsageRightsViewModel>
	{
		TextView UsageRightsContent;
		Button AcceptButton;
		Button DenyButton;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.UsageRightsView);

			UsageRightsContent = FindViewById<TextView>(Resource.Id.UsageRightsContent);
			AcceptButton = FindViewById<Button>(Resource.Id.UsageRightsAcceptButton);
			DenyButton = FindViewById<Button>(Resource.Id.UsageRightsDenyButton);

			AcceptButton.Click += (sender, e) => ViewModel.Accept();
			DenyButton.Click += (sender, e) => ViewModel.Deny();

			// Html.FromHtml turns markup in the text into formatting.
			this.RegisterObserver(vm => vm.UsageRightText, () => UsageRightsContent.TextFormatted = Html.FromHtml(ViewModel.UsageRightText));

			// The listener is taken from the navigation arguments and given to the view model
			// before Init runs.
			ViewModel.Callback = GetNavigationArgument<ICallbackListener<bool?>>(Pages.Arguments.CallbackListener);
			ViewModel.Init();
		}
	}
}
