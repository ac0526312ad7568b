/*
 * Holds the ProtocolId, Patient and ReleaseDate of a sent certificate and lets the user pass the
 * protocol number on by e-mail or SMS. Each send method builds a parameter dictionary and
 * navigates to the mail or SMS page. Any exception raised while building the parameters, such as a
 * null Patient, is shown through ErrorMessage and HasError instead of propagating.
 */
using System;
using System.Collections.Generic;
using cyriLia.Certificati.Core.Model;
using Xamarin.Auth;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class SendMEFViewModel : ViewModelBase
    {
        public SendMEFViewModel ()
        {
        }

        private string _protocolId;

        public string ProtocolId
        {
            get
            {
                return _protocolId;
            }

            set
            {
                if (value == _protocolId)
                    return;
                
                _protocolId = value;
                OnPropertyChanged();
            }
        }

        private Patient _patient;

        public Patient Patient
        {
            get
            {
                return _patient;
            }

            set
            {
                if (value == _patient)
                    return;
                
                _patient = value;
                OnPropertyChanged();
            }
        }

        private DateTime _releaseDate;

        public DateTime ReleaseDate
        {
            get
            {
                return _releaseDate;
            }

            set
            {
                if (value == _releaseDate)
                    return;
                
                _releaseDate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Computed on each read; with a null ProtocolId it is just the label prefix.
        /// </summary>
        public string ProtocolDescription
        {
            get { return "Numero di protocollo: " + ProtocolId; }
        }

        public void SendMail()
        {
            try
            {
                // The previous error is cleared so that a successful attempt leaves nothing on
                // screen.
                ErrorMessage = "";
                HasError = false;

                // A patient without e-mail gets an empty address. The subject uses
                // DisplayDateTimeFormat for the release date, and the keys "email_address",
                // "email_subject" and "email_body" are what the SendMail page receives.
                var parameters = new Dictionary<string, object> {
                    { "email_address", Patient.Email ?? "" },
                    { "email_subject", "Certificato del " + ReleaseDate.ToString(Constants.DisplayDateTimeFormat) },
                    { "email_body", "Il numero di protocollo del certificato è " + ProtocolId }
                };

                ApplicationController.Current.NavigateTo(Pages.Identifiers.SendMail, parameters);

            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                HasError = true;
            }

        }


        public void SendSMS()
        {
            try
            {
                ErrorMessage = "";
                HasError = false;

                // The mobile number is passed to a Replace overload with the separators "/", " "
                // and "-" and an empty replacement, before being sent as "sms_target".
                var parameters = new Dictionary<string, object> {
                    { "sms_target", Patient.MobilePhone.Replace(new String[]{ "/", " ", "-" }, "") ?? "" },
                    { "sms_text", "Il numero di protocollo del certificato è " + ProtocolId }
                };

                ApplicationController.Current.NavigateTo(Pages.Identifiers.SendSMS, parameters);

            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                HasError = true;
            }
        }
    }
}
