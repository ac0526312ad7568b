/*
 * Edits app settings. OnCreate binds the widgets, registers one-way observers that copy view-model
 * values into them, then calls ViewModel.Init and hides sections that do not apply. When the next
 * menu item is chosen, SynchronizeToModel copies the widget values back into the view model and
 * Save is awaited. The info button opens dialog 0, which OnCreateDialog builds from version and
 * device data.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.ViewModels;

namespace cyriLia.Certificati.Droid.Activities
{
	[Activity (Label="Impostazioni", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
	public class SettingsActivity : ActivityBase<SettingsViewModel>
	{
		private ToggleButton SettingsAccountEsciToggle;
		private ToggleButton SettingsDatabaseAzzeraToggle;
		private TextView SettingsServerText;
		private TextView SettingsUsernameText;
		private TextView SettingsPasswordText;
		private TextView SettingsPincodeText;
		private TextView SettingsAccountNameText;
		private Button InfoButton;
		private LinearLayout ServerTitle;
		private LinearLayout ServerBox;
		private LinearLayout MEFCredentialsTitle;
		private LinearLayout MEFCredentialsBox;
		private LinearLayout SettingsAccountTitle;
		private LinearLayout SettingsAccountBox;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

            SetContentView(Resource.Layout.Settings);

			SettingsAccountEsciToggle = FindViewById<ToggleButton> (Resource.Id.SettingsAccountEsciToggle);
			SettingsDatabaseAzzeraToggle = FindViewById<ToggleButton> (Resource.Id.SettingsDatabaseAzzeraToggle);
			SettingsServerText = FindViewById<TextView> (Resource.Id.settingsServerText);
			SettingsUsernameText = FindViewById<TextView> (Resource.Id.settingsUsernameText);
			SettingsPasswordText = FindViewById<TextView> (Resource.Id.settingsPasswordText);
			SettingsPincodeText = FindViewById<TextView> (Resource.Id.settingsPincodeText);
			SettingsAccountNameText = FindViewById<TextView> (Resource.Id.settingsAccountNameText);
			ServerTitle = FindViewById<LinearLayout>(Resource.Id.settingsServerTitle);
			ServerBox = FindViewById<LinearLayout>(Resource.Id.settingsServerBox);
			MEFCredentialsTitle = FindViewById<LinearLayout>(Resource.Id.settingsMEFCredentialsTitle);
			MEFCredentialsBox = FindViewById<LinearLayout>(Resource.Id.settingsMEFCredentialsBox);
			SettingsAccountTitle = FindViewById<LinearLayout>(Resource.Id.settingsAccountTitle);
			SettingsAccountBox = FindViewById<LinearLayout>(Resource.Id.settingsAccountBox);
			InfoButton = FindViewById<Button>(Resource.Id.InfoButton);

			// Each observer copies one view-model property into its widget; the writing back to
			// the model happens only in SynchronizeToModel.
			RegisterObserver (vm => vm.MustCleanAccount, () => SettingsAccountEsciToggle.Checked=ViewModel.MustCleanAccount.Value);
			RegisterObserver (vm => vm.MustCleanDatabase, () => SettingsDatabaseAzzeraToggle.Checked=ViewModel.MustCleanDatabase.Value);
			RegisterObserver (vm => vm.ServerHost, () => SettingsServerText.Text=ViewModel.ServerHost);
			RegisterObserver (vm => vm.MEFUsername, () => SettingsUsernameText.Text=ViewModel.MEFUsername);
			RegisterObserver (vm => vm.MEFPassword, () => SettingsPasswordText.Text=ViewModel.MEFPassword);
			RegisterObserver (vm => vm.MEFPincode, () => SettingsPincodeText.Text=ViewModel.MEFPincode);
			RegisterObserver (vm => vm.CloudName, () => SettingsAccountNameText.Text=ViewModel.CloudName);

			// Init runs only after every observer is registered, so property changes it raises
			// find their observers already in place.
			ViewModel.Init ();

			// The first toggle is made focusable even in touch mode so that RequestFocus can give
			// it the focus.
			SettingsAccountEsciToggle.Focusable = true; 
			SettingsAccountEsciToggle.FocusableInTouchMode = true;
			SettingsAccountEsciToggle.RequestFocus ();
			// The server and account sections are hidden in every case, yet the server field is
			// still copied back on save with whatever value it holds.
			ServerTitle.Visibility=ViewStates.Gone;
			ServerBox.Visibility=ViewStates.Gone;
			SettingsAccountTitle.Visibility=ViewStates.Gone;
			SettingsAccountBox.Visibility=ViewStates.Gone;

			// The credential section is shown only when the context holds an account for the MEF
			// service name.
			if(Core.Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName)==null)
			{
				MEFCredentialsTitle.Visibility=ViewStates.Gone;
				MEFCredentialsBox.Visibility=ViewStates.Gone;
			}

			InfoButton.Click += (sender, e) =>ShowDialog(0);
		}

		protected override Dialog OnCreateDialog (int id, Bundle bundle)
		{
			// The base implementation is asked first. The info dialog is built only for id 0, when
			// the base returned nothing and a device id is known; otherwise the base result,
			// possibly null, is returned.
			Dialog dialog=base.OnCreateDialog (id);

			if (dialog==null && id == 0 && !String.IsNullOrEmpty(ViewModel.DeviceId))
			{
				var sb = new StringBuilder ();
				sb.AppendLine("Versione: " + ViewModel.AppVersion);
				sb.AppendLine("Archivio: " + ViewModel.ArchiveId);
				sb.AppendLine("Dispositivo: " + ViewModel.DeviceName);
				sb.AppendLine("Id: " + ViewModel.DeviceId);

				AlertDialog.Builder builder = GetDialogBuilder("Certificati");
				builder.SetMessage(sb.ToString());
				builder.SetPositiveButton("OK", (s, args) => { });
				dialog=builder.Create ();
			}
			return dialog;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
            if (item.ItemId == Resource.Id.menuNext)
			{
				OnSettingsCompleted ();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
            MenuInflater.Inflate(Resource.Menu.settings_menu, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		protected override void OnBack ()
		{
			// Back navigation goes through the view model with no parameters and copies nothing
			// from the widgets, so edits not yet saved are not applied to the model.
			ViewModel.GoBack (new System.Collections.Generic.Dictionary<string, object> ());
		}

		private async void OnSettingsCompleted ()
		{
			// The widgets are copied into the view model first so that Save works on the edited
			// values.
			SynchronizeToModel ();
			await ViewModel.Save ();
		}

		private void SynchronizeToModel ()
		{
			try
			{
				// CloudName is not copied back here; its text view only displays the model value.
				ViewModel.MustCleanAccount = SettingsAccountEsciToggle.Checked;
				// The database toggle value is also stored in the static
				// PatientsActivity.MustRefresh.
				ViewModel.MustCleanDatabase = PatientsActivity.MustRefresh = SettingsDatabaseAzzeraToggle.Checked;
				ViewModel.ServerHost=SettingsServerText.Text;
				ViewModel.MEFUsername=SettingsUsernameText.Text;
				ViewModel.MEFPassword=SettingsPasswordText.Text;
				ViewModel.MEFPincode=SettingsPincodeText.Text;
			}
			catch (Exception ex)
			{
				// A failure skips the remaining assignments and is reported through
				// MessagingCenter instead of being thrown, so Save still runs afterward.
				MessagingCenter.Send<object, Exception> (this, Messages.ExceptionOccurred, ex);
			}
		}
	}
}
