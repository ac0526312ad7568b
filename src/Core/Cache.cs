using System.Collections.Generic;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Core
{
    /// <summary>
    /// Data already fetched from the SAC and not yet stored, so the next sync does not fetch it
    /// again.
    /// </summary>
    public static class Cache
    {
        /// <summary>
        /// The patients read while checking the credentials; the next sync stores them and clears
        /// this.
        /// </summary>
        public static IEnumerable<Patient> Patients { get; set; }
    }
}
