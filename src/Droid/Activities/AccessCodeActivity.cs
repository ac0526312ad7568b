using Android.App;
using Android.OS;
using Android.Widget;
using cyriLia.Certificati.Core.ViewModels;

namespace cyriLia.Certificati.Droid.Activities
{
	/// <summary>
	/// Asks for the access code. Unlocking returns Ok to the caller; back returns Canceled, which
	/// closes the caller too. After the last wrong code the app goes back to Welcome, whose Init
	/// clears the activation.
	/// </summary>
	[Activity(Label = "Codice di Accesso", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class AccessCodeActivity : ActivityBase<AccessCodeViewModel>
	{
		Button UnlockButton;
		TitleValueBlock AccessCodeText;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.AccessCodeView);

			DisableBackButton();

			UnlockButton = FindViewById<Button>(Resource.Id.UnlockButton);
			AccessCodeText = FindViewById<TitleValueBlock>(Resource.Id.AccessCodeUnlockText);

			UnlockButton.Click += (sender, e) => Unlock();
			AccessCodeText.DonePressed += (sender, e) => Unlock();

			ViewModel.Unlocked += (sender, e) => {
				SetResult(Result.Ok);
				Finish();
			};
		}

		void Unlock()
		{
			ViewModel.AccessCode = AccessCodeText.ValueText;
			ViewModel.Unlock();
		}

		protected override void OnAfterErrorHandling()
		{
			base.OnAfterErrorHandling();

			if (ViewModel.NumberOfRetry >= 5)
			{
				ApplicationController.Current.NavigateTo(Pages.Identifiers.Welcome, null);
				return;
			}

			AccessCodeText.ValueText = "";
			AccessCodeText.RequestFocus();
		}
	}
}
