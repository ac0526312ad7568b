/*
 * Central singleton for the Android app. It keeps a list of registered device services, looked up
 * by interface, and forwards navigation, main-thread dispatch and argument handling to the
 * registered IApplicationWorkflow. Init prepares settings and storage at start-up: it clears
 * account data when the user is flagged as not logged, resets the databases when asked, chooses
 * the web-service host and copies the bundled base database into place. GetRootPageIdentifier
 * picks the first page from the access-code and account state. Init and the lookups read
 * registered services, so registration has to come before Init and navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Android.OS;
using Android.Content;
using Android.App;
using Android.Widget;
using Android.Runtime;
using Android.Views;
using System.Net.Http;
using System.Net.Http.Headers;

using Xamarin.Auth;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Model;
using System.Linq.Expressions;
using SQLite;
using cyriLia.Certificati.Core.Client;

namespace cyriLia.Certificati
{
    public class ApplicationController
    {
        /// <summary>
        /// Created lazily on the first read of Current and reused afterwards.
        /// </summary>
        static ApplicationController _current;

        public static ApplicationController Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new ApplicationController();
                }

                return _current;
            }
        }

        /// <summary>
        /// The workflow is stored like any other service, so it replaces an earlier workflow of the
        /// same runtime type.
        /// </summary>
        public void RegisterWorkflow(IApplicationWorkflow workflow)
        {
            RegisterServices(workflow);
        }

        public void RegisterServices(params IDeviceService[] services)
        {
            foreach (var service in services)
            {
                // Services are matched by exact runtime type, not by interface. Registering a
                // second instance of the same class replaces the first, while two classes that
                // implement the same interface both stay in the list.
                var current = _registeredServices.FirstOrDefault(rs => rs.GetType().Equals(service.GetType()));

                if (current != null)
                {
                    _registeredServices.Remove(current);
                }

                // Appending after removal moves a replaced service to the end of the list, which
                // changes the order the FirstOrDefault lookups see.
                _registeredServices.Add(service);
            }
        }

        public IApplicationSettings Settings
        {
            get
            {
                return _registeredServices.OfType<IApplicationSettings>().FirstOrDefault();
            }
        }

        IApplicationWorkflow Workflow
        {
            get
            {
                return _registeredServices.OfType<IApplicationWorkflow>().FirstOrDefault();
            }
        }

        /// <summary>
        /// The checks run in order and later ones override earlier ones: the default is Patients,
        /// then SetAccessCode when there is no access code, then Welcome when the account is not
        /// logged. For example, a logged account with no access code gives SetAccessCode, and a
        /// not-logged account always gives Welcome.
        /// </summary>
        public string GetRootPageIdentifier()
        {
            string identifier = Pages.Identifiers.Patients;

			if (!Current.GetService<ISecurityService>().HasAccessCode())
				identifier = Pages.Identifiers.SetAccessCode;

			//Check if practitioner has logged in
            if (!Core.Context.Current.AccountFor (Constants.Slave.Account.MEFServiceName).IsLogged ()) {
                identifier = Pages.Identifiers.Welcome;
            }

            return identifier;
        }

        public void NavigateTo(string identifier, IDictionary<string, object> arguments = null)
        {
            // Without a registered workflow the request is dropped silently. The other navigation
            // members below call Workflow directly.
            if (Workflow == null)
            {
                return;
            }
            System.Console.WriteLine ("navigate to " + identifier);
            Workflow.NavigateTo(identifier, arguments);
        }

        public void NavigateBack()
        {
            Workflow.NavigateBack(null);
        }

        public void NavigateBack(IDictionary<string, object> arguments)
        {
            Workflow.NavigateBack(arguments);
        }

        public void RunOnMainThread(Action action)
        {
            Workflow.RunOnMainThread(action);
        }

        public Activity TopActivity
        {
            get
            {
                // The cast requires the registered workflow to be the Android workflow class.
                return ((Droid.AndroidApplicationWorkflow)Workflow).CurrentActivity;
            }
        }

        public bool HasLaunchedBefore(string version)
        {
            // A missing key counts as false. Boolean.Parse accepts only true or false, ignoring
            // case, and throws for any other stored value.
            var launched = ApplicationController.Current.Settings.Get("HasLaunchedBefore_" + version) ?? "false";

            return Boolean.Parse(launched);
        }

        public void SetHasLaunched(string version)
        {
            ApplicationController.Current.Settings.Set("HasLaunchedBefore_" + version, "true");
        }

        public void Init(){
			ConnectionProvider.ClearPool();

            string dbPath = ConnectionProvider.GetDatabasePath(Databases.Base);
			string notLogged = Settings.Get (Constants.Settings.NotLogged);
			string deleteDb = Settings.Get (Constants.Settings.DeleteDB);


			// A null flag means the setting was never written, so it is treated like a logout. The
			// account, regional codes, usage rights and access code are cleared, and the flag is
			// set to 0.
			if (notLogged == "1" || notLogged == null) {
				Core.Context.Current.RemoveAccount (Constants.Slave.Account.MEFServiceName);
				Settings.Set (Constants.Settings.NotLogged, "0");
				Settings.Set (Constants.Settings.MEFCodiceAsl, "");
				Settings.Set (Constants.Settings.MEFCodiceRegione, "");
				Settings.Set (Constants.Settings.UsageRights, "");
                Current.GetService<ISecurityService>().SetAccessCode("");
                // Forces the reset branch below in this same call without writing the DeleteDB
                // setting.
                deleteDb = "1";
            }

			// DeleteDB is set back to 0 after Initialize, so a requested reset runs once.
			if (deleteDb == "1") {
				ConnectionProvider.Initialize();
				Settings.Set (Constants.Settings.DeleteDB, "0");
			}

			//Set WebService Address
			string hostName = Settings.Get (Constants.Settings.HostName);
			if (!String.IsNullOrEmpty(hostName))
            {
                Constants.Master.BaseAddress = string.Format(Constants.Master.BaseAddressFormat, hostName.Replace(" ", ""));
            }
			else
            {
				// An empty or missing host falls back to the default host, which is also saved so
				// later launches read it from settings.
				Constants.Master.BaseAddress = string.Format (Constants.Master.BaseAddressFormat,Constants.Master.DefaultHost);
				Settings.Set (Constants.Settings.HostName, Constants.Master.DefaultHost);
			}

			// Runs on every Init, after any Initialize above, so the file at dbPath is replaced by
			// the bundled base.db asset each time.
			CopyDataBaseToLocalStore (dbPath, "base.db");
			ConnectionProvider.CreateDatabase ();
			ConnectionProvider.ClearPool();
		}

		void CopyDataBaseToLocalStore(string databasePath, string databaseName)
		{
			if (File.Exists(databasePath))
			{
				File.Delete(databasePath);
			}

			var dbDirectory = Path.GetDirectoryName(databasePath);
			if (!Directory.Exists(dbDirectory))
			{
				Directory.CreateDirectory(dbDirectory);
			}

			using var input = Application.Context.Assets.Open(databaseName);
			// The old file was deleted above, so OpenOrCreate starts an empty file and no bytes of
			// a longer earlier file survive.
			using var output = new FileStream(databasePath, FileMode.OpenOrCreate);

			// Copies in 1024-byte chunks and writes only the count actually read, so the last
			// partial chunk is not padded.
			int bufferLength = 1024;
			byte[] buffer = new byte[bufferLength];
			int read;

			while ((read = input.Read(buffer, 0, bufferLength)) > 0)
			{
				output.Write(buffer, 0, read);
			}

			output.Flush();
			output.Close();
			input.Close();
		}

        /// <summary>
        /// Process-wide string map shared through the singleton. It is not persisted.
        /// </summary>
        IDictionary<string, string> _global = new Dictionary<string, string>();

        public IDictionary<string, string> Global
        {
            get
            {
                return _global;
            }
        }

        /// <summary>
        /// The workflow stores arguments under a handle, and CleanUpArguments releases those for
        /// the same handle.
        /// </summary>
        internal T GetArgument<T>(string handle, string name)
        {
            return Workflow.GetArgument<T>(handle, name);
        }

        internal void CleanUpArguments(string handle)
        {
            Workflow.CleanUpArguments(handle);
        }

        /// <summary>
        /// Insertion order matters, because every interface lookup returns the first matching
        /// service.
        /// </summary>
        IList<IDeviceService> _registeredServices = new List<IDeviceService>();

        public IDeviceInfo DeviceInfo
        {
            get
            {
                return _registeredServices.OfType<IDeviceInfo>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the first registered service assignable to TService, or default when there is
        /// none.
        /// </summary>
        public TService GetService<TService>() where TService : IDeviceService
        {
            return _registeredServices.OfType<TService>().FirstOrDefault();
        }
    }
}
