/*
 * Stores one exemption of a patient as a SQLite row filled from an XML entry. Rows are indexed by
 * CodiceFiscale so that they can be looked up per patient, and the Id combines that code with the
 * exemption code.
 */
using System;
using System.Xml.Linq;
using SQLite;

namespace cyriLia.Certificati.Core.Model
{
    public class PatientExemption : IEntity
	{
		[PrimaryKey]
		public string Id
		{
			get;
			set;
		}

		public string CodiceEsenzione
		{
			get;
			set;
		}
		[Indexed]
		public string CodiceFiscale
		{
			get;
			set;
		}

		public string DescrizioneEsenzione
        {
			get;
			set;
		}

		public string CodiceRegione
		{
			get;
			set;
		}

		public string CodiceAsl
		{
			get;
			set;
		}

		public DateTime? DataDa
		{
			get;
			set;
		}

		public DateTime? DataA
		{
			get;
			set;
		}

        public void LoadFromXml(XElement entry)
        {
            CodiceEsenzione = entry.Element(XName.Get("codiceEsenzione", "")).Value.Trim();
            CodiceAsl = entry.Element(XName.Get("codiceAsl", "")).Value.Trim();
            CodiceRegione = entry.Element(XName.Get("codiceRegione", "")).Value.Trim().ToUpper();
            CodiceFiscale = entry.Element(XName.Get("codiceFiscaleAss", "")).Value.Trim();
            
            // Composite key: CodiceFiscale "AAA" and CodiceEsenzione "E01" give Id "AAA:E01", so
            // each patient keeps one row per exemption code.
            Id = CodiceFiscale + ":" + CodiceEsenzione;

            var dataDaElement = entry.Element(XName.Get("dataDa", ""));
            // An empty dataDa leaves DataDa null, while a missing element throws on .Value.
            // DateTime.Parse uses the current culture.
            DataDa = !string.IsNullOrEmpty(dataDaElement.Value) ? DateTime.Parse(dataDaElement.Value) : (DateTime?)null;

            var dataAElement = entry.Element(XName.Get("dataA", ""));
            DataA = !string.IsNullOrEmpty(dataAElement.Value) ? DateTime.Parse(dataAElement.Value) : (DateTime?)null;

            // The XML carries no description, so the field is reset to empty on every load.
            DescrizioneEsenzione = "";
        }
	}
}
