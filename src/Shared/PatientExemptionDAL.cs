/*
 * Looks up patient exemptions in the AppData database by tax code.
 */
using System.Collections.Generic;
using System.Linq;

using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Shared
{
	public class PatientExemptionDAL : DAL<PatientExemption>
	{
		public static IEnumerable<PatientExemption> GetExemptionsByPatientTaxCode ( string taxCode )
		{
			// sqlite-net turns the Where into SQL, and the query runs when the result is
			// enumerated.
			return ConnectionProvider.Get ( Databases.AppData ).Table<PatientExemption> ().Where ( pe => pe.CodiceFiscale == taxCode );
		}
	}
}
