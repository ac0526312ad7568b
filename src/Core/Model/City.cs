/*
 * Maps one row of the SQLite table Cities to an object keyed by the string UID; the Suppressed
 * property reads and writes the column named Soppresso.
 */
using SQLite;

namespace cyriLia.Certificati.Core.Model
{
	[Table("Cities")]
	public class City
	{
		[PrimaryKey]
		public string UID
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public string CAP
		{
			get;
			set;
		}

		public string Istat
		{
			get;
			set;
		}

		public string TaxCode
		{
			get;
			set;
		}

		public string RegionalCode
		{
			get;
			set;
		}

		public string Province
		{
			get;
			set;
		}

		[Column("Soppresso")]
		public string Suppressed
		{
			get;
			set;
		}
	}
}
