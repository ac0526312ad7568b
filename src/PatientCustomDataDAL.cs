/*
 * Reads and prunes the custom patient name and residence rows kept in the AppData database.
 */
using System.Collections.Generic;
using SQLite;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Shared;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati
{
    public static class PatientCustomDataDAL
    {
        public static IEnumerable<PatientCustomNameData> ReadAllCustomNameData()
        {
            // Only Id, Name and Surname are selected, so other properties keep their defaults.
            return ConnectionProvider.Get(Databases.AppData).Query<PatientCustomNameData>("SELECT PatientCustomNameData.Id, PatientCustomNameData.Name, PatientCustomNameData.Surname FROM PatientCustomNameData");
        }

        /// <summary>
        /// Deletes rows whose Timestamp differs from the current sync stamp, and null becomes an
        /// empty string. Rows with a NULL Timestamp are kept, because comparing NULL in SQL is
        /// never true.
        /// </summary>
        public static void DeleteOutdated(string currentTimestamp)
        {
            var db = ConnectionProvider.Get(Databases.AppData);
            db.Query<PatientCustomResidenceData>("DELETE FROM PatientCustomResidenceData WHERE PatientCustomResidenceData.Timestamp != ?", currentTimestamp ?? "");
            db.Query<PatientCustomNameData>("DELETE FROM PatientCustomNameData WHERE PatientCustomNameData.Timestamp != ?", currentTimestamp ?? "");
        }
    }
}
