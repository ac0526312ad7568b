/*
 * Checks an access code typed by the user against ISecurityService and counts failed attempts.
 * Unlock rejects an empty code, raises Unlocked and resets the counter on a match, and otherwise
 * increments the counter. Once five failures are reached it sets the NotLogged and DeleteDB
 * settings so that a new activation is required. Every outcome is reported through ErrorMessage
 * and HasError, which come from ViewModelBase.
 */
using System;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class AccessCodeViewModel : ViewModelBase
    {
        private int _numberOfRetry;

        public int NumberOfRetry
        {
            get
            {
                return _numberOfRetry;
            }

            set
            {
                // The equality guard keeps PropertyChanged from firing when the bound value has
                // not changed.
                if (value == _numberOfRetry)
                    return;
                
                _numberOfRetry = value;
                OnPropertyChanged();
            }
        }

        private string _accessCode;

        public string AccessCode
        {
            get
            {
                return _accessCode;
            }

            set
            {
                if (value == _accessCode)
                    return;
                
                _accessCode = value;
                OnPropertyChanged();
            }
        }

        public AccessCodeViewModel ()
        {
            _securityService = ApplicationController.Current.GetService<ISecurityService>();
        }

        public event EventHandler<EventArgs> Unlocked;

        public void Unlock()
        {
            // The previous error is cleared first so that a successful attempt leaves no stale
            // message on screen.
            HasError = false;

            // An empty or null code is refused before the security service is called and does not
            // count as a failed attempt.
            if (string.IsNullOrEmpty(AccessCode))
            {
                ErrorMessage = "Inserire un codice valido";
                HasError = true;
                return;
            }

            var valid = _securityService.IsAccessCodeValid(AccessCode);

            if (valid)
            {
                _numberOfRetry = 0;

                // Unlocked is raised only when something has subscribed to it.
                if (Unlocked != null)
                    Unlocked(this, EventArgs.Empty);
            }
            else {
                _securityService.HasAccessCode();
                _numberOfRetry++;
                // Worked example: after the third failure retriesLeft is 5 - 3 = 2, giving "altri
                // 2 tentativi"; on the fourth it is 1, giving the singular text; on the fifth it
                // is 0 and the reset flags are written. Later failures keep the counter above 5,
                // so they also take the reset branch.
                var retriesLeft = 5 - _numberOfRetry;

                if (retriesLeft <= 0)
                {
                    ApplicationController.Current.Settings.Set(Constants.Settings.NotLogged, "1");
                    ApplicationController.Current.Settings.Set(Constants.Settings.DeleteDB, "1");

                    ErrorMessage = "Codice non valido. Sarà ora necessario effettuare una nuova attivazione per continuare ad utilizzare l'app.";
                } else {
                    ErrorMessage = "Codice non valido. Hai " + (retriesLeft == 1 ? "ancora un tentativo disponibile" : "altri " + retriesLeft + " tentativi disponibili") + ". Riprova.";
                }

                HasError = true;
            }
        }

        private ISecurityService _securityService;
    }
}
