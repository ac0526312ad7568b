/*
 * Row of the CIM table in the base database, keyed by Code and searched by ProblemDAL.
 */
using SQLite;

namespace cyriLia.Certificati
{
	[Table("CIM")]
	public class Problem
	{
		[PrimaryKey]
		public string Code { get; set; }
		public string StudioCode { get; set; }
		public int Level { get; set; }
		public string Description { get; set; }
		public string Note { get; set; }
	}
}
