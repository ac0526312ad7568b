using System.Collections.Generic;
using SQLite;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Shared;

namespace cyriLia.Certificati
{
	public class ProblemDAL : IDAL
	{
		public static List<Problem> GetProblemsByFilter ( string searchText)
		{
			// Wrapping the text matches it anywhere in Description or Code, so "feb" becomes
			// "%feb%". Empty text gives "%%", which matches every non-null value.
			var pattern = "%" + searchText + "%";
			return ConnectionProvider.Get ( Databases.Base ).Query<Problem> ( "SELECT * FROM CIM WHERE Description LIKE ? OR Code LIKE ?", pattern, pattern);
		}
	}
}
