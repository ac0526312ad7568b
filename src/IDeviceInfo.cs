namespace cyriLia.Certificati {
	/// <summary>
	/// Defines the contract for the service which is responsible to provide the device-specific information.
	/// </summary>
	public interface IDeviceInfo : IDeviceService {
		/// <summary>
		/// Gets device id attribute to be used for MEF update
		/// </summary>
		string DeviceId { get; }

		/// <summary>
		/// Gets the device name.
		/// </summary>
		string DeviceName { get; }

		/// <summary>
		/// Gets the application name.
		/// </summary>
		string ApplicationName { get; }

		/// <summary>
		/// Gets the application code.
		/// </summary>
		string ApplicationCode { get; }

		/// <summary>
		/// Gets the application version.
		/// </summary>
		string ApplicationVersion { get; }

		/// <summary>
		/// Gets the archive ID.
		/// </summary>
		string ArchiveId { get; }

		/// <summary>
		/// Gets the OS name.
		/// </summary>
		string OS { get; }

		/// <summary>
		/// Gets the OS version.
		/// </summary>
		string OSVersion { get; }

		/// <summary>
		/// Gets the OS architecture.
		/// </summary>
		string OSArchitecture { get; }
	}
}
