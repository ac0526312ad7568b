/*
 * Screen for choosing an access code and confirming it. The Conferma button or the Done key on the
 * confirmation field copies both values into the view model and calls Save. After errors are
 * handled, focus goes to the first field if the code is empty, otherwise to the confirmation
 * field.
 */
using Android.App;
using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Droid.Activities;

namespace cyriLia.Certificati.Droid
{
	/// <summary>
	/// NoHistory keeps the screen out of the back stack once it is left, and the back button is
	/// also disabled in OnCreate.
	/// </summary>
	[Activity(Label="Imposta Codice di Accesso", NoHistory=true, ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
	public class SetAccessCodeActivity : ActivityBase<SetAccessCodeViewModel>
	{
		Android.Widget.Button CompletaButton;
		TitleValueBlock AccessCodeText;
		TitleValueBlock AccessCodeConfirmText;
	
		protected override void OnCreate (Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView(Resource.Layout.setaccesscodelayout);
			
			DisableBackButton();
			
			CompletaButton = FindViewById<Android.Widget.Button>(Resource.Id.conferma);
			AccessCodeText = FindViewById<TitleValueBlock>(Resource.Id.TitleValueBlock1);
			AccessCodeConfirmText = FindViewById<TitleValueBlock>(Resource.Id.TitleValueBlock2);
			
			CompletaButton.Click += (sender, e) => {
		
                ViewModel.AccessCode = AccessCodeText.ValueText;
                ViewModel.AccessCodeConfirmation = AccessCodeConfirmText.ValueText;
                ViewModel.Save();
				
			};
			
			AccessCodeConfirmText.DonePressed += (sender, e) => {
				
                ViewModel.AccessCode = AccessCodeText.ValueText;
                ViewModel.AccessCodeConfirmation = AccessCodeConfirmText.ValueText;
                ViewModel.Save ();
			};

            DisableBackButton();
        }
		
		protected override void OnAfterErrorHandling ()
		{
			base.OnAfterErrorHandling ();
			
			if(string.IsNullOrEmpty(ViewModel.AccessCode))
				AccessCodeText.RequestFocus();
			else 
				AccessCodeConfirmText.RequestFocus();
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			
			// Init runs on every start, not only on creation, so the view model is prepared again
			// whenever the screen becomes visible.
			ViewModel.Init();
		} 
	}
}
