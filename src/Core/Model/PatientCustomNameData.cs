/*
 * A SQLite row holding a name and a surname, keyed by Id and indexed on Name. LoadFromXml does
 * nothing, so values arrive only through the properties.
 */
using SQLite;
using System;

namespace cyriLia.Certificati.Core.Model
{
	public class PatientCustomNameData : IEntity
	{
		public void LoadFromXml(System.Xml.Linq.XElement entry)
		{
		}

		[PrimaryKey]
		public string Id
		{ get; set; }

		[Indexed]
		public string Name
		{ get; set; }

		public string Surname
		{ get; set; }

		public DateTime LastPublishedDate
		{ get; set;
		}

		public string Timestamp
		{ get; set;
		}
	}
}
