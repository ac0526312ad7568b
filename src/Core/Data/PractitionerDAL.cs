/*
 * Stores and reads the practitioner record in the AppData database: Save inserts it or replaces
 * the row with the same key, and Read returns the first row or null.
 */
using System.Linq;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Shared;

namespace cyriLia.Certificati.Core.Data
{
    public class PractitionerDAL : IDAL
    {
        public static Practitioner Save(Practitioner practitioner)
        {
            ConnectionProvider.Get(Databases.AppData).InsertOrReplace(practitioner);
            return practitioner;
        }

        public static Practitioner Read()
        {
            return ConnectionProvider.Get(Databases.AppData).Table<Practitioner>().FirstOrDefault();
        }
    }
}
