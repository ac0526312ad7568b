/*
 * Patient queries on the AppData database beyond the generic DAL: list, list by owning
 * practitioner, count and pruning of stale rows.
 */
using System.Collections.Generic;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Shared
{
	public class PatientDAL : DAL<Patient>
	{
		public static IEnumerable<Patient> ReadAll()
		{
			// Only five columns are selected, so other Patient properties keep their defaults.
			return ConnectionProvider.Get ( Databases.AppData ).Query<Patient> ( "SELECT Patient.Id, Patient.Name, Patient.Surname, Patient.DateOfBirth, Patient.TaxCode FROM Patient" );
		}

		public static IEnumerable<Patient> ReadByPractitioner ( string practitionerId )
		{
            // The inner join yields one row per matching PatientRecord, so a patient with two
            // records for this practitioner appears twice. A null id becomes an empty string.
            return ConnectionProvider.Get(Databases.AppData).Query<Patient>("SELECT Patient.Id, Patient.Name, Patient.Surname, Patient.DateOfBirth, PatientRecord.Id AS 'RecordId' FROM Patient INNER JOIN PatientRecord ON Patient.Id = PatientRecord.PatientId WHERE PatientRecord.OwnerId = ?", practitionerId ?? "" );
		}

		public static int Count()
		{
			return ConnectionProvider.Get ( Databases.AppData ).ExecuteScalar<int> ( "SELECT COUNT(*) FROM Patient" );
		}

		public static void DeleteOutdated(string currentTimestamp)
		{
			// Removes every patient whose Timestamp is not the stamp of the current sync.
			ConnectionProvider.Get(Databases.AppData).Query<Patient>("DELETE FROM Patient WHERE Patient.Timestamp != ?", currentTimestamp ?? "");
		}
	}
}
