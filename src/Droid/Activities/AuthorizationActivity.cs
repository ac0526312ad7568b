/*
 * Runs the authorization form: observers copy view model values into the form blocks, and the
 * complete button or the PIN field's done action copies the fields back and awaits SaveAsync. A
 * failed validation moves ValidationMessage into ErrorMessage and reuses the base error dialog.
 * The ULSS block starts region and ASL selection and then shows the chosen description. Loading
 * uses this screen's own ProgressDialog in place of the shared Progress spinner, and back
 * navigation is disabled while a settings item stays available.
 */
using System;
using cyriLia.Certificati.Core.ViewModels;

using Android.App;
using Android.Content;
using Xamarin.Auth;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

namespace cyriLia.Certificati.Droid.Activities
{
	[Activity (Label = "Certificati", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuthorizationActivity : ActivityBase<AuthorizationViewModel>
    {

        private TitleValueBlock UsernameBlock;
        private TitleValueBlock PasswordBlock;
        private TitleValueBlock PincodeBlock;
        private TitleValueBlock ActivationBlock;
        private LinearLayout ULSSBox;
        private LinearDetailBlock ULSSBlock;
        private Button CompleteButton;

        private ProgressDialog progressBar;

        protected override void OnCreate(Bundle bundle)
        {
            // The base call requests the action bar and registers the HasError and IsLoading
            // observers before the layout is set.
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.authorization);

            UsernameBlock = FindViewById<TitleValueBlock>(Resource.Id.usernameBlock);
            PasswordBlock = FindViewById<TitleValueBlock>(Resource.Id.passwordBlock);
            PincodeBlock = FindViewById<TitleValueBlock>(Resource.Id.pincodeBlock);
            ActivationBlock = FindViewById<TitleValueBlock>(Resource.Id.activationBlock);
            CompleteButton = FindViewById<Button>(Resource.Id.authorizationCompleteButton);
            ULSSBox = FindViewById<LinearLayout>(Resource.Id.ULSSBox);
            ULSSBlock = FindViewById<LinearDetailBlock>(Resource.Id.ulssBlock);

            // All observers are registered before ViewModel.Init at the end, so values Init sets
            // reach the form.
            RegisterObserver(vm => vm.Username, () => ViewModel_UsernameChanged());

            RegisterObserver(vm => vm.Password, () => ViewModel_PasswordChanged());

            RegisterObserver(vm => vm.Pincode, () => ViewModel_PincodeChanged());

            RegisterObserver(vm => vm.ActivationCode, () => ViewModel_ActivationCodeChanged());

            RegisterObserver(vm => vm.IsValidationFailed, () => ViewModel_IsValidationFailedChanged());

            RegisterObserver(vm => vm.Asl, () => ViewModel_AslChanged());

            // Every field is copied into the view model before saving, since typing does not
            // update it.
            CompleteButton.Click += async (object sender, EventArgs e) =>
            {
                ViewModel.Username = UsernameBlock.ValueText;
                ViewModel.Password = PasswordBlock.ValueText;
                ViewModel.Pincode = PincodeBlock.ValueText;
                ViewModel.ActivationCode = ActivationBlock.ValueText;
                await ViewModel.SaveAsync();
            };

            // Same copy-and-save as the button, so the keyboard's done action on the PIN field
            // submits the form.
            PincodeBlock.DonePressed += async (object sender, EventArgs e) =>
            {
                ViewModel.Username = UsernameBlock.ValueText;
                ViewModel.Password = PasswordBlock.ValueText;
                ViewModel.Pincode = PincodeBlock.ValueText;
                ViewModel.ActivationCode = ActivationBlock.ValueText;
                await ViewModel.SaveAsync();
            };

            ULSSBlock.ItemClick += (object sender, EventArgs e) =>
            {
                ViewModel.SelectRegionAndAsl();
            };

            // Opens the soft keyboard as soon as the screen shows.
            Window.SetSoftInputMode(SoftInput.StateVisible);

			this.DisableBackButton ();

            ViewModel.Init();
        }

        private void ViewModel_UsernameChanged()
        {
            UsernameBlock.ValueText = ViewModel.Username;
        }

        private void ViewModel_PasswordChanged()
        {
            PasswordBlock.ValueText = ViewModel.Password;
        }

        private void ViewModel_PincodeChanged()
        {
            PincodeBlock.ValueText = ViewModel.Pincode;
        }

        private void ViewModel_ActivationCodeChanged()
        {
            ActivationBlock.ValueText = ViewModel.ActivationCode;
        }

        private void ViewModel_IsValidationFailedChanged()
        {
            if (ViewModel.IsValidationFailed)
            {
                // ShowCustomDialog reads ErrorMessage, so the validation text is copied there
                // first.
                ViewModel.ErrorMessage = ViewModel.ValidationMessage;
                // A new dialog each time, so each failed check shows its own message.
                ShowCustomDialog(ShowError);
            }
        }

        private void ViewModel_AslChanged()
        {
            // Only the ASL description is shown in the block.
            ULSSBlock.ValueText = ViewModel.Asl.DescrizioneAsl;
        }

        protected override void OnLoading()
        {
            // Same null guard as the base, since this override replaces the base's OnLoading.
            if (ViewModel.IsLoading == null) { return; }

            if (ViewModel.IsLoading.Value == true)
            {
                // A new dialog is created each time loading turns true; the field keeps the latest
                // one so the false case can dismiss it.
                progressBar = new ProgressDialog(this);
                progressBar.SetCancelable(false);
                progressBar.SetMessage("Ricezione pazienti in corso...");
                progressBar.SetProgressStyle(ProgressDialogStyle.Spinner);
                progressBar.Show();
            }
            else
            {
                if(progressBar != null) {
                    progressBar.Dismiss();
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch(item.ItemId)
            {
                // The settings item is consumed here; any other item goes to the base, whose Home
                // handling calls OnBack.
                case Resource.Id.itemSettingsMenuAuthorizzazione:
                    ApplicationController.Current.NavigateTo(Pages.Identifiers.Settings);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
