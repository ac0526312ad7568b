using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using SQLite;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Code.Data
{
    /// <summary>
    /// Keeps one open connection per database, in the app's files folder, until ClearPool.
    /// </summary>
    public static class ConnectionProvider
    {
        static readonly object _poolLock = new object();
        static readonly IDictionary<Databases, SQLiteConnection> _pool = new Dictionary<Databases, SQLiteConnection>();

        /// <summary>
        /// base.db is the name Init copies the reference database from the assets under.
        /// </summary>
        static readonly IDictionary<Databases, string> _fileNames = new Dictionary<Databases, string>
        {
            { Databases.Base, "base.db" },
            { Databases.AppData, "appdata.db" },
            { Databases.ClinicalRecords, "clinicalrecords.db" }
        };

        public static SQLiteConnection Get(Databases database)
        {
            lock (_poolLock)
            {
                SQLiteConnection connection;
                if (!_pool.TryGetValue(database, out connection))
                {
                    connection = new SQLiteConnection(GetDatabasePath(database));
                    _pool.Add(database, connection);
                }
                return connection;
            }
        }

        /// <summary>
        /// Closes the pooled connections; the next Get opens the database file anew.
        /// </summary>
        public static void ClearPool()
        {
            lock (_poolLock)
            {
                foreach (var connection in _pool.Values)
                {
                    connection.Close();
                }
                _pool.Clear();
            }
        }

        public static string GetDatabasePath(Databases database)
        {
            return Path.Combine(Application.Context.FilesDir.AbsolutePath, _fileNames[database]);
        }

        /// <summary>
        /// Deletes the databases, so that the app starts again from empty ones.
        /// </summary>
        public static void Initialize()
        {
            ClearPool();
            foreach (Databases database in Enum.GetValues(typeof(Databases)))
            {
                var path = GetDatabasePath(database);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Creates the tables that are missing; existing tables and rows are kept.
        /// </summary>
        public static void CreateDatabase()
        {
            var appData = Get(Databases.AppData);
            appData.CreateTable<GlobalSettings>();
            appData.CreateTable<Practitioner>();
            appData.CreateTable<Patient>();
            appData.CreateTable<PatientRecord>();
            appData.CreateTable<PatientExemption>();
            appData.CreateTable<PatientCustomNameData>();
            appData.CreateTable<PatientCustomResidenceData>();

            var clinicalRecords = Get(Databases.ClinicalRecords);
            clinicalRecords.CreateTable<SicknessNoteMEF>();
            clinicalRecords.CreateTable<SicknessNoteRete>();
        }
    }
}
