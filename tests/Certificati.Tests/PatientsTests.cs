/*
 * Covers the patient screens and the PatientManager rules beneath them: the unlock screen and its
 * five tries, the list filled by the first sync and its refreshes, the detail and its actions, and
 * the edit that stores overrides. It also checks how Read and GetPatientExemptions merge the
 * stored rows with overrides and base data. The screen tests start at the patients list, whose
 * first open has already synced six patients, and several then restart in the same files folder to
 * see what is kept. The other tests save Patient, override and exemption rows directly through DAL
 * and check what the manager reads back.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using cyriLia.Certificati;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Droid;
using cyriLia.Certificati.Droid.Activities;
using cyriLia.Certificati.Shared;
using Xunit;
using static Certificati.Tests.TestApp;

namespace Certificati.Tests
{
	/// <summary>
	/// The access code unlock, the patients synced from the SAC stand-in, the patient detail and
	/// the patient edit, driven through the screens as on the device, and the rules they rest on.
	/// </summary>
	public class PatientsTests
	{
		/// <summary>
		/// Tax codes of two synced patients, used as keys for DAL reads and overrides.
		/// </summary>
		const string Rossi = "RSSMRA70A01H501S";
		const string Romano = "RMNFNC78H09H501U";

		/// <summary>
		/// The list rows as the dump prints them: surname first, birth date as dd/MM/yyyy, in
		/// surname order. Rows(screen) is compared against this.
		/// </summary>
		static readonly string[] SyncedRows =
		{
			"\"Bianchi Laura\" | \"01/08/1985\"", "\"Esposito Giuseppe\" | \"15/03/1962\"", "\"Ferrari Giulia\" | \"23/11/1990\"",
			"\"Marino Chiara\" | \"07/02/1995\"", "\"Romano Francesco\" | \"09/06/1978\"", "\"Rossi Mario\" | \"01/01/1970\"",
		};

		[Fact]
		public void Unlock_WrongCodeShowsTheRetriesLeft_TheRightOneUncoversTheList()
		{
			string screen;
			// The first session sets up the activation, the access code and the synced list; the
			// restart then opens on the unlock screen.
			using (StartAtPatients(out screen)) { }
			using (var session = TestApp.Restart(out screen))
			{
				Assert.StartsWith("-- Codice di Accesso [AccessCodeActivity]", screen);

				// An empty code is not a try.
				Assert.Contains("\"Inserire un codice valido\"", Run(session, "tap UnlockButton"));
				// One wrong code leaves four tries, so five in all.
				screen = Run(session, "press OK", "type AccessCodeUnlockText 654321", "tap UnlockButton");
				Assert.Contains("dialog: \"Certificati\" \"Codice non valido. Hai altri 4 tentativi disponibili. Riprova.\"", screen);
				// After OK the field shows only its title, so the wrong code was cleared.
				Assert.Contains("[AccessCodeUnlockText] TitleValueBlock \"Codice di accesso\"\n", Run(session, "press OK").Replace("\r", ""));

				// 123456 is accepted here, so it is the code stored by the set-up session.
				screen = Run(session, "type AccessCodeUnlockText 123456", "tap UnlockButton");
				Assert.StartsWith("-- Pazienti [PatientsActivity]", screen);
				Assert.Equal(SyncedRows, Rows(screen));
				// The unlock screen is removed rather than left under the list.
				Assert.Equal(new[] { "PatientsActivity" }, AndroidHost.Stack.Select(a => a.GetType().Name));
			}
		}

		[Fact]
		public void Unlock_AfterFiveWrongCodes_LandsOnWelcome_WhereInitClearsTheActivationAndTheData()
		{
			string screen;
			using (StartAtPatients(out screen)) { }
			using (var session = TestApp.Restart(out screen))
			{
				// Three wrong codes, each dialog closed with OK.
				for (var i = 1; i <= 3; i++)
					Run(session, "type AccessCodeUnlockText 00000" + i, "tap UnlockButton", "press OK");
				// The fourth wrong code warns that one try is left, and the account is still
				// present.
				screen = Run(session, "type AccessCodeUnlockText 000004", "tap UnlockButton");
				Assert.Contains("\"Codice non valido. Hai ancora un tentativo disponibile. Riprova.\"", screen);
				Assert.NotNull(MefAccount);

				// The fifth wrong code ends the tries; after OK, welcome's Init has removed the
				// account, the patients and the access code.
				screen = Run(session, "press OK", "type AccessCodeUnlockText 000005", "tap UnlockButton");
				Assert.Contains("\"Codice non valido. Sarà ora necessario effettuare una nuova attivazione per continuare ad utilizzare l'app.\"", screen);
				screen = Run(session, "press OK");
				Assert.StartsWith("-- Certificati [WelcomeActivity]", screen);

				Assert.Null(MefAccount);
				Assert.False(new PatientManager().AnyPatient());
				Assert.False(ApplicationController.Current.GetService<ISecurityService>().HasAccessCode());
			}
		}

		[Fact]
		public void Unlock_IsAskedOnReturnAfterMoreThan30SecondsAway_NotAfterAShortAbsence()
		{
			string screen;
			using (var session = StartAtPatients(out screen))
			{
				// Covered by a see-through screen: paused and resumed, never stopped.
				AndroidHost.MainLooper.Send(() => {
					// Pausing and resuming directly, with no stop in between, must not bring up
					// the unlock screen.
					cyriLiaApplication.workflow.OnActivityPaused(AndroidHost.TopActivity);
					cyriLiaApplication.workflow.OnActivityResumed(AndroidHost.TopActivity);
				});
				// One second away is short enough to come back straight to the list.
				Assert.StartsWith("-- Pazienti [PatientsActivity]", Run(session, "home", "wait 1", "resume"));

				// Thirty-one seconds is over the 30-second limit, so the unlock screen is shown.
				screen = Run(session, "home", "wait 31", "resume");
				Assert.StartsWith("-- Codice di Accesso [AccessCodeActivity]", screen);
				Assert.StartsWith("-- Pazienti [PatientsActivity]", Run(session, "type AccessCodeUnlockText 123456", "tap UnlockButton"));
			}
		}

		[Fact]
		public void Patients_FirstOpenSyncsFromTheSac_GroupedBySurnameInitial_AndTheSearchFilters()
		{
			string screen;
			using (var session = StartAtPatients(out screen))
			{
				// Sorted by surname, birth dates decoded from the tax code, exemptions stored.
				Assert.Equal(SyncedRows, Rows(screen));
				var list = (PatientsActivity)AndroidHost.TopActivity;
				// Romano and Rossi share R, so six patients give five group keys.
				Assert.Equal(new[] { "B", "E", "F", "M", "R" }, list.ViewModel.GroupedPatients.Select(g => g.Key).ToArray());
				// Only two of the synced patients have exemptions, each keyed as tax code, colon,
				// code.
				Assert.Equal(new[] { "RMNFNC78H09H501U:E03", "SPSGPP62C15F839R:E02" },
					ConnectionProvider.Get(Databases.AppData).Table<PatientExemption>().ToList().Select(e => e.Id).OrderBy(id => id).ToArray());
				// The sync date is stored in the format the app reads its dates with.
				DateTime.ParseExact(ConnectionProvider.Get(Databases.AppData).Find<GlobalSettings>(gs => gs.Key == "LastSyncDate").Value,
					Constants.DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);

				// Surname or name, any case, nearest match first.
				Assert.Equal(new[] { "\"Marino Chiara\" | \"07/02/1995\"", "\"Ferrari Giulia\" | \"23/11/1990\"", "\"Rossi Mario\" | \"01/01/1970\"" },
					Rows(Run(session, "type searchView AR")));
				Assert.Equal(new[] { "\"Bianchi Laura\" | \"01/08/1985\"" }, Rows(Run(session, "type searchView laura")));
				// Emptying the search brings back all six rows.
				Assert.Equal(SyncedRows, Rows(Run(session, "type searchView ")));
			}
		}

		[Fact]
		public void Patients_RefreshAndPullResync_DroppingWhomTheSacNoLongerLists_AndASacFailureKeepsTheList()
		{
			string screen;
			using (var session = StartAtPatients(out screen))
			{
				// A patient the SAC no longer lists goes, a missing one comes back, local overrides stay.
				DAL<Patient>.Save(new Patient { Id = "VRDLGU80A01H501X", TaxCode = "VRDLGU80A01H501X", Name = "Luigi", Surname = "Verdi", Timestamp = "old" });
				DAL<Patient>.Delete(Rossi);
				DAL<PatientCustomNameData>.Save(new PatientCustomNameData { Id = Romano, Name = "Franco" });
				// The refresh finishes later, so the test waits for the overridden name before
				// reading the rows.
				screen = WaitFor(session, Run(session, "menu mnrefresh"), "Romano Franco");
				// The extra patient is gone, the deleted one is back, and the override is applied.
				Assert.Equal(SyncedRows.Select(r => r.Replace("Romano Francesco", "Romano Franco")), Rows(screen));

				DAL<Patient>.Delete(Rossi);
				DAL<PatientCustomNameData>.Save(new PatientCustomNameData { Id = "BNCLRA85M41F205C", Name = "Lauretta" });
				// Pulling to refresh runs the same sync.
				screen = WaitFor(session, Run(session, "pull pull_to_refresh"), "Bianchi Lauretta");
				Assert.Equal(6, Rows(screen).Length);
				Assert.Contains("\"Rossi Mario\"", screen);
				// Nothing follows the layout's name, so the refresh indicator has stopped.
				Assert.Contains("[pull_to_refresh] SwipeRefreshLayout\n", screen.Replace("\r", ""));

				// Port 1 on the loopback address refuses the connection, so the sync fails.
				ApplicationController.Current.Settings.Set(Constants.Settings.SacAddress, "http://127.0.0.1:1/");
				screen = WaitFor(session, Run(session, "menu mnrefresh"), "dialog:");
				Assert.Contains("dialog: \"Certificati\" \"Si è verificato un problema durante il caricamento della lista pazienti. Riprovare più tardi.\"", screen);
				// The failed sync leaves the six rows both on screen and in the table.
				Assert.Equal(6, Rows(screen).Length);
				Assert.Equal(6, PatientDAL.Count());
			}
		}

		[Fact]
		public void PatientDetail_ShowsTheDataAndExemptions_HandsOnMapCallAndMail_AndOpensTheSentList()
		{
			string screen;
			using (var session = StartAtPatients(out screen))
			{
				// The SAC gives names only; the rest is what the app has stored for the patient.
				var romano = DAL<Patient>.Read(Romano);
				// Contact details are written straight into the stored row, because the sync
				// supplies only names.
				romano.ResidenceAddress = "Via Nomentana 222";
				romano.ResidenceCity = "Roma";
				romano.HomePhone = "06 7045-1234";
				romano.MobilePhone = "338/1122334";
				romano.Email = "f.romano@example.it";
				DAL<Patient>.Save(romano);

				screen = OpenPatient(session, screen, "Romano Francesco").Replace("\r", "");
				Assert.StartsWith("-- Paziente [PatientDetailActivity]", screen);
				Assert.Contains("[tvName] TextView \"Romano Francesco\"", screen);
				Assert.Contains("[tvCF] TextView \"RMNFNC78H09H501U\"", screen);
				Assert.Contains("[tvDateOfBirth] TextView \"nato il 09/06/1978\"", screen);
				// The male icon follows the Gender decoded from the tax code.
				Assert.Contains("[ivPatient] ImageView @drawable/patientmale", screen);
				// CAP and province come from base.db for the stored city.
				Assert.Contains("[tvAddress] TextView \"Via Nomentana 222, Roma, 00100, RM\"", screen);
				// Spaces, dashes and slashes are removed from the phone numbers, and each number
				// gets its type label.
				Assert.Contains("[phoneType] TextView \"Casa\"\n[PhoneLabel] TextView \"0670451234\"\n[phoneType] TextView \"Cellulare\"\n[PhoneLabel] TextView \"3381122334\"\n", screen);
				// The exemption row shows the description, then the code.
				Assert.Contains("[Root3:0] \"Titolari di assegno (ex pensione) sociale e loro familiari a carico\" | \"E03\"", screen);
				Assert.Contains("[EmailLabel] TextView \"f.romano@example.it\"", screen);

				// The map and the call each ask first; the map query is the shown address,
				// percent-encoded.
				Assert.Contains("dialog: \"Azione\" \"Aprire la mappa?\"", Run(session, "tap tvAddress"));
				Assert.Contains("handed on: android.intent.action.VIEW geo:0,0?q=Via%20Nomentana%20222%2C%20Roma%2C%2000100%2C%20RM", Run(session, "press Si"));
				Assert.Contains("dialog: \"Azione\" \"Avviare la chiamata?\"", Run(session, "tap phoneType"));
				Assert.Contains("handed on: android.intent.action.DIAL tel:0670451234", Run(session, "press Si"));
				// Email is handed on without a dialog.
				Assert.Contains("handed on: android.intent.action.SEND type=message/rfc822 android.intent.extra.EMAIL=f.romano@example.it", Run(session, "tap EmailLabel"));

				Assert.StartsWith("-- Certificati [SicknessNoteSentTabActivity]", Run(session, "tap DisplaySicknessNotesButton"));
				// Back on the detail the rows are shown once, not added again.
				screen = Run(session, "back");
				Assert.StartsWith("-- Paziente [PatientDetailActivity]", screen);
				// Two phone rows and one exemption row, the same as before the sent list opened.
				Assert.Equal(2, Regex.Matches(screen, @"\[phoneType\]").Count);
				Assert.Single(Regex.Matches(screen, @"\[Root3:\d+\]"));

				// A patient with nothing stored shows no address, phone or email block.
				screen = OpenPatient(session, Run(session, "back"), "Bianchi Laura");
				// The female icon follows the Gender decoded from the tax code.
				Assert.Contains("[ivPatient] ImageView @drawable/patientfemale", screen);
				Assert.DoesNotContain("[tvAddress]", screen);
				Assert.DoesNotContain("[PhoneLabel]", screen);
				Assert.DoesNotContain("[Root3", screen);
				Assert.DoesNotContain("[EmailLabel]", screen);
			}
		}

		[Fact]
		public void EditPatient_FromTheWorkerDataBlock_SearchesTheCity_AndSavesOverridesTheListAndDetailShow()
		{
			string screen;
			using (var session = StartAtPatients(out screen))
			{
				OpenPatient(session, screen, "Rossi Mario");
				// A new certificate from the sent list is opened, and its worker data block leads
				// to the edit screen.
				Run(session, "tap DisplaySicknessNotesButton", "menu SicknessNoteSentMenuNew");
				screen = Run(session, "tap WorkerDataBlock");
				Assert.StartsWith("-- Dati del lavoratore [EditPatientActivity]", screen);
				Assert.Contains("[surnameText] TitleValueBlock \"Cognome | Rossi\"", screen);
				Assert.Contains("[nameText] TitleValueBlock \"Nome | Mario\"", screen);
				Assert.Contains("[taxCodeText] TitleValueBlock \"Codice fiscale | RSSMRA70A01H501S\"", screen);

				// The city search starts at the third letter.
				Run(session, "type nameText Mariano", "type addressText Via Appia Nuova 120", "tap cityText");
				// Two letters give no rows, although SearchCity itself answers "ro", so the
				// three-letter start is kept by the screen.
				Assert.Contains("[citySearchResults] ListView 0 rows", Run(session, "type citySearchView ro"));
				screen = Run(session, "type citySearchView rom");
				Assert.Contains("[citySearchResults:0] \"ROMA\"", screen);
				// Picking a city fills the CAP and province from that city's row.
				screen = Run(session, "item citySearchResults 0");
				Assert.Contains("[cityText] TextView \"ROMA\"", screen);
				Assert.Contains("[postalCodeText] TitleValueBlock \"CAP | 00100\"", screen);
				Assert.Contains("[provinceText] TitleValueBlock \"Provincia | RM\"", screen);

				// Saved, the patient goes back to the certificate.
				screen = Run(session, "menu menu_save");
				Assert.StartsWith("-- Certificato di malattia [CertificateActivity]", screen);
				Assert.Contains("[WorkerDataBlock] LinearDetailBlock \"Dati del lavoratore * | Rossi Mariano", screen);
				// The residence override holds all four typed and picked values.
				var residence = DAL<PatientCustomResidenceData>.Read(Rossi);
				Assert.Equal(new[] { "Via Appia Nuova 120", "ROMA", "00100", "RM" }, new[] { residence.Address, residence.City, residence.PostalCode, residence.Province });
				Assert.Equal("Mariano", DAL<PatientCustomNameData>.Read(Rossi).Name);
				// The name goes to the override table, and the stored Patient row keeps its synced
				// name.
				Assert.Equal("Mario", DAL<Patient>.Read(Rossi).Name);

				// Two backs return to the detail with the new address, and one more back returns
				// to the list with the new name.
				Assert.Contains("[tvAddress] TextView \"Via Appia Nuova 120, ROMA, 00100, RM\"", Run(session, "back", "back"));
				Assert.Contains("\"Rossi Mariano\" | \"01/01/1970\"", Run(session, "back"));
			}

			// Read afresh on the next start.
			using (var session = TestApp.Restart(out screen))
			{
				// Waits until the list shows six rows before checking for the override.
				screen = WaitForRows(session, Run(session, "type AccessCodeUnlockText 123456", "tap UnlockButton"), 6);
				Assert.Contains("\"Rossi Mariano\" | \"01/01/1970\"", screen);
				Assert.Contains("[tvAddress] TextView \"Via Appia Nuova 120, ROMA, 00100, RM\"", OpenPatient(session, screen, "Rossi Mariano"));
			}
		}

		[Fact]
		public void Read_AppliesTheOverrides_AndTakesTheCustomCapOnlyForATownWhoseCapIsShared()
		{
			string screen;
			using (TestApp.Start(out screen))
			{
				// A and B have their full residence stored, C has only a city, and D has nothing
				// stored.
				DAL<Patient>.Save(
					new Patient { Id = "A", TaxCode = "A", Name = "Anna", Surname = "Neri", ResidenceCity = "Roma", ResidencePostalCode = "00100", ResidenceProvince = "RM" },
					new Patient { Id = "B", TaxCode = "B", Name = "Bruno", Surname = "Neri", ResidenceCity = "Zagarolo", ResidencePostalCode = "00039", ResidenceProvince = "RM" },
					new Patient { Id = "C", TaxCode = "C", Name = "Carla", Surname = "Neri", ResidenceCity = "Roma" },
					new Patient { Id = "D", TaxCode = "D", Name = "Dario", Surname = "Neri" });
				// B's override gives an empty City, and B keeps Zagarolo.
				DAL<PatientCustomResidenceData>.Save(
					new PatientCustomResidenceData { Id = "A", PostalCode = "00183", Address = "Via Appia 1" },
					new PatientCustomResidenceData { Id = "B", PostalCode = "00031", City = "" },
					new PatientCustomResidenceData { Id = "D", PostalCode = "40100", Address = "Via Emilia 2", City = "Bologna", Province = "BO" });
				DAL<PatientCustomNameData>.Save(new PatientCustomNameData { Id = "D", Name = " ", Surname = "Bianchi" });
				var manager = new PatientManager();

				// The third digit 1 or 9 marks a shared CAP: a custom one of the same area replaces it.
				var a = manager.Read("A");
				// A's stored 00100 has 1 as its third digit, so the custom 00183 from the same 00
				// area replaces it, and the address is filled in.
				Assert.Equal(new[] { "Via Appia 1", "Roma", "00183", "RM" }, new[] { a.ResidenceAddress, a.ResidenceCity, a.ResidencePostalCode, a.ResidenceProvince });
				var b = manager.Read("B");
				// 00039 has 0 as its third digit, so the custom 00031 is not taken.
				Assert.Equal(new[] { "Zagarolo", "00039" }, new[] { b.ResidenceCity, b.ResidencePostalCode });

				// A city alone gets its CAP and province from base.db, written back.
				var c = manager.Read("C");
				Assert.Equal(new[] { "00100", "RM" }, new[] { c.ResidencePostalCode, c.ResidenceProvince });
				// The CAP found for C is written back to the stored Patient row as well.
				Assert.Equal("00100", DAL<Patient>.Read("C").ResidencePostalCode);

				// No stored residence: the overrides fill it; a blank name override is ignored.
				var d = manager.Read("D");
				Assert.Equal(new[] { "Via Emilia 2", "Bologna", "40100", "BO" }, new[] { d.ResidenceAddress, d.ResidenceCity, d.ResidencePostalCode, d.ResidenceProvince });
				// The blank name override leaves Dario, while the non-blank surname override
				// replaces the stored surname.
				Assert.Equal("Dario Bianchi", d.Name + " " + d.Surname);

				// An unknown Id reads as null.
				Assert.Null(manager.Read("nessuno"));
			}
		}

		[Fact]
		public void UpdateLocalData_ReplacesTheWholeOverride_AndSkipsAPatientWithoutId()
		{
			string screen;
			using (TestApp.Start(out screen))
			{
				var manager = new PatientManager();
				manager.UpdateLocalData(new Patient { Id = "A", Name = "Anna", Surname = "Neri", ResidenceAddress = "Via Appia 1", ResidenceCity = "ROMA", ResidencePostalCode = "00100", ResidenceProvince = "RM" });
				// The second update replaces the whole override, so fields it leaves unset come
				// back null rather than keeping the earlier values.
				manager.UpdateLocalData(new Patient { Id = "A", Name = "Anna", Surname = "Neri", ResidenceCity = "FROSINONE" });
				// An empty Id stores nothing, so only A's name override exists.
				manager.UpdateLocalData(new Patient { Id = "", Name = "Senza" });

				var residence = DAL<PatientCustomResidenceData>.Read("A");
				Assert.Equal(new[] { null, "FROSINONE", null, null }, new[] { residence.Address, residence.City, residence.PostalCode, residence.Province });
				Assert.Single(PatientCustomDataDAL.ReadAllCustomNameData());
			}
		}

		[Fact]
		public void GetPatientExemptions_TakesTheRegionsDescriptionBeforeTheNationalOne_AndStoresIt()
		{
			string screen;
			using (TestApp.Start(out screen))
			{
				// A has three exemptions and B has one, so the lookup for A must leave out B's
				// row.
				DAL<PatientExemption>.Save(
					new PatientExemption { Id = "A:E12", CodiceFiscale = "A", CodiceEsenzione = "E12", CodiceRegione = "030", DescrizioneEsenzione = "" },
					new PatientExemption { Id = "A:007_493", CodiceFiscale = "A", CodiceEsenzione = "007_493", CodiceRegione = "120", DescrizioneEsenzione = "" },
					new PatientExemption { Id = "A:E13", CodiceFiscale = "A", CodiceEsenzione = "E13", CodiceRegione = "120", DescrizioneEsenzione = "" },
					new PatientExemption { Id = "B:E01", CodiceFiscale = "B", CodiceEsenzione = "E01", CodiceRegione = "120", DescrizioneEsenzione = "" });

				var exemptions = new PatientManager().GetPatientExemptions(new Patient { TaxCode = "A" }).ToDictionary(e => e.CodiceEsenzione, e => e.DescrizioneEsenzione);

				Assert.Equal(3, exemptions.Count);
				// E12 belongs to region 030, not Lazio, so it gets the national description.
				Assert.Equal("Disoccupati iscritti agli elenchi anagrafici dei Centri per l'impiego e loro familiari a carico", exemptions["E12"]);
				// 007_493 gets Lazio's own description.
				Assert.Equal("Asma", exemptions["007_493"]);
				// Lombardia's own code has no description in Lazio.
				Assert.Null(exemptions["E13"]);
				// The description found is also saved into the stored exemption row.
				Assert.Equal("Asma", DAL<PatientExemption>.Read("A:007_493").DescrizioneEsenzione);
			}
		}

		[Fact]
		public void Patient_LoadFromXml_RefusesATaxCodeWhoseDateCannotBeDecoded()
		{
			var patient = new Patient();
			// The tax code's date part cannot be decoded, and the loader throws rather than
			// storing a date.
			Assert.Throws<FormatException>(() => patient.LoadFromXml(new XElement("ElencoAssistitiRecord",
				new XElement("codFiscAss", "NREANN80F01H501X"), new XElement("cognome", "Neri"), new XElement("nome", "Anna"))));
		}
	}
}
