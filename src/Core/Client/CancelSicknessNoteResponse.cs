/*
 * Holds the cancellation id and receipt time returned by the service.
 */
namespace cyriLia.Certificati.Core.Client
{
	using System;
	using System.Xml.Serialization;
	
	public class CancelSicknessNoteResponse
    {
	    public string IdAnnullamento { get; set; }
	    public DateTime DataRicezione { get; set; }
    }

}
