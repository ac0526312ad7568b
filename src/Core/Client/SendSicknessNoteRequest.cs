/*
 * Bundles the note, patient, and region and Asl codes sent to submit a note.
 */
namespace cyriLia.Certificati.Core.Client
{
	using System.Xml.Serialization;
	using cyriLia.Certificati.Core.Model;

    public class SendSicknessNoteRequest
    {
        public SicknessNoteMEF SicknessNote { get; set; }
		public Patient Patient { get; set; }
        public string RegionCode { get; set; }
        public string AslCode { get; set; }
    }
}
