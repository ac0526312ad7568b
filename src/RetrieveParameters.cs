/*
 * Groups practitioner id, status, a published date range and a relative address into one value.
 */
namespace cyriLia.Certificati {
	public struct RetrieveParameters {
		public string PractitionerId;
		public string Status;
		public System.DateTime PublishedMin ;
		public System.DateTime PublishedMax ;
		public string RelativeAddress;
	}
}
