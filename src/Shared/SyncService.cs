/*
 * Downloads the practitioner's patients and exemptions and stores them in the AppData database. It
 * prunes patients missing from the latest download and records the last sync time in
 * GlobalSettings. SyncAll announces its start and stop through MessagingCenter, and reports
 * failures through Diagnostics before rethrowing them.
 */
using System;
using System.Linq;
using SQLite;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Shared
{
	public class SyncService
	{
		Practitioner Practitioner { get; set; }

		public SyncService(Practitioner practitioner)
		{
			Practitioner = practitioner;
		}

		public static void ResetSync()
		{
			try
			{
				var db = ConnectionProvider.Get(Databases.AppData);
				// Only an existing LastSyncDate is reset, to DateTime.MinValue, and any database
				// error is ignored.
				if (db.Find<GlobalSettings>(gs => gs.Key == "LastSyncDate") != null)
				{
					db.InsertOrReplace(new GlobalSettings() { Key = "LastSyncDate", 
																			Value = DateTime.MinValue.ToString(Constants.DateTimeFormat)});
				}
			}
			catch (Exception)
			{				
				//nothing to do
			}
		}

		public void SyncAll()
		{
			//if there is no connection return
			if(Core.Reachability.InternetConnectionStatus() == Core.NetworkStatus.NotReachable){
				// Offline, nothing is synced and no start or stop message is sent.
				return;
			}

			var db = ConnectionProvider.Get ( Databases.AppData );

            var lastSyncDateSetting = db.Table<GlobalSettings>().FirstOrDefault(gs => gs.Key == "LastSyncDate");
            // A missing setting is built in memory and is saved only after a successful sync.
            if (lastSyncDateSetting == null)
            {
				lastSyncDateSetting = new GlobalSettings() { Key = "LastSyncDate", 
															 Value = DateTime.MinValue.ToString(Constants.DateTimeFormat)};
            }

            try
            {
                MessagingCenter.Send<object, string>(ApplicationController.Current, Messages.LongRunningProcessStarted, "SyncAll");

                var sogeiClient = new SogeiClient();

                // A cached patient list is used once and then cleared, so the next sync asks the
                // service again.
                var patients = Cache.Patients ?? sogeiClient.ElencoAssistiti(Practitioner);

                Cache.Patients = null;

                // Every patient saved in this run gets the same stamp. Afterwards, patient rows
                // and custom name and residence rows with any other stamp are deleted.
                var timestamp = DateTime.Now.AsLocalTimeExact().ToLongTimeString();

                patients.ForEach(x => { x.Timestamp = timestamp; });
                DAL<Patient>.Save(patients.ToArray());

                PatientDAL.DeleteOutdated(timestamp);

                PatientCustomDataDAL.DeleteOutdated(timestamp);

                // Exemptions are saved without pruning, so older rows stay until a row with the
                // same primary key replaces them.
                DAL<PatientExemption>.Save(sogeiClient.ElencoEsenti(Practitioner).ToArray());

                // Reached only when every step above has succeeded.
                lastSyncDateSetting.Value = DateTime.Now.ToString(Constants.DateTimeFormat);
                db.InsertOrReplace(lastSyncDateSetting);


            }
            catch (Exception ex)
            {
                // The returned exception, possibly a wrapper, is thrown, and the finally block
                // still sends LongRunningProcessStopped.
                throw Diagnostics.TraceAndRethrow(ex);
            }
            finally
            {
                MessagingCenter.Send<object, string>(ApplicationController.Current, Messages.LongRunningProcessStopped, "SyncAll");
            }
		}
	}
}
