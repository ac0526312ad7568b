/*
 * Holds the certificate id and receipt time returned after sending.
 */
namespace cyriLia.Certificati.Core.Client
{
	using System;
    
	public class SendSicknessNoteResponse
    {
		public string IdCertificato { get; set; }		
		public DateTime ReceiptDate { get; set; }
    }

}
