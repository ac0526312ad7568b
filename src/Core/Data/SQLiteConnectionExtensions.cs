using System.Collections;
using SQLite;

namespace cyriLia.Certificati.Code.Data
{
    public static class SQLiteConnectionExtensions
    {
        /// <summary>
        /// Inserts every item into its type's table, replacing a stored row with the same primary
        /// key. Returns the number of rows written.
        /// </summary>
        public static int InsertOrReplaceAll(this SQLiteConnection connection, IEnumerable objects, bool runInTransaction = true)
        {
            return connection.InsertAll(objects, "OR REPLACE", runInTransaction);
        }
    }
}
