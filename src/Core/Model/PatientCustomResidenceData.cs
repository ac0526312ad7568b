/*
 * A SQLite row holding an address, city, postal code and province, keyed by its own Id and indexed
 * by PatientId so rows can be looked up per patient. LoadFromXml leaves every field unchanged.
 */
using SQLite;
using System;

namespace cyriLia.Certificati.Core.Model
{
	public class PatientCustomResidenceData : IEntity
	{
		public void LoadFromXml(System.Xml.Linq.XElement entry)
		{
		}

		[PrimaryKey]
		public string Id
		{ get; set; }

		[Indexed]
		public string PatientId
		{ get; set; }

		public string PostalCode
		{ get; set; }

		public string Address
		{ get; set; }

		public string City
		{ get; set; }

		public string Province
		{ get; set; }

		public DateTime LastPublishedDate
		{ get; set;
		}

		public string Timestamp
		{ get; set;
		}
	}
}
