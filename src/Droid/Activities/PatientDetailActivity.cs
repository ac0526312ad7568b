/*
 * Shows one patient's details and offers call, map, mail and sent-notes actions on them. OnCreate
 * binds the views, wires the click handlers and registers observers on Patient and SelectedPhone,
 * and only then assigns ViewModel.Patient from the navigation argument. ConfigureView rebuilds
 * every section from the view model and runs both from the Patient observer and from OnPostResume.
 * Tapping a phone row sets SelectedPhone, whose observer opens the DO_CALL dialog. Tapping the
 * address opens SHOW_MAP. Both dialogs pass a confirmed choice on to the view model, and
 * dismissing the call dialog puts SelectedPhone back to null.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Core.ViewModels;

namespace cyriLia.Certificati.Droid.Activities
{
    /// <summary>
    /// The screen is fixed to portrait, so rotation never recreates the activity.
    /// </summary>
    [Activity(Label = "Paziente", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PatientDetailActivity : ActivityBase<PatientDetailViewModel>
    {

        protected TextView NameTextView { get; set; }

        protected TextView TaxCodeTextView { get; set; }

        protected TextView DateOfBirthTextView { get; set; }

        protected TextView IndirizzoTextView { get; set; }

        protected TableLayout PhoneSection;

        protected TableLayout ExemptionSection;

        protected TableLayout AddressSection;

        protected TableLayout EmailSection;

        protected TextView PhoneLabel;

        protected TextView EmailLabel;

        protected Button DisplaySentSicknessNotesButton;

        protected Button SendSicknessNoteButton;

        protected LinearLayout ExemptionSectionContainer;

        protected ImageView PatientImage;

        protected LinearLayout PhoneSectionContainer;

        /// <summary>
        /// Dialog ids passed to ShowDialog and matched in OnCreateDialog; they only need to differ
        /// from each other and from any other dialog id used by this activity.
        /// </summary>
        private const int SHOW_MAP = 20;
        private const int DO_CALL = 21;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView (Resource.Layout.PatientDetail);

            NameTextView = FindViewById<TextView>(Resource.Id.tvName);
            TaxCodeTextView = FindViewById<TextView>(Resource.Id.tvCF);
            DateOfBirthTextView = FindViewById<TextView>(Resource.Id.tvDateOfBirth);
            IndirizzoTextView = FindViewById<TextView>(Resource.Id.tvAddress);
            PhoneLabel = FindViewById<TextView>(Resource.Id.PhoneLabel);
            // Root3 and Root1 are the containers that ConfigureView empties and refills; the
            // TableLayout sections around them are only shown or hidden.
            ExemptionSectionContainer = FindViewById<LinearLayout>(Resource.Id.Root3);
            PhoneSectionContainer = FindViewById<LinearLayout>(Resource.Id.Root1);
            DisplaySentSicknessNotesButton = FindViewById<Button>(Resource.Id.DisplaySicknessNotesButton);

            PhoneSection = FindViewById<TableLayout>(Resource.Id.PhoneSection);
            ExemptionSection = FindViewById<TableLayout>(Resource.Id.ExemptionSection);
            AddressSection = FindViewById<TableLayout>(Resource.Id.AddressSection);
            EmailSection = FindViewById<TableLayout>(Resource.Id.EmailSection);

            EmailLabel = FindViewById<TextView>(Resource.Id.EmailLabel);
            // The label is visible only when the patient has an email, so this tap can only come
            // when there is an address to write to.
            EmailLabel.Click += (sender, e) => 
            {
                ViewModel.ComposeMail();
            };


            PatientImage = FindViewById<ImageView>(Resource.Id.ivPatient);

            IndirizzoTextView.Click += View_IndirizzoClick;
            DisplaySentSicknessNotesButton.Click += DisplaySentSicknessNotesButton_Click;
            // The observers are registered before Patient is assigned below, so they are already
            // in place when the argument's value is set.
            this.RegisterObserver(vm => vm.Patient, ViewModel_PatientChanged);
            this.RegisterObserver(vm => vm.SelectedPhone, ViewModel_SelectedPhoneChanged);

            // If the navigation argument yields null, ConfigureView returns at once and the layout
            // keeps its defaults.
            ViewModel.Patient = this.GetNavigationArgument<Patient>(Pages.Arguments.Patient);
        }

        /// <summary>
        /// Fills every section from ViewModel.Patient and hides the sections that have nothing to
        /// show. It runs both on Patient change and on every OnPostResume, so the phone and
        /// exemption rows are cleared before they are added again.
        /// </summary>
        void ConfigureView()
        {
            //riempie le info della maschera
            if (ViewModel.Patient == null)
                return;

            NameTextView.Text = ViewModel.DisplayName;
            TaxCodeTextView.Text = ViewModel.Patient.TaxCode;
            DateOfBirthTextView.Text = ViewModel.DisplayDateOfBirth;
            IndirizzoTextView.Text = ViewModel.DisplayAddress;
        
            // Only the exact string "Female" picks the female picture; any other value, null
            // included, gets the male one.
            PatientImage.SetImageResource( ViewModel.Patient.Gender == "Female" ? 
                Resource.Drawable.patientfemale : Resource.Drawable.patientmale);

            // The address section is hidden when DisplayAddress produced empty text.
            AddressSection.Visibility = (IndirizzoTextView.Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone);

            PhoneSectionContainer.RemoveAllViews();
            ExemptionSectionContainer.RemoveAllViews();

            //fill patient phones
            if (ViewModel.Phones.Any())
            {
                PhoneSection.Visibility = ViewStates.Visible;
  
                // Each entry is a key/value pair: Key fills the phone type label and Value is the
                // number shown and later dialled.
                foreach(var phone in ViewModel.Phones)
                {
                    var row = LayoutInflater.Inflate(Resource.Layout.Row_One_Section_Item, null);

                    row.FindViewById<TextView>(Resource.Id.phoneType).Text = phone.Key;
                    row.FindViewById<TextView>(Resource.Id.PhoneLabel).Text = phone.Value;

                    // Each foreach iteration captures its own phone, so every row selects its own
                    // number; setting SelectedPhone is what opens the call dialog, through
                    // ViewModel_SelectedPhoneChanged.
                    row.Click +=  (s,e) => {

                        ViewModel.SelectedPhone = phone.Value;

                    };

                    PhoneSectionContainer.AddView(row);
                }
            }
            else
            {
                PhoneSection.Visibility = ViewStates.Gone;
			}

            //esenzioni
            var exemptionsViewModel = new PatientExemptionViewModel()
            {
				Patient = ViewModel.Patient
			};
            
            // The exemptions come from a separate PatientExemptionViewModel built on the same
            // patient, not from this activity's view model; Count() and the foreach each enumerate
            // Exemptions.
            if(exemptionsViewModel.Exemptions.Count() > 0)
            {
                ExemptionSection.Visibility = ViewStates.Visible;
                foreach(PatientExemption exemption in exemptionsViewModel.Exemptions)
                {
                    // Each exemption gets its own vertical block with 10 pixels of padding,
                    // holding the description above the code.
                    var exemptionsLinearLayout = new LinearLayout( this);
                    exemptionsLinearLayout.LayoutParameters = new ViewGroup.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    
                    exemptionsLinearLayout.Orientation = Orientation.Vertical;
                    exemptionsLinearLayout.SetPadding(10, 10, 10, 10);

                    var exemptionView = new StyledTextView(this);
                    exemptionView.LayoutParameters = new ViewGroup.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                    // The description may wrap to at most three lines, and SetMaxWidth takes
                    // pixels, so its width is capped at 100 px whatever the screen density.
                    exemptionView.SetSingleLine(false);
                    exemptionView.SetMaxLines(3);
                    exemptionView.SetMaxWidth(100);
                    exemptionView.Text = exemption.DescrizioneEsenzione;                   

                    var exemptionCodeView = new StyledTextView(this);                   
                    exemptionCodeView.Text = exemption.CodiceEsenzione;
                
                    exemptionsLinearLayout.AddView(exemptionView);
                    exemptionsLinearLayout.AddView(exemptionCodeView);

                    ExemptionSectionContainer.AddView(exemptionsLinearLayout);
                }

            }
            else
            {
                ExemptionSection.Visibility = ViewStates.Gone;
            }

            // Null and empty emails both hide the section, so EmailLabel keeps whatever text it
            // had before.
            if (!string.IsNullOrEmpty(ViewModel.Patient.Email))
            {
                EmailSection.Visibility = ViewStates.Visible;
                EmailLabel.Text = ViewModel.Patient.Email;
            }
            else
                EmailSection.Visibility = ViewStates.Gone;
        }

        void ViewModel_PatientChanged()
        {
            ConfigureView();
        }

        /// <summary>
        /// ShowDialog calls this only the first time an id is shown; Android keeps the created
        /// dialog and reuses it on later calls, so the handlers attached here stay on it.
        /// </summary>
        protected override Dialog OnCreateDialog(int id, Bundle args)
        {
            switch(id)
            {
                case SHOW_MAP:
                    {
                        var builder = GetDialogBuilder("Azione");
                        builder.SetMessage("Aprire la mappa?");
                        // "Si" opens the map through the view model and then dismisses; "No" has
                        // an empty handler because the button already dismisses the dialog.
                        builder.SetPositiveButton("Si", (s, a) => {

                            ViewModel.ShowMap();
                            ((Dialog)s).Dismiss();

                        });

                        builder.SetNegativeButton("No", delegate { });

                        return builder.Create();
                    }
                case DO_CALL:
                    {
                        var builder = GetDialogBuilder("Azione");
                        builder.SetMessage("Avviare la chiamata?");
                        builder.SetPositiveButton("Si", (s, a) => {
                            ViewModel.ExecuteCall();
                            ((Dialog)s).Dismiss();
                        });
                         
                        builder.SetNegativeButton("No", delegate { });

                        var dialog = builder.Create();

                        //metodo pattern listener per gestire la chiusura... assegna
                        //il metodo listener...
                        dialog.DismissEvent += (s, a) => {
                            // DismissEvent fires on every close, whether by Si, No or back, so
                            // SelectedPhone always returns to null; the next phone tap then sets
                            // it from null again, and the observer ignores the null.
                            ViewModel.SelectedPhone = null; //resettiamo i valori
                        };                      

                        return dialog;
                    }
                default:
                    // Ids other than the two above fall through to the base implementation.
                    return base.OnCreateDialog(id, args);
            }           
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            // Rebuilds the screen from the current view model state on each resume, including the
            // first one after OnCreate.
            ConfigureView();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The base result is ignored; true is returned for every item, so each item counts as
            // handled here.
            base.OnOptionsItemSelected(item);

            switch(item.ItemId)
            {
                // Does the same as the sent-notes button.
                case Resource.Id.mnShowSentNotes:

                    ViewModel.ShowSentSicknessNotes();

                    break;           
            }

            return true;
        }


        void ViewModel_SelectedPhoneChanged()
        {
            // Null or empty values are ignored, which covers the reset done when the call dialog
            // closes.
            if (string.IsNullOrEmpty(ViewModel.SelectedPhone))
                return;

            // No real view was clicked, so the activity and a new EventArgs stand in as sender and
            // arguments.
            View_PhoneClick(this, new EventArgs()); //call back the method performing the call
        }

        //metodo sulla view del telefono viene eseguita azione di call
        private void View_PhoneClick(object sender, EventArgs e)
        {
            ShowDialog(DO_CALL); //mostra il dialog
        }

        //metodo sulla view dell'indirizzo viene mostrata la mappa
        private void View_IndirizzoClick(object sender, EventArgs e)
        {
            // A tap on the address text asks for confirmation before the map is opened.
            ShowDialog(SHOW_MAP); //mostra il dialog
        }

     
        void DisplaySentSicknessNotesButton_Click (object sender, EventArgs e)
        {
            // The button and the mnShowSentNotes menu item both end up in ShowSentSicknessNotes.
            ViewModel.ShowSentSicknessNotes();
        }

    }
}
