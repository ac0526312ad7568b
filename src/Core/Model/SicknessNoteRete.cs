using System;
using SQLite;

namespace cyriLia.Certificati.Core.Model
{
	public class SicknessNoteRete : SicknessNoteMEF
	{
		[PrimaryKey]
		public Guid Id
		{
			get;
			set;
		}

		/// <summary>
		/// Kept as a plain column here, so that Id is this table's only key.
		/// </summary>
		public new string ProtocolId
		{
			get { return base.ProtocolId; }
			set { base.ProtocolId = value; }
		}

		public string Owner
		{
			get;
			set;
		}

		public string PatientRecord
		{
			get;
			set;
		}


		public DateTime CreationDate
		{
			get;
			set;
		}

		/// <summary>
		/// Stored in the LastModifiedDate column. Renaming it would leave existing rows unmatched.
		/// </summary>
		[Column("LastModifiedDate")]
		public DateTime LastPublishedDate
		{
			get;
			set;
		}

		public string ProblemICD9
		{
			get;
			set;
		}

		public string ProblemDescription
		{
			get;
			set;
		}
	}
}
