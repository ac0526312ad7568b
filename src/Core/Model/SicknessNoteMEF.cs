/*
 * Extends the base certificate with the ProtocolId primary key, a TaxCode index for per-patient
 * lookups, the receipt date and the deletion data.
 */
using System;
using SQLite;

namespace cyriLia.Certificati.Core.Model
{
	public class SicknessNoteMEF : SicknessNoteBase
	{
		[PrimaryKey]
		public string ProtocolId
		{ get; set; }

		[Indexed]
		public string TaxCode
		{ get; set; }

		public DateTime ReceiptDate
		{ get; set; }

		public bool Deleted
		{ get; set; }

        public string DeleteId
        { get; set; }

        public DateTime DeleteDate
        { get; set; }
	}
}
