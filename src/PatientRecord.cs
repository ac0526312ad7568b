using System;
using cyriLia.Certificati.Core.Model;
using System.Xml.Linq;
using SQLite;

namespace cyriLia.Certificati
{
	/// <summary>
	/// Indexed on PatientId and OwnerId, the columns that patient and record lookups filter on.
	/// </summary>
	public class PatientRecord : IEntity
	{
		public PatientRecord()
        {
        }

		/// <summary>
		/// Gets the unique identifier.
		/// </summary>
		[PrimaryKey, Indexed]
		public string Id { get; set; }

		/// <summary>
		/// Gets the identifier of the patient.
		/// </summary>
		[Indexed]
		public string PatientId { get; set; }

		/// <summary>
		/// Gets the identifier of the author.
		/// </summary>
		public string AuthorId { get; set; }

		/// <summary>
		/// Gets the identifier of the owner.
		/// </summary>
		[Indexed]
		public string OwnerId { get; set; }

		public DateTime LastPublishedDate { get; set; }

		public void LoadFromXml(XElement entry)
		{
		}
	}
}
