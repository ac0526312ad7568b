namespace cyriLia.Certificati {
	/// <summary>
	/// Defines the contract for application service and all the derived services.
	/// </summary>
	public interface IDeviceService { }
}
