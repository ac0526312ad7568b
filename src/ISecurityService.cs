namespace cyriLia.Certificati {
	/// <summary>
	/// Defines the contract for the service which provides application access code retrieval and validation.
	/// </summary>
	public interface ISecurityService : IDeviceService {
		/// <summary>
		/// Determines whether the access code is already set on the device.
		/// </summary>
		bool HasAccessCode();

		/// <summary>
		/// Determines whether the specified access code is valid.
		/// </summary>
		/// <param name="accessCode">The access code to validate.</param>
		bool IsAccessCodeValid(string accessCode);

		/// <summary>
		/// Sets the access code.
		/// </summary>
		/// <param name="accessCode">The new access code to set.</param>
		void SetAccessCode(string accessCode);

		/// <summary>
		/// Gets the application access code.
		/// </summary>
		string GetAccessCode();
	}
}
