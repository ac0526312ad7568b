/*
 * Looks up classification data for certificates: cities, regions, ASLs and exemption descriptions.
 * Most methods run a parameterised query on the Base database through ConnectionProvider and
 * return the first row or an array. GetCityByName is the exception: it opens its own
 * SqliteConnection to the same database path and maps the columns by hand. The region list is
 * built in code rather than read from a table. Its three-digit codes are the same codes that
 * SearchAslByRegion and GetExemptionDescription expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Model;
using Mono.Data.Sqlcipher;

namespace cyriLia.Certificati.Core.Data
{
    public class ClassificationDAL
    {
        /// <summary>
        /// Returns active cities (non-empty CAP, Soppresso = 0) whose name contains searchText.
        /// Rows with a null Name are dropped. Cities are ordered first by where the match starts,
        /// then alphabetically, so for "ma" "MARINO" (index 0) comes before "ROMA" (index 2).
        /// </summary>
        public static City[] SearchCity(string searchText)
        {
            string query
                = "SELECT * FROM Cities WHERE CAP <> '' AND Soppresso = 0 AND Name LIKE ?";
            return ConnectionProvider.Get(Databases.Base).Query<City>(query, "%" + searchText + "%").Where(c => c.Name != null)
                .OrderBy(c => c.Name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase)).ThenBy(c => c.Name).ToArray();
        }

        /// <summary>
        /// Builds the fixed list of regions and returns it sorted by DescrizioneRegione.
        /// </summary>
        public static Region[] SearchRegion(string searchText)
        {
            var regions = new List<Region>
            {
                new Region("010", "Piemonte"),
                new Region("020", "Valle d'Aosta"),
                new Region("030", "Lombardia"),
                new Region("040", "Trentino Alto Adige"),
                new Region("050", "Veneto"),
                new Region("060", "Friuli Venezia Giulia"),
                new Region("070", "Liguria"),
                new Region("080", "Emilia Romagna"),
                new Region("090", "Toscana"),
                new Region("100", "Umbria"),
                new Region("110", "Marche"),
                new Region("120", "Lazio"),
                new Region("130", "Abruzzo"),
                new Region("140", "Molise"),
                new Region("150", "Campania"),
                new Region("160", "Puglia"),
                new Region("170", "Basilicata"),
                new Region("180", "Calabria"),
                new Region("190", "Sicilia"),
                new Region("200", "Sardegna")
            };
            return regions.OrderBy(r => r.DescrizioneRegione).ToArray();
        }

        /// <summary>
        /// Region code "040" is expanded to the two codes "041" and "042"; any other code is
        /// trimmed and used as is. One "?" placeholder is generated per code, so "040" gives "IN
        /// (?,?)". An ASL is returned only if at least one AslRegion row for it has Cancellato = 0.
        /// </summary>
        public static Asl[] SearchAslByRegion(string codiceRegione)
        {
            var regionCodes = codiceRegione == "040" ? new object[] { "041", "042" } : new object[] { codiceRegione.Trim() };
            var connection = ConnectionProvider.Get(Databases.Base);

            string query
                = "SELECT a.* FROM Asl a WHERE a.CodiceRegione IN (" + string.Join(",", regionCodes.Select(c => "?")) + ") AND EXISTS (SELECT * FROM AslRegion ar WHERE a.CodiceAsl = ar.CodiceAsl AND ar.Cancellato = 0)"
                + "ORDER BY a.DescrizioneAsl";

            return connection.Query<Asl>(query, regionCodes).ToArray();
        }
        /// <summary>
        /// Returns the first city with the given Istat code, including suppressed ones, or null
        /// when none matches.
        /// </summary>
        public static City GetCityByIstat(string istatCode)
        {
            string query
                = "SELECT * FROM Cities WHERE Istat = ?";

            return ConnectionProvider.Get(Databases.Base).Query<City>(query, istatCode).FirstOrDefault();
        }

        /// <summary>
        /// Matches the Name column exactly against the uppercased input, using SQLite's default
        /// case-sensitive equality, and only for active cities with a CAP. Only the first row is
        /// mapped. The method returns null when there is no match.
        /// </summary>
        public static City GetCityByName(string cityName)
        {
            City city = null;
            string dbPath = ConnectionProvider.GetDatabasePath(Databases.Base);
            var connection = new SqliteConnection("Data Source=" + dbPath);
            SqliteDataReader cursor = null;
            try
            {
                var command = connection.CreateCommand();
                command.CommandText = "SELECT * FROM Cities WHERE CAP <> '' AND Soppresso = 0 AND Name = @cityName";
                command.Parameters.Add(new SqliteParameter("cityName", cityName.ToUpper()));
                connection.Open();
                cursor = command.ExecuteReader();
                if (cursor.Read())
                {
                    //Trovato:inizializza classe del comune
                    city = new City
                    {
                        CAP = cursor.GetString(cursor.GetOrdinal("CAP")),
                        Istat = cursor.GetString(cursor.GetOrdinal("Istat")),
                        Name = cursor.GetString(cursor.GetOrdinal("Name")),
                        Province = cursor.GetString(cursor.GetOrdinal("Province")),
                        RegionalCode = cursor.GetString(cursor.GetOrdinal("RegionalCode")),
                        Suppressed = cursor.GetInt32(cursor.GetOrdinal("Soppresso")).ToString(),
                        TaxCode = cursor.GetString(cursor.GetOrdinal("TaxCode")),
                        UID = cursor.GetString(cursor.GetOrdinal("UID")),
                    };
                }
            }
            finally
            {
                if (cursor != null && !cursor.IsClosed)
                {
                    cursor.Close();
                }
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return city;
        }

        /// <summary>
        /// Returns the first non-suppressed city with the given CAP, or null when none matches.
        /// </summary>
        public static City GetCityByPostalCode(string postalCode)
        {
            string query
                = "SELECT * FROM Cities WHERE Soppresso = 0 AND CAP = ?";

            return ConnectionProvider.Get(Databases.Base).Query<City>(query, postalCode).FirstOrDefault();
        }
        /// <summary>
        /// Returns the first non-cancelled AslRegion row for the Istat code, or null when none
        /// matches.
        /// </summary>
        public static AslRegion GetAslByIstat(string istatCode)
        {
            string query
                = "SELECT * FROM AslRegion WHERE CodiceIstat = ? AND Cancellato = 0";

            return ConnectionProvider.Get(Databases.Base).Query<AslRegion>(query, istatCode).FirstOrDefault();
        }

        /// <summary>
        /// A region code ending in "0" loses that digit before parsing, so "120" becomes 12 and
        /// "040" becomes 4. A non-numeric code makes int.Parse throw. Underscores in the exemption
        /// code become dots, so "A_1" is looked up as "A.1". Rows for the region and for CodRegion
        /// 99 are both matched and sorted by CodRegion, and ExecuteScalar takes the first one. A
        /// region-specific description is therefore preferred to the CodRegion 99 row whenever the
        /// region number is below 99.
        /// </summary>
        public static string GetExemptionDescription(string code, string regionCode)
        {
            if (regionCode.EndsWith("0")) regionCode = regionCode.Remove(regionCode.Length - 1);
            int codeRegion = int.Parse(regionCode);
            var connection = ConnectionProvider.Get(Databases.Base);
            string codeFixed = code.Replace('_', '.');
            return connection.ExecuteScalar<string>("SELECT Description FROM Exemptions WHERE (Code = ? AND CodRegion = ?) OR " +
                                                           "(Code = ? AND CodRegion = 99) ORDER BY CodRegion", codeFixed, codeRegion, codeFixed);
        }
    }
}
