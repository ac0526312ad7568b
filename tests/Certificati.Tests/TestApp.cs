using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using cyriLia.Certificati;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Droid;
using Xamarin.Auth;
using Xunit;

// The app keeps its state in statics (ApplicationController, the Android host), as on a device:
// one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Certificati.Tests
{
	/// <summary>
	/// Starts the app on the Android stand-in as the console device does, in a new files folder,
	/// with the SAC stand-in running in this process.
	/// </summary>
	public static class TestApp
	{
		public const string User = "PROVAX00X00X000X";
		public const string Password = "Salve123";
		public const string Pincode = "1234567890";

		static Sac.SacServer _sac;

		public static Sac.SacServer Sac
		{
			get
			{
				if (_sac == null)
				{
					_sac = new Sac.SacServer();
					_sac.Start();
				}
				return _sac;
			}
		}

		/// <summary>The preferences that point the app at this machine and at the SAC stand-in.</summary>
		public static Dictionary<string, string> LocalPreferences()
		{
			return new Dictionary<string, string>
			{
				{ Constants.Settings.HostName, "localhost" },
				{ Constants.Settings.SacAddress, Sac.BaseAddress.ToString() },
			};
		}

		public static string NewDataDirectory()
		{
			var directory = Path.Combine(Path.GetTempPath(), "certificati-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
			AndroidHost.DataDirectory = directory;
			return directory;
		}

		/// <summary>The account the authorization screen builds from what the doctor typed.</summary>
		public static Account ActivatedAccount(string password = Password, string pincode = Pincode)
		{
			return new Account(User, new Dictionary<string, string>
			{
				{ "Username", User },
				{ "Password", password },
				{ "Pincode", pincode },
				{ "ActivationCode", "ATTIVAZIONE" },
				{ "AslCode", "120201" },
				{ "RegionCode", "120" },
			});
		}

		public static Account MefAccount
		{
			get { return cyriLia.Certificati.Core.Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName); }
		}

		/// <summary>
		/// The state a completed activation leaves: the account saved and the "notlogged"
		/// preference "0" (the licence check itself is never passed).
		/// </summary>
		public static void SaveActivatedAccount(Dictionary<string, string> preferences)
		{
			cyriLia.Certificati.Core.Context.Current.SaveAccount(Constants.Slave.Account.MEFServiceName, ActivatedAccount());
			preferences[Constants.Settings.NotLogged] = "0";
			preferences[Constants.Settings.MEFCodiceAsl] = "120201";
			preferences[Constants.Settings.MEFCodiceRegione] = "120";
		}

		/// <summary>
		/// Clears what the app keeps in statics for the life of its process, as a new process
		/// starts: the controller's Global, the workflow's foreground counts, the time away.
		/// </summary>
		static void NewProcess()
		{
			ApplicationController.Current.Global.Clear();
			cyriLiaApplication.workflow = new AndroidApplicationWorkflow();
			((Stopwatch)typeof(AccessCodeHandler).GetField("watcher", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Reset();
		}

		/// <summary>Starts the app in a new files folder; Screen holds the first screen.</summary>
		public static Device.Session Start(out string screen, bool activated = false, Dictionary<string, string> preferences = null)
		{
			preferences = preferences ?? LocalPreferences();
			NewDataDirectory();
			if (activated)
			{
				SaveActivatedAccount(preferences);
			}
			return Restart(out screen, preferences);
		}

		/// <summary>Starts the app again, as a new process, in the same files folder.</summary>
		public static Device.Session Restart(out string screen, Dictionary<string, string> preferences = null)
		{
			NewProcess();
			var session = new Device.Session();
			screen = session.Start(AndroidHost.DataDirectory, preferences ?? LocalPreferences());
			return session;
		}
		/// <summary>Runs the commands in turn and returns the last screen.</summary>
		public static string Run(Device.Session session, params string[] commands)
		{
			string screen = null;
			foreach (var command in commands)
				screen = session.Run(command);
			return screen;
		}

		/// <summary>The rows of the patients list on the screen.</summary>
		public static string[] Rows(string screen)
		{
			return Regex.Matches(screen, @"^\[patientsListView:\d+\] (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.TrimEnd()).ToArray();
		}

		/// <summary>
		/// Waits until the screen passes the check, for work the app runs off the main looper (a
		/// sync, a SAC call), and returns it.
		/// </summary>
		public static string WaitFor(Device.Session session, string screen, Func<string, bool> shown)
		{
			for (var i = 0; i < 50 && !shown(screen); i++)
				screen = session.Run("wait 0.1");
			return screen;
		}

		public static string WaitFor(Device.Session session, string screen, string text)
		{
			return WaitFor(session, screen, s => s.Contains(text));
		}

		public static string WaitForRows(Device.Session session, string screen, int count)
		{
			return WaitFor(session, screen, s => Rows(s).Length == count);
		}

		/// <summary>An activated start that sets the access code "123456" and waits for the synced list.</summary>
		public static Device.Session StartAtPatients(out string screen)
		{
			var session = Start(out screen, activated: true);
			screen = WaitForRows(session, Run(session, "type TitleValueBlock1 123456", "type TitleValueBlock2 123456", "tap conferma"), 6);
			Assert.StartsWith("-- Pazienti [PatientsActivity]", screen);
			return session;
		}

		/// <summary>The index of the first row of the list whose text matches the pattern.</summary>
		public static string Row(string screen, string listId, string pattern)
		{
			return Regex.Match(screen, @"\[" + listId + @":(\d+)\] " + pattern).Groups[1].Value;
		}

		public static string OpenPatient(Device.Session session, string screen, string name)
		{
			return session.Run("item patientsListView " + Row(screen, "patientsListView", "\"" + name + "\""));
		}

		/// <summary>A worker with the residence the SAC requires.</summary>
		public static Patient Worker(string taxCode)
		{
			return new Patient { Id = taxCode, TaxCode = taxCode, ResidenceAddress = "Via Ostiense 95", ResidencePostalCode = "00154",
				ResidenceCity = "Roma", ResidenceProvince = "RM" };
		}

		public static SendSicknessNoteResponse Send(SogeiClient client, Patient worker, DateTime start, DateTime end, string typeNote = "Inizio", string incentives = null)
		{
			return client.SendSicknessNote(new SendSicknessNoteRequest
			{
				Patient = worker,
				AslCode = "120201",
				RegionCode = "120",
				SicknessNote = new SicknessNoteMEF { ReleaseDate = start, StartDate = start, EndDate = end, VisitKind = "A",
					TypeNote = typeNote, DiagnosisNote = "Lombalgia", Incentives = incentives }
			});
		}

		public static CancelSicknessNoteResponse Cancel(SogeiClient client, Patient worker, string protocolId)
		{
			return client.CancelSicknessNote(new CancelSicknessNoteRequest { ProtocolId = protocolId, Patient = worker, AslCode = "120201", RegionCode = "120" });
		}
	}
}
