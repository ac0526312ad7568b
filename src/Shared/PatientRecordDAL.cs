/*
 * Lists PatientRecord rows of the AppData database for one patient.
 */
using System.Collections.Generic;
using cyriLia.Certificati.Code.Data;

namespace cyriLia.Certificati.Shared
{
	public class PatientRecordDAL : DAL<PatientRecord>
	{
		public static IEnumerable<PatientRecord> GetPatientRecordsByPatient(string patientId)
		{
			// A null patient id becomes an empty string instead of a NULL parameter.
			return ConnectionProvider.Get(Databases.AppData).Query<PatientRecord>("SELECT * FROM PatientRecord WHERE PatientId = ?", patientId ?? "");
		}
	}
}
