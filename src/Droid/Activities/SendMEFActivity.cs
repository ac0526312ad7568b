/*
 * Shows the protocol of a sent certificate and lets the user forward it by mail or SMS through the
 * view model. OnCreate registers an observer on ProtocolId that fills the label from
 * ProtocolDescription. It then sets Patient, ReleaseDate and ProtocolId from the navigation
 * arguments, in that order.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Widget;
using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Core;

namespace cyriLia.Certificati.Droid.Activities
{
	[Activity(Label = "Certificato Inviato", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]			
	public class SendMEFActivity : ActivityBase<SendMEFViewModel>
	{		
		TextView ProtocolLabel;
		Button SendMailButton;
		Button SendSMSButton;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate(bundle);
			
			SetContentView (Resource.Layout.activity_send_mef);

			ProtocolLabel = FindViewById<TextView> (Resource.Id.sendMEFProtocolLabel);

			SendMailButton = FindViewById<Button> (Resource.Id.sendMEFButton);
			SendSMSButton = FindViewById<Button> (Resource.Id.sendSmsButton);

			// Registered before ProtocolId is assigned below, so that assignment can fill the
			// label.
			this.RegisterObserver (vm => vm.ProtocolId, ViewModel_ProtocolIdChanged);

			ViewModel.Patient = GetNavigationArgument<cyriLia.Certificati.Core.Model.Patient> (Pages.Arguments.Patient);
			ViewModel.ReleaseDate = GetNavigationArgument<DateTime> (Pages.Arguments.ReleaseDate);
			ViewModel.ProtocolId = GetNavigationArgument<string> (Pages.Arguments.ProtocolId);

			SendMailButton.Click += View_SendMailClick;
			SendSMSButton.Click += View_SendSMS;
		}

		void ViewModel_ProtocolIdChanged ()
		{
			ProtocolLabel.Text = ViewModel.ProtocolDescription;
		}

		/// <summary>
		/// Both button handlers only forward to the view model and pass no view state.
		/// </summary>
		void View_SendMailClick(object sender, EventArgs e)
		{
			ViewModel.SendMail ();
		}

		void View_SendSMS(object sender, EventArgs e)
		{
			ViewModel.SendSMS ();
		}
	}
}
