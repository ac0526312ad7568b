using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using cyriLia.Certificati;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Core.ViewModels.Data;
using cyriLia.Certificati.Droid.Activities;
using Xunit;

namespace Certificati.Tests
{
	/// <summary>
	/// Writing and sending a certificate, the sent screen, the list of certificates sent to the SAC
	/// and their cancellation, on the device with the SAC stand-in in this process.
	/// </summary>
	public class CertificateTests
	{
		const string Esposito = "SPSGPP62C15F839R";
		const string Rossi = "RSSMRA70A01H501S";
		const string Marino = "MRNCHR95B47H501C";

		/// <summary>
		/// Day(0) is today and Day(3) is three days on, formatted day, month and four-digit year,
		/// which is the form the date blocks and the sent-list rows are matched against.
		/// </summary>
		static string Day(int days)
		{
			return DateTime.Today.AddDays(days).ToString("dd/MM/yyyy");
		}

		/// <summary>Sets the access code, waits for the synced patients and opens the patient's sent list.</summary>
		static Device.Session OpenSentList(string patient, out string screen)
		{
			var session = TestApp.StartAtPatients(out screen);
			TestApp.OpenPatient(session, screen, patient);
			// The screen handed back through the out parameter is the patient's sent list, and
			// every caller's next step acts on it.
			screen = session.Run("tap DisplaySicknessNotesButton");
			return session;
		}

		/// <summary>The screen once it shows the text, for work the app runs off the main looper.</summary>
		static string Until(Device.Session session, string text)
		{
			// An empty command acts on nothing and only reads the current screen, which is then
			// handed to WaitFor as its starting point.
			return TestApp.WaitFor(session, session.Run(""), text);
		}

		/// <summary>Sets the residence in Edit patient, opened from the worker data block, and saves it.</summary>
		static string SetResidence(Device.Session session)
		{
			// Picks the first city result for Napoli and saves. The save goes back to the
			// certificate screen, and that dump is what callers check.
			return TestApp.Run(session, "tap WorkerDataBlock", "type addressText Via Toledo 10", "tap cityText", "type citySearchView Napoli",
				"item citySearchResults 0", "menu menu_save");
		}

		static string Protocol(string screen)
		{
			// When the label is absent the failed match gives an empty group value. The Single
			// lookups by Id that follow then find no certificate and throw.
			return Regex.Match(screen, @"Numero di protocollo: (\d+)").Groups[1].Value;
		}

		static SicknessNoteSentViewModel SentList()
		{
			// The sent list runs as the current child of an ActivityGroup, and that child activity
			// holds the view model the test inspects.
			return ((SicknessNoteSentActivity)((ActivityGroup)AndroidHost.TopActivity).LocalActivityManager.CurrentActivity).ViewModel;
		}

		static string Send(string taxCode, string typeNote = "Inizio", string incentives = null)
		{
			// Sends a certificate from today to two days on without the screens and returns the
			// SAC's protocol number. The list rows for it therefore read "dal Day(0) al Day(2)".
			return TestApp.Send(new SogeiClient(), TestApp.Worker(taxCode), DateTime.Today, DateTime.Today.AddDays(2), typeNote, incentives).IdCertificato;
		}

		[Fact]
		public void Certificate_SearchesTheProblem_AsksBeforeSending_ChecksResidenceAndHost_AndSendsItsData()
		{
			string screen;
			using (var session = OpenSentList("Esposito Giuseppe", out screen))
			{
				screen = session.Run("menu SicknessNoteSentMenuNew");
				Assert.Contains("[CertificateActivity]", screen);
				Assert.Contains("[WorkerDataBlock] LinearDetailBlock \"Dati del lavoratore * | Esposito Giuseppe", screen);
				Assert.Contains("[StartDateBlock] TitleValueBlock \"Inizio malattia | " + Day(0) + "\"", screen);
				Assert.Contains("[TypeBlock] LinearDetailBlock \"Tipo di certificato | Inizio", screen);

				// The ICD-9 search lists base.db problems from the third letter; the pick fills the empty diagnosis.
				session.Run("tap ProblemBlock");
				// With two letters typed the list stays empty.
				Assert.Contains("[ProblemListView] ListView 0 rows", session.Run("type ProblemSearchView in"));
				screen = session.Run("type ProblemSearchView influ");
				Assert.Contains("[ProblemListView:0] \"Influenza", screen);
				screen = session.Run("item ProblemListView 0");
				// Any single digit after 487. matches, so the check does not rest on which
				// Influenza code base.db lists first.
				Assert.Matches(@"\[ProblemBlock\] LinearDetailBlock ""Problema \(ICD-9\) \| 487\.\d Influenza", screen);
				Assert.Contains("[DiagnosisEditView] EditText \"Influenza", screen);
				// The ampersand and angle brackets travel inside the SOAP request and must come
				// back unchanged in sent.Diagnosis, which is checked at the end.
				session.Run("type DiagnosisEditView Influenza stagionale & febbre <38>");

				// The synced patient has no residence: the send is refused until Edit patient sets it.
				session.Run("menu action_send");
				// "Si" answers the confirmation opened by the send menu. The residence check only
				// runs after that answer.
				screen = session.Run("press Si");
				Assert.Contains("dialog: \"Certificati\" \"E' necessario impostare la città di residenza del paziente\"", screen);
				session.Run("press OK");
				Assert.Contains("[addressText] TitleValueBlock \"Indirizzo\"", session.Run("tap WorkerDataBlock"));
				Assert.Contains("[CertificateActivity]", SetResidence(session));

				// Sets the end date three days on, so the SAC must store EndDate as today plus
				// three.
				session.Run("type EndDateBlock " + Day(3));
				session.Run("check WorkdayBlock on");
				session.Run("check TraumaBlock on");
				session.Run("tap TypeBlock");
				session.Run("press Continuazione");
				session.Run("tap IncentivesBlock");
				screen = session.Run("press Terapia salvavita");
				Assert.Contains("[IncentivesBlock] LinearDetailBlock \"Agevolazioni | Terapia salvavita", screen);

				// "No" sends nothing.
				var before = TestApp.Sac.Received(Esposito).Count;
				Assert.Contains("\"Inviare il certificato?\"", session.Run("menu action_send"));
				screen = session.Run("press No");
				Assert.Contains("[CertificateActivity]", screen);
				Assert.Equal(before, TestApp.Sac.Received(Esposito).Count);

				// A host setting that can't be reached stops the send.
				ApplicationController.Current.Settings.Set(Constants.Settings.HostName, "nohost.invalid");
				session.Run("menu action_send");
				screen = session.Run("press Si");
				Assert.Contains("\"Non è possibile inviare il certificato a causa dell'assenza di connettività. Riprovare più tardi.\"", screen);
				Assert.Equal(before, TestApp.Sac.Received(Esposito).Count);
				session.Run("press OK");
				ApplicationController.Current.Settings.Set(Constants.Settings.HostName, "localhost");

				session.Run("menu action_send");
				screen = session.Run("press Si");
				Assert.Contains("[SendMEFActivity]", screen);
				// Single also proves that exactly one certificate with this protocol number
				// reached the SAC.
				var sent = TestApp.Sac.Received(Esposito).Single(c => c.Id == Protocol(screen));
				Assert.Equal(DateTime.Today, sent.ReleaseDate);
				Assert.Equal(DateTime.Today, sent.StartDate);
				Assert.Equal(DateTime.Today.AddDays(3), sent.EndDate);
				// Continuazione is sent as C and Terapia salvavita as T. The two checked blocks
				// arrive as the text "true".
				Assert.Equal("C", sent.Type);
				Assert.Equal("Influenza stagionale & febbre <38>", sent.Diagnosis);
				Assert.Equal("true", sent.Worked);
				Assert.Equal("true", sent.Trauma);
				Assert.Equal("T", sent.Facilitation);
			}
		}

		[Fact]
		public void SentScreen_ShowsTheProtocol_AndHandsItOnByMailAndSms()
		{
			string screen;
			using (var session = OpenSentList("Rossi Mario", out screen))
			{
				session.Run("menu SicknessNoteSentMenuNew");
				// The synced patient has no residence, so it is set here before the send, which
				// would otherwise be refused as the first test shows.
				SetResidence(session);
				session.Run("type DiagnosisEditView Lombalgia");
				session.Run("menu action_send");
				screen = session.Run("press Si");

				var protocol = Protocol(screen);
				Assert.Contains("[sendMEFProtocolLabel] TextView \"Numero di protocollo: " + protocol + "\"", screen);
				Assert.Contains(TestApp.Sac.Received(Rossi), c => c.Id == protocol);

				// The patient list carries no mail or phone: the patient is given them here.
				var patient = ((SendMEFActivity)AndroidHost.TopActivity).ViewModel.Patient;
				patient.Email = "mario.rossi@example.it";
				patient.MobilePhone = "333/123 45-67";
				screen = session.Run("tap sendMEFButton");
				Assert.Contains("handed on: android.intent.action.SEND type=message/rfc822 android.intent.extra.EMAIL=mario.rossi@example.it android.intent.extra.SUBJECT=Certificato del " + Day(0), screen);
				Assert.Contains("android.intent.extra.TEXT=Il numero di protocollo del certificato è " + protocol, screen);
				screen = session.Run("tap sendSmsButton");
				// The phone number is cut down to its digits in the smsto address: 333/123 45-67
				// becomes 3331234567.
				Assert.Contains("handed on: android.intent.action.SENDTO smsto:3331234567 sms_body=Il numero di protocollo del certificato è " + protocol, screen);
			}
		}

		[Fact]
		public void SentList_ListsFromTheSac_RefreshesSelectsAndCancels_AndShowsARefusal()
		{
			string screen;
			using (var session = TestApp.StartAtPatients(out screen))
			{
				// Both certificates are sent before the list opens, so they can only reach it
				// through the SAC's search answer.
				var first = Send(Marino);
				var second = Send(Marino);
				TestApp.OpenPatient(session, screen, "Marino Chiara");
				session.Run("tap DisplaySicknessNotesButton");
				// Waits for the later of the two protocols, because the list loads off the main
				// looper.
				screen = Until(session, "con protocollo " + second);
				// The closing quote makes the protocol match whole, so a number that is a prefix
				// of another is not taken for it.
				Assert.Contains("con protocollo " + first + "\"", screen);
				Assert.Contains("con protocollo " + second + "\"", screen);
				Assert.Contains("\"dal " + Day(0) + " al " + Day(2) + " (Inizio)\"", screen);

				// The list is kept until it is refreshed.
				var third = Send(Marino);
				// The third certificate was sent after the list loaded, so it stays absent until
				// Refresh asks the SAC again.
				Assert.DoesNotContain(third, session.Run(""));
				session.Run("menu SicknessNoteSentMenuRefresh");
				screen = Until(session, "con protocollo " + third);
				Assert.Contains("con protocollo " + third + "\"", screen);

				// The row index is found from the row's text in the dump, so the test assumes no
				// order of rows.
				var row = TestApp.Row(screen, "sickNotesSentListView", "\"[^\"]* con protocollo " + first);
				screen = session.Run("item sickNotesSentListView " + row);
				// A tap on a row that is not cancelled selects it and opens the action mode
				// holding the cancel item.
				Assert.Contains("action mode: [SicknessNoteSentMenu_Annulla]", screen);
				Assert.Equal(first, SentList().SelectedSicknessNote.ProtocolId);

				Assert.Contains("\"Vuoi procedere con l'annullamento del certificato selezionato?\"", session.Run("menu SicknessNoteSentMenu_Annulla"));
				session.Run("press no, non annullare");
				Assert.Null(TestApp.Sac.Received(Marino).Single(c => c.Id == first).CancelId);

				session.Run("menu SicknessNoteSentMenu_Annulla");
				session.Run("press si, annulla");
				screen = Until(session, "ANNULLATO");
				Assert.NotNull(TestApp.Sac.Received(Marino).Single(c => c.Id == first).CancelId);
				// The dump writes the row's line break as a backslash and n, so the cancelled row
				// reads as its protocol line followed by ANNULLATO. The action mode has also
				// closed.
				Assert.Contains("con protocollo " + first + "\\nANNULLATO\"", screen);
				Assert.DoesNotContain("action mode:", screen);

				// A cancelled certificate can't be selected again.
				row = TestApp.Row(screen, "sickNotesSentListView", "\"[^\"]* con protocollo " + first);
				session.Run("item sickNotesSentListView " + row);
				// The tap leaves nothing selected, because a cancelled note is refused as a
				// selection.
				Assert.Null((object)SentList().SelectedSicknessNote);

				// Cancelled elsewhere meanwhile: the SAC's refusal is shown.
				TestApp.Cancel(new SogeiClient(), TestApp.Worker(Marino), second);
				row = TestApp.Row(screen, "sickNotesSentListView", "\"[^\"]* con protocollo " + second);
				session.Run("item sickNotesSentListView " + row);
				session.Run("menu SicknessNoteSentMenu_Annulla");
				session.Run("press si, annulla");
				screen = Until(session, "dialog: \"Certificati\"");
				Assert.Contains("dialog: \"Certificati\" \"Il certificato " + second + " è già stato annullato\"", screen);
			}
		}

		static CertificateViewModel Filled()
		{
			// A model that passes Validate. Each theory case then clears fields from it.
			return new CertificateViewModel
			{
				DiagnosisNote = "Lombalgia",
				Patient = new Patient { TaxCode = Esposito, Name = "Giuseppe", Surname = "Esposito", ResidenceAddress = "Via Casilina 310", ResidenceCity = "Roma" }
			};
		}

		/// <summary>
		/// Each case names the fields to clear, separated by spaces. When both Name and
		/// ResidenceCity are empty the message is the city one, which shows that the last missing
		/// patient field checked is the one reported.
		/// </summary>
		[Theory]
		[InlineData("DiagnosisNote", "Inserire la diagnosi")]
		[InlineData("Patient", "Nessun paziente selezionato. Impossibile inviare il certificato.")]
		[InlineData("TaxCode", "E' necessario impostare il codice fiscale del paziente")]
		[InlineData("Name", "E' necessario impostare il nome del paziente")]
		[InlineData("Surname", "E' necessario impostare il cognome del paziente")]
		[InlineData("ResidenceAddress", "E' necessario impostare l'indirizzo di residenza del paziente")]
		[InlineData("ResidenceCity", "E' necessario impostare la città di residenza del paziente")]
		[InlineData("Name ResidenceCity", "E' necessario impostare la città di residenza del paziente")]
		public void Validate_RefusesWhatIsMissing_TheLastMissingPatientFieldNamed_AndSilentRefusesNothing(string missing, string message)
		{
			var model = Filled();
			// Proves the filled model passes, so the exception below comes only from the cleared
			// fields.
			model.Validate();

			foreach (var field in missing.Split(' '))
			{
				if (field == "DiagnosisNote")
					model.DiagnosisNote = "";
				else if (field == "Patient")
					model.Patient = null;
				else
					typeof(Patient).GetProperty(field).SetValue(model.Patient, null);
			}

			Assert.Equal(message, Assert.Throws<Exception>(() => model.Validate()).Message);
			// The same invalid model raises nothing when validated silently.
			model.Validate(silent: true);
		}

		static SicknessNoteItemViewData Note(string protocolId, bool cancelled = false)
		{
			return new SicknessNoteItemViewData { ProtocolId = protocolId, Annullato = cancelled };
		}

		[Fact]
		public void SentList_NeverSelectsACancelledNote_ViewModeClearsTheSelection_AndEachViewKeepsItsSelectionAndMode()
		{
			var model = new SicknessNoteSentViewModel { CurrentView = SicknessNoteSentViewModel.SentViewType.FromMEF };
			// EnableModify is null before any list is set, false while every note is cancelled,
			// and true once an open note is in the list.
			Assert.Null(model.EnableModify);
			var open = Note("1");
			var cancelled = Note("2", cancelled: true);
			model.SicknessNotes = new ObservableCollection<SicknessNoteItemViewData> { cancelled };
			Assert.False(model.EnableModify);
			model.SicknessNotes = new ObservableCollection<SicknessNoteItemViewData> { open, cancelled };
			Assert.True(model.EnableModify);

			// As a tap on a row does: select, then Edit mode.
			model.SelectedSicknessNote = open;
			model.ViewMode = SicknessNoteSentViewModel.SentViewMode.Edit;
			// Selecting a cancelled note is ignored, and the open note stays selected.
			model.SelectedSicknessNote = cancelled;
			Assert.Same(open, model.SelectedSicknessNote);
			Assert.True(model.EnableCancel);
			Assert.True(model.EnableReply);
			// In Edit mode cancel and reply follow the selection.
			model.SelectedSicknessNote = null;
			Assert.False(model.EnableCancel);
			model.SelectedSicknessNote = open;
			Assert.True(model.EnableCancel);

			// Changing view clears the selection and goes back to View mode. Returning to FromMEF
			// restores the selection and the Edit mode that view had kept.
			model.CurrentView = SicknessNoteSentViewModel.SentViewType.FromDevice;
			Assert.Null((object)model.SelectedSicknessNote);
			Assert.Equal(SicknessNoteSentViewModel.SentViewMode.View, model.ViewMode);
			model.CurrentView = SicknessNoteSentViewModel.SentViewType.FromMEF;
			Assert.Same(open, model.SelectedSicknessNote);
			Assert.Equal(SicknessNoteSentViewModel.SentViewMode.Edit, model.ViewMode);

			// Back in View mode nothing stays selected.
			model.ViewMode = SicknessNoteSentViewModel.SentViewMode.View;
			Assert.Null((object)model.SelectedSicknessNote);
			Assert.False(model.EnableCancel);
		}

		[Fact]
		public void SentList_AListLoadedForOneView_IsKeptForIt_WhenTheViewChangesMeanwhile()
		{
			string screen;
			using (TestApp.Start(out screen))
			{
				var model = new SicknessNoteSentViewModel { Patient = TestApp.Worker(Marino) };
				// Both calls run in one main-looper call, so the view changes before the load
				// started for the initial view can finish. The assertions below treat that initial
				// view as the device view.
				AndroidHost.MainLooper.Send(() => {
					model.LoadAsync();
					model.CurrentView = SicknessNoteSentViewModel.SentViewType.FromMEF;
				});
				// Polls at most 100 times at 50 ms, about five seconds. A null IsLoading keeps the
				// loop waiting just as true does.
				for (var i = 0; i < 100 && model.IsLoading != false; i++)
					System.Threading.Thread.Sleep(50);

				AndroidHost.MainLooper.Send(() => {
					// The device's list is not shown in the MEF view, but kept for the device view.
					Assert.Null(model.SicknessNotes);
					model.CurrentView = SicknessNoteSentViewModel.SentViewType.FromDevice;
					model.LoadAsync();
					// SicknessNotes is filled before LoadAsync returns, from the list kept for the
					// device view.
					Assert.NotNull(model.SicknessNotes);
				});
			}
		}

		[Fact]
		public void MarkAsCancelled_MarksTheStoredNote_KeepsItsCancellationWhenNoneIsGiven_AndIgnoresAnUnknownOne()
		{
			string screen;
			using (TestApp.Start(out screen))
			{
				var manager = new SicknessNoteManager();
				manager.Save(new SicknessNoteMEF { ProtocolId = "100", TaxCode = Marino });
				manager.Save(new SicknessNoteMEF { ProtocolId = "101", TaxCode = Marino });
				// A fixed receipt time, so DeleteDate can be compared exactly.
				var received = new DateTime(2026, 12, 1, 10, 30, 0);

				manager.MarkAsCancelled("100", "900", received);
				// No cancellation id or date is given, and the note keeps 900 and the time from
				// the first call.
				manager.MarkAsCancelled("100");
				// An unknown protocol is neither stored nor thrown on, and 999 still reads back as
				// null.
				manager.MarkAsCancelled("999");

				var note = manager.ReadByProtocolId("100");
				Assert.True(note.Deleted);
				Assert.Equal("900", note.DeleteId);
				Assert.Equal(received, note.DeleteDate);
				// Only the note named in the call is marked.
				Assert.False(manager.ReadByProtocolId("101").Deleted);
				Assert.Null(manager.ReadByProtocolId("999"));
			}
		}

		[Theory]
		[InlineData("Inizio", null, "I", null)]
		[InlineData("Continuazione", "Terapia salvavita", "C", "T")]
		[InlineData("Ricaduta", "Causa di servizio", "R", "C")]
		[InlineData("inizio", "Invalidità riconosciuta", "", "I")]
		[InlineData("Inizio", "Nessuna", "I", null)]
		public void SendSicknessNote_MapsTheTypeAndTheFacilitationToTheSacCodes(string typeNote, string incentives, string type, string facilitation)
		{
			string screen;
			using (TestApp.Start(out screen, activated: true))
			{
				var id = Send(Marino, typeNote, incentives);

				var sent = TestApp.Sac.Received(Marino).Single(c => c.Id == id);
				Assert.Equal(type, sent.Type);
				Assert.Equal(facilitation, sent.Facilitation);
			}
		}
	}
}
