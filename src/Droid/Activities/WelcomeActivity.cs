/*
 * Start screen of the app and the target of the sign-in redirect. OnCreate initialises
 * ApplicationController, registers observers on status text, authentication, loading and
 * ReturnValue, and wires buttons that all go to StartActivation or the info page. It also records
 * in Global whether this is the first creation. StartActivation gets an authenticator from the
 * view model and launches its UI. When the redirect reopens this activity with a URL starting with
 * Constants.Slave.CallbackAddress, OnStart and OnResume hand that URL to AndroidUrlHandler.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Core;
using System.Diagnostics;

using Xamarin.Auth;

namespace cyriLia.Certificati.Droid.Activities
{
    /// <summary>
    /// Together with the intent filter below, a VIEW intent matching the drc scheme, the
    /// certificati host and the /success path prefix opens this activity; ClearTaskOnLaunch clears
    /// the task back to it when it is launched again from the launcher.
    /// </summary>
    [Activity(Theme = "@style/CustomActionBarTheme", Label = "Certificati", 
              ScreenOrientation = ScreenOrientation.Portrait, ClearTaskOnLaunch = true, NoHistory = false)]

    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "drc",
        DataHost = "certificati",
        DataPathPrefix ="/success")]

    public class WelcomeActivity : ActivityBase<WelcomeViewModel>
    {
        TextView AttivaButton;
        TextView CompilaButton;
        TextView InfoButton;
        TextView LoadingLabel;
        // Set to true the first time OnStart runs without a callback URL, and it stays true for
        // the life of this instance.
        bool _alreadyStarted;

        protected override void OnCreate(Bundle bundle)
        {


            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Welcome);

            DisableBackButton();

            // Init runs before any observer is registered and before the view model is used here.
            ApplicationController.Current.Init();

            //register Observers
            this.RegisterObserver(vm => vm.StateDescription, ViewModel_StateDescriptionChanged);
            this.RegisterObserver(vm => vm.IsAuthenticated, ViewModel_IsAuthenticatedChanged);
            this.RegisterObserver(vm => vm.IsLoading, ViewModel_IsLoadingChanged);
            // A change to ReturnValue calls StartActivation directly, just as the two buttons do.
            this.RegisterObserver(vm => vm.ReturnValue, StartActivation);
            AttivaButton = FindViewById<TextView>(Resource.Id.ActivateButton);
            CompilaButton = FindViewById<TextView>(Resource.Id.ButtonCompile);
            InfoButton = FindViewById<TextView>(Resource.Id.InfoButton);
            LoadingLabel = FindViewById<TextView>(Resource.Id.LoadingLabel);

            AttivaButton.Click += View_AttivaButtonClick;
            CompilaButton.Click += View_CompilaButtonClick;
            InfoButton.Click += View_InfoButtonClick;


            // The first OnCreate that finds no key stores "true"; any later OnCreate while Global
            // still holds the key overwrites it with "false".
            if (!ApplicationController.Current.Global.ContainsKey("JustStarted"))
            {

                ApplicationController.Current.Global.Add("JustStarted", "true");

            }
            else
            {

                ApplicationController.Current.Global["JustStarted"] = "false";

            }
        }

        void ViewModel_IsLoadingChanged()
        {
            if (!ViewModel.IsLoading.HasValue)
                return;

            // The activate button is disabled while loading, so activation cannot be started twice
            // at once; a null value changes nothing.
            if (ViewModel.IsLoading.Value)
            {
                AttivaButton.Enabled = false;
            }
            else
                AttivaButton.Enabled = true;
        }

        void ViewModel_IsAuthenticatedChanged()
        {
            if (ViewModel.IsAuthenticated == null)
                return;

            // Only false is acted on, by hiding the status label; true and null leave the screen
            // as it is.
            if (ViewModel.IsAuthenticated == false)
            {
                LoadingLabel.Visibility = ViewStates.Invisible;
                return;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.welcome_option_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnsettings:
                    ApplicationController.Current.NavigateTo(Pages.Identifiers.Settings, null);
                    break;

            }

            return true;
        }

        void View_InfoButtonClick(object sender, EventArgs e)
        {
            // The Xamarin.Auth URL handler singleton is passed to the view model for opening the
            // info page.
            ViewModel.GoToInfoPage(Xamarin.Auth.AndroidUrlHandler.Instance);
        }

        void View_AttivaButtonClick(object sender, EventArgs e)
        {
            StartActivation();
        }

        void View_CompilaButtonClick(object sender, EventArgs e)
        {
            // The compile button starts the same activation as the activate button.
            StartActivation();
        }

        void ViewModel_StateDescriptionChanged()
        {
            LoadingLabel.Text = ViewModel.StateDescription;
        }

        void StartActivation()
        {
                // The view model hands back an authenticator; its UI, built with this activity as
                // context, is started only when GetUI returns one.
                ViewModel.StartActivation(authenticator => {

                    //ritorno  l'autenticatore per lanciarlo
                    var UI = authenticator.GetUI(this);
                    if (UI != null)
                        StartActivity(UI);

                });

        }

        protected override void OnStart()
        {
            base.OnStart();

            // When opened by the redirect, the URL is passed to the Xamarin.Auth handler so the
            // authenticator can complete sign-in; the URL is then cleared, so it is handed on once.
            if (Intent != null && Intent.DataString != null && Intent.DataString.StartsWith(Constants.Slave.CallbackAddress))
            {
                //Ora viene chiamato il metodo di Completato sull'authenticator
                AndroidUrlHandler.Instance.HandleOpenUrl(new Uri(Intent.Data.ToString()));
                Intent.SetData(null);
            }
            else
            {
                if (!_alreadyStarted)
                {
                    // Set only on a start that did not carry a callback URL.
                    _alreadyStarted = true;
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The same check runs in OnResume too; a URL already handed on in OnStart was cleared
            // there.
            if (Intent != null && Intent.DataString != null && Intent.DataString.StartsWith(Constants.Slave.CallbackAddress))
            {
                //Ora viene chiamato il metodo di Completato sull'authenticator
                AndroidUrlHandler.Instance.HandleOpenUrl(new Uri(Intent.Data.ToString()));
                Intent.SetData(null);
            }
        }

        protected override void OnStop()
        {
            // Only forwards to the base class.
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            AndroidUrlHandler.Instance.WillEnterForeground();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // No request codes are handled here; results only go to the base class.
            base.OnActivityResult(requestCode, resultCode, data);            
        }
    }
}
