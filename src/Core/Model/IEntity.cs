namespace cyriLia.Certificati.Core.Model {
	using System.Xml.Linq;

	///<summary>
	/// Defines the contract for the mobile application's entity.
	///</summary>
	public interface IEntity {
		string Id { get; }

		/// <summary>
		/// Fills the entity from an XML element.
		/// </summary>
		void LoadFromXml(XElement entry);
	}
}
