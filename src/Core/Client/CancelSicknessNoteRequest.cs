/*
 * Carries the protocol id, patient, and region and Asl codes for a cancellation call.
 */
namespace cyriLia.Certificati.Core.Client
{
	using System.Xml.Serialization;
	using cyriLia.Certificati.Core.Model;

    public class CancelSicknessNoteRequest
    {
        public string ProtocolId { get; set; }
        public Patient Patient { get; set; }
        public string RegionCode { get; set; }
        public string AslCode { get; set; }
    }
}
