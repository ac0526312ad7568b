/*
 * Drives the first-run flows through the screens by sending text commands to a session and reading
 * back a dump of the top activity, its views and any dialog. After each step it checks the
 * settings, the account and the activity stack. Some tests seed local preferences before Start so
 * the app opens past the usage rights; others start already activated or at the patients list.
 * Rules that sit below the screens, such as IsLogged, the root page choice and Init's clearing,
 * are called directly, several of them inside AndroidHost.MainLooper.Send.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using cyriLia.Certificati;
using cyriLia.Certificati.Core;
using Xamarin.Auth;
using Xunit;
using static Certificati.Tests.TestApp;

namespace Certificati.Tests
{
	/// <summary>
	/// First run, usage rights, activation with the region/ASL choice, the access code and the
	/// settings, driven through the screens as on the device.
	/// </summary>
	public class FirstRunTests
	{
		/// <summary>
		/// Reads through the running controller, so it sees what the screens have just saved.
		/// </summary>
		static string Setting(string name)
		{
			return ApplicationController.Current.Settings.Get(name);
		}

		[Fact]
		public void FirstRun_InfoAndSettings_UsageRightsDenyReturnsToWelcome_AcceptGoesOnToAuthorization()
		{
			string screen;
			using (var session = TestApp.Start(out screen))
			{
				Assert.StartsWith("-- Certificati [WelcomeActivity]", screen);

				// The info button opens no screen of its own; it hands a view intent on, and the
				// dump records that.
				screen = session.Run("tap InfoButton");
				Assert.Contains("handed on: android.intent.action.VIEW http://www.certificati-app.example/apps/certificati/", screen);
				Assert.StartsWith("-- Impostazioni [SettingsActivity]", session.Run("menu mnsettings"));
				Assert.StartsWith("-- Certificati [WelcomeActivity]", session.Run("back"));

				screen = session.Run("tap ActivateButton");
				Assert.StartsWith("-- Condizioni d'uso [UsageRightsActivity]", screen);
				Assert.Contains("[UsageRightsContent] TextView \"Condizioni d'uso di Certificati", screen);

				// Denying stores "denied", goes back to welcome and leaves welcome alone on the
				// stack.
				screen = session.Run("tap UsageRightsDenyButton");
				Assert.StartsWith("-- Certificati [WelcomeActivity]", screen);
				Assert.Equal("denied", Setting(Constants.Settings.UsageRights));
				Assert.Equal(new[] { "WelcomeActivity" }, AndroidHost.Stack.Select(a => a.GetType().Name));

				// Denied is asked again; accepting goes on through Welcome's ReturnValue observer.
				Assert.StartsWith("-- Condizioni d'uso [UsageRightsActivity]", session.Run("tap ButtonCompile"));
				// Accepting stores "accepted" and pushes authorization on top of welcome, without
				// replacing it.
				screen = session.Run("tap UsageRightsAcceptButton");
				Assert.StartsWith("-- Certificati [AuthorizationActivity]", screen);
				Assert.Equal("accepted", Setting(Constants.Settings.UsageRights));
				Assert.Equal(new[] { "WelcomeActivity", "AuthorizationActivity" }, AndroidHost.Stack.Select(a => a.GetType().Name));
			}
		}

		[Fact]
		public void Authorization_RegionThenAsl_WrongPasswordIsRefusedBySac_RightOneEndsInTheLicenceCheck()
		{
			// NotLogged "0" and accepted rights make the activation button skip the usage rights
			// screen.
			var preferences = TestApp.LocalPreferences();
			preferences[Constants.Settings.NotLogged] = "0";
			preferences[Constants.Settings.UsageRights] = "accepted";
			string screen;
			using (var session = TestApp.Start(out screen, preferences: preferences))
			{
				// Usage rights already accepted: straight on to the activation.
				Assert.StartsWith("-- Certificati [AuthorizationActivity]", session.Run("tap ActivateButton"));

				// The region list has 20 rows with Lazio at index 6, and picking it lists the same
				// ten ASLs that SearchAslByRegion gives for region 120, with ASL ROMA 1 at index
				// 3.
				screen = session.Run("tap ulssBlock");
				Assert.StartsWith("-- Seleziona la tua regione [RegionSelectorActivity]", screen);
				Assert.Contains("[RegionsListView] ListView 20 rows", screen);
				Assert.Contains("[RegionsListView:6] \"Lazio\"", screen);

				screen = session.Run("item RegionsListView 6");
				Assert.StartsWith("-- Seleziona la tua ASL [AslSelectorActivity]", screen);
				Assert.Contains("[AslListView] ListView 10 rows", screen);
				Assert.Contains("[AslListView:3] \"ASL ROMA 1\"", screen);

				screen = session.Run("item AslListView 3");
				Assert.StartsWith("-- Certificati [AuthorizationActivity]", screen);
				Assert.Contains("[ulssBlock] LinearDetailBlock \"Regione e ASL | ASL ROMA 1 | >\"", screen);

				// The static cache is emptied first, so the null check after the refused login
				// shows that nothing was cached.
				Cache.Patients = null;
				// Run executes the commands in turn and returns the screen after the last one.
				screen = Run(session, "type usernameBlock " + TestApp.User, "type passwordBlock Sbagliata1",
					"type pincodeBlock " + TestApp.Pincode, "type activationBlock ATTIVAZIONE", "tap authorizationCompleteButton");
				Assert.Contains("dialog: \"Certificati\" \"Si è verificato un problema durante la procedura di attivazione (Autenticazione non riuscita.", screen);
				Assert.Null(Cache.Patients);

				session.Run("press OK");
				// The retry changes only the password; the other fields keep what was typed
				// before.
				screen = Run(session, "type passwordBlock " + TestApp.Password, "tap authorizationCompleteButton");
				// The SAC check passed (its patients are kept for the first sync); the licence check
				// cannot be passed here.
				Assert.Equal(6, Cache.Patients.Count());
				// The failure message no longer mentions authentication, so it comes from the
				// licence check that runs after the SAC check.
				Assert.Contains("dialog: \"Certificati\" \"Si è verificato un problema durante la procedura di attivazione (", screen);
				Assert.DoesNotContain("Autenticazione", screen);
				Assert.StartsWith("-- Certificati [AuthorizationActivity]", screen);
				// No account is saved when the licence check fails.
				Assert.Null(MefAccount);

				// The checks run off the main thread: the save returns at once, its message showing.
				session.Run("press OK");
				// Takes the view model of the top activity so that SaveAsync can be called and
				// watched directly.
				var model = ((cyriLia.Certificati.Droid.Activities.AuthorizationActivity)AndroidHost.TopActivity).ViewModel;
				System.Threading.Tasks.Task save = null;
				// Inside the main-looper block the task is still running, while the loading flag
				// and message are already set, which shows the checks left the main thread before
				// SaveAsync returned.
				AndroidHost.MainLooper.Send(() => {
					save = model.SaveAsync();
					Assert.False(save.IsCompleted);
					Assert.True(model.IsLoading);
					Assert.Equal("Verifica credenziali in corso", model.LoadingMessage);
				});
				// Waits up to 30 seconds for the checks to finish, then resets the static cache to
				// how the test found it.
				Assert.True(save.Wait(30000));
				Cache.Patients = null;
			}
		}

		[Fact]
		public void SetAccessCode_ChecksLengthAndConfirmation_StoresAHash_OpensPatients_AndNextStartAsksTheCode()
		{
			string screen;
			using (var session = TestApp.Start(out screen, activated: true))
			{
				// Starting activated opens the set access code screen, because no code has been
				// stored yet.
				Assert.StartsWith("-- Imposta Codice di Accesso [SetAccessCodeActivity]", screen);

				// Five characters fail the length rule; six characters with a differing
				// confirmation then fail the match rule, and no code is stored after either.
				screen = Run(session, "type TitleValueBlock1 abcde", "type TitleValueBlock2 abcde", "tap conferma");
				Assert.Contains("\"Impostare un codice valido di minimo sei caratteri alfanumerici\"", screen);
				screen = Run(session, "press OK", "type TitleValueBlock1 abcdef", "type TitleValueBlock2 abcdeg", "tap conferma");
				Assert.Contains("\"Il codice di accesso e il codice di conferma non corrispondono\"", screen);
				var security = ApplicationController.Current.GetService<ISecurityService>();
				Assert.False(security.HasAccessCode());

				// Only the confirmation is retyped; the first field still holds abcdef.
				screen = Run(session, "press OK", "type TitleValueBlock2 abcdef", "tap conferma");
				Assert.StartsWith("-- Pazienti [PatientsActivity]", screen);
				// The code validates, but the stored value differs from the typed text, so a
				// derived value is kept rather than the code itself.
				Assert.True(security.IsAccessCodeValid("abcdef"));
				Assert.NotEqual("abcdef", security.GetAccessCode());
			}

			// Next start, in the same files folder: the patients, under the unlock screen, whose
			// back closes the app rather than uncovering them.
			using (var session = TestApp.Restart(out screen))
			{
				Assert.StartsWith("-- Codice di Accesso [AccessCodeActivity]", screen);
				// The unlock screen is pushed over the patients list, and back empties the stack.
				Assert.Equal(new[] { "PatientsActivity", "AccessCodeActivity" }, AndroidHost.Stack.Select(a => a.GetType().Name));
				Assert.StartsWith("-- (no activity", session.Run("back"));
			}
		}

		[Fact]
		public void Settings_CredentialsSaved_DeviceInfo_ResetAndLogoutAskFirst()
		{
			string screen;
			using (var session = StartAtPatients(out screen))
			{
				screen = session.Run("menu mnsettings");
				Assert.StartsWith("-- Impostazioni [SettingsActivity]", screen);
				// The username field is filled from the saved account.
				Assert.Contains("[settingsUsernameText] EditText \"" + TestApp.User + "\"", screen);

				screen = session.Run("tap InfoButton");
				foreach (var line in new[] { "Versione: ", "Archivio: ", "Dispositivo: ", "Id: " })
					Assert.Contains(line, screen);

				// A new password, confirmed with menuNext, goes into the account's properties and
				// returns to patients, and the account still counts as logged.
				screen = Run(session, "press OK", "type settingsPasswordText Nuova123", "menu menuNext");
				Assert.StartsWith("-- Pazienti [PatientsActivity]", screen);
				Assert.Equal("Nuova123", MefAccount.Properties["Password"]);
				Assert.True(MefAccount.IsLogged());

				// Reset: "No" leaves the flag unsaved, "Yes" empties the archive and goes back.
				screen = Run(session, "menu mnsettings", "check SettingsDatabaseAzzeraToggle on", "menu menuNext");
				Assert.Contains("dialog: \"\" \"Questa impostazione cancellerà i dati dell'app dal dispositivo. Continuare?\"", screen);
				// Answering No keeps the settings screen open, with the dialog closed.
				screen = session.Run("press No, non cancellare i dati");
				Assert.StartsWith("-- Impostazioni [SettingsActivity]", screen);
				Assert.DoesNotContain("dialog:", screen);
				// Answering Yes empties the list, sets the DeleteDB flag back to "0" and keeps the
				// account.
				screen = Run(session, "menu menuNext", "press Si, cancella i dati");
				Assert.StartsWith("-- Pazienti [PatientsActivity]", screen);
				Assert.Contains("[patientsListView] ListView 0 rows", screen);
				Assert.Equal("0", Setting(Constants.Settings.DeleteDB));
				Assert.NotNull(MefAccount);

				// Logout: "No" keeps the account, "Yes" removes it and goes to Welcome.
				screen = Run(session, "menu mnsettings", "check SettingsAccountEsciToggle on", "menu menuNext", "press No, non cancellare i dati");
				Assert.StartsWith("-- Impostazioni [SettingsActivity]", screen);
				Assert.Equal("0", Setting(Constants.Settings.NotLogged));
				// Answering Yes to logout removes the account and the access code, clears the
				// usage rights and returns to welcome.
				screen = Run(session, "menu menuNext", "press Si, cancella i dati");
				Assert.StartsWith("-- Certificati [WelcomeActivity]", screen);
				Assert.Null(MefAccount);
				Assert.False(ApplicationController.Current.GetService<ISecurityService>().HasAccessCode());
				Assert.Equal("", Setting(Constants.Settings.UsageRights));
			}
		}

		[Fact]
		public void Authorization_EachMissingValueShowsItsOwnMessage_InOrder()
		{
			var preferences = TestApp.LocalPreferences();
			preferences[Constants.Settings.NotLogged] = "0";
			preferences[Constants.Settings.UsageRights] = "accepted";
			string screen;
			using (var session = TestApp.Start(out screen, preferences: preferences))
			{
				session.Run("tap ActivateButton");
				// Each entry pairs a command with the message expected when it is done. The first
				// command is empty, so the tap happens with nothing typed. Each step fills one
				// more field, so each tap reports the next missing value, which shows the checks
				// run in this order and stop at the first one that fails.
				var steps = new[]
				{
					new[] { "", "Inserire una username valida" },
					new[] { "type usernameBlock " + TestApp.User, "Inserire una password valida" },
					new[] { "type passwordBlock " + TestApp.Password, "Inserire un pincode valido" },
					new[] { "type pincodeBlock " + TestApp.Pincode, "Inserire un codice di attivazione valido" },
					new[] { "type activationBlock ATTIVAZIONE", "Selezionare la ASL di appartenenza" },
				};
				foreach (var step in steps)
				{
					screen = Run(session, step[0], "tap authorizationCompleteButton");
					Assert.Contains("dialog: \"Certificati\" \"" + step[1] + "\"", screen);
					session.Run("press OK");
				}
			}
		}

		[Fact]
		public void Settings_EachEmptyCredentialShowsItsOwnMessage_AndNothingIsSaved()
		{
			string screen;
			using (var session = StartAtPatients(out screen))
			{
				session.Run("menu mnsettings");
				// Each entry pairs a field with the value to restore and the message expected when
				// the field is empty.
				var fields = new[]
				{
					new[] { "settingsUsernameText", TestApp.User, "Inserire una username valida" },
					new[] { "settingsPasswordText", TestApp.Password, "Inserire una password valida" },
					new[] { "settingsPincodeText", TestApp.Pincode, "Inserire un pincode valido" },
				};
				foreach (var field in fields)
				{
					// Typing with no text empties the field before confirming.
					screen = Run(session, "type " + field[0], "menu menuNext");
					Assert.Contains("dialog: \"Certificati\" \"" + field[2] + "\"", screen);
					// The value is restored before the next field, so only one field is empty at a
					// time.
					Run(session, "press OK", "type " + field[0] + " " + field[1]);
				}
				// The password is unchanged, so none of the refused confirmations saved anything.
				Assert.Equal(TestApp.Password, MefAccount.Properties["Password"]);
			}
		}

		[Theory]
		[InlineData(null)]
		[InlineData("Username")]
		[InlineData("Password")]
		[InlineData("Pincode")]
		[InlineData("ActivationCode")]
		public void IsLogged_NeedsTheCredentialsAndTheActivationCode(string missing)
		{
			var properties = new Dictionary<string, string>
			{
				{ "Username", TestApp.User }, { "Password", TestApp.Password }, { "Pincode", TestApp.Pincode }, { "ActivationCode", "ATTIVAZIONE" },
			};
			// Blanking a single property must be enough to make IsLogged false.
			if (missing != null)
				properties[missing] = "";
			Assert.Equal(missing == null, new Account(TestApp.User, properties).IsLogged());
			// The call on a null reference does not throw, so IsLogged is an extension method that
			// treats null as not logged.
			Assert.False(((Account)null).IsLogged());
		}

		[Fact]
		public void RootPage_IsWelcomeUntilLogged_ThenSetAccessCode_ThenPatients()
		{
			string screen;
			using (TestApp.Start(out screen, activated: true))
			{
				var controller = ApplicationController.Current;
				var security = controller.GetService<ISecurityService>();
				AndroidHost.MainLooper.Send(() => {
					// Once logged in, the root page is SetAccessCode until a code is stored, and
					// Patients after that.
					Assert.Equal(Pages.Identifiers.SetAccessCode, controller.GetRootPageIdentifier());
					security.SetAccessCode("abcdef");
					Assert.Equal(Pages.Identifiers.Patients, controller.GetRootPageIdentifier());

					// An account without the activation code is not logged, whatever the access code.
					var account = MefAccount;
					account.Properties.Remove("ActivationCode");
					Context.Current.SaveAccount(Constants.Slave.Account.MEFServiceName, account);
					Assert.Equal(Pages.Identifiers.Welcome, controller.GetRootPageIdentifier());
				});
			}
		}

		[Fact]
		public void Init_NotLoggedOneClearsTheActivation_DeleteDbOneRecreatesTheArchive()
		{
			string screen;
			using (StartAtPatients(out screen))
			{
				var controller = ApplicationController.Current;
				AndroidHost.MainLooper.Send(() => {
					var patients = new cyriLia.Certificati.Core.Business.PatientManager();
					// The list opened by StartAtPatients has already stored the synced patients.
					Assert.True(patients.AnyPatient());

					// "0": nothing is cleared.
					controller.Init();
					Assert.NotNull(MefAccount);
					Assert.True(patients.AnyPatient());

					// DeleteDB "1" makes Init empty the archive and set the flag back to "0",
					// while the account stays.
					controller.Settings.Set(Constants.Settings.DeleteDB, "1");
					controller.Init();
					Assert.Equal("0", Setting(Constants.Settings.DeleteDB));
					Assert.False(patients.AnyPatient());
					Assert.NotNull(MefAccount);

					// NotLogged "1" makes Init remove the account and the access code, blank the
					// region, ASL and usage rights, and set the flag back to "0".
					controller.Settings.Set(Constants.Settings.NotLogged, "1");
					controller.Init();
					Assert.Null(MefAccount);
					Assert.Equal("0", Setting(Constants.Settings.NotLogged));
					foreach (var name in new[] { Constants.Settings.MEFCodiceAsl, Constants.Settings.MEFCodiceRegione, Constants.Settings.UsageRights })
						Assert.Equal("", Setting(name));
					Assert.False(controller.GetService<ISecurityService>().HasAccessCode());
				});
			}
		}
	}
}
