/*
 * Backs the welcome screen: it holds the authentication state and a status text as
 * change-notifying properties. It opens an information page and starts activation, which goes to
 * the usage-rights page until those rights are accepted and otherwise to the next setup or main
 * page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Auth;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class WelcomeViewModel : ViewModelBase, ICallbackListener<bool?>
    {
		#region Private members

		private bool? _isAuthenticated;
		private string _stateDescription;

		#endregion

		#region Observable properties

		public bool? IsAuthenticated
		{
			get => _isAuthenticated;
			set
			{
				// A change is raised only when the value actually differs.
				if (value == _isAuthenticated)
					return;
				_isAuthenticated = value;
				OnPropertyChanged();
			}
		}

		public string StateDescription
		{
			get => _stateDescription;
			set
			{
				if (value == _stateDescription)
					return;
				_stateDescription = value;
				OnPropertyChanged();
			}
		}

        public bool? ReturnValue
        {
            get { return this.Get<bool?>(); }
            set { this.Set(value); }
        }
		#endregion

		#region Constructor

		public WelcomeViewModel()
        {
		}

		public void GoToInfoPage(ICustomUrlHandler handler)
		{
			// Opens a fixed information address through the platform-specific handler, with no
			// extra arguments.
			handler.OpenUrl(new Uri("http://www.certificati-app.example/apps/certificati/"), null);
		}

		private void NavigateToNextPage()
		{
			// The checks run in order and the later one wins. A missing access code leads to
			// SetAccessCode, but a logged-out account for the MEF service name overrides that with
			// the authorization page.
			var nextPage = Pages.Identifiers.Patients;

			if (!ApplicationController.Current.GetService<ISecurityService>().HasAccessCode())
			{
				nextPage = Pages.Identifiers.SetAccessCode;
			}

			if (!Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName).IsLogged())
			{
				nextPage = Pages.Identifiers.SogeiAuthorization;
			}

			ApplicationController.Current.NavigateTo(nextPage, null);
		}

		public void StartActivation(Action<OAuth1Authenticator> onLoginCompleted)
		{
			// Only the exact setting value "accepted" skips the usage-rights page.
			if (ApplicationController.Current.Settings.Get(Constants.Settings.UsageRights) == "accepted")
			{
				NavigateToNextPage();
				return;
			}
            else
            {
                // The view model passes itself as the callback listener to the usage-rights page.
                var args = new Dictionary<string, object>
                {
                    { Pages.Arguments.CallbackListener, this }
                };
                ApplicationController.Current.NavigateTo(Pages.Identifiers.UsageRights, args);
            }
        }

		#endregion
    }
}
