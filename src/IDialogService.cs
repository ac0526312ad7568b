namespace cyriLia.Certificati {
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// Defines the contract for the service which is responsible to provide the device-specific modal dialog mechanism.
	/// </summary>
	public interface IDialogService : IDeviceService {
		/// <summary>
		/// Asks the user to chose from the specified two options.
		/// </summary>
		/// <param name="title">The title to be displayed in the dialog.</param>
		/// <param name="message">The message to be displayed in the dialog.</param>
		/// <param name="button1Text">The first option text.</param>
		/// <param name="button2Text">The second option text.</param>
		Task<MessagingResult> Ask(string title, string message, string button1Text, string button2Text);

		/// <summary>
		/// Informs the user with the specified message.
		/// </summary>
		/// <param name="title">The title to be displayed in the dialog.</param>
		/// <param name="message">The message to be displayed in the dialog.</param>
		/// <param name="buttonText">The information acknowledement button text.</param>
		Task<MessagingResult> Inform(string title, string message, string buttonText);
	}

	/// <summary>
	/// The result of the messaging service operation
	/// </summary>
	[Flags]
	public enum MessagingResult {
		/// <summary>
		/// The second options was chosen.
		/// </summary>
		Button2, // = default value

		/// <summary>
		/// The first option was chosen.
		/// </summary>
		Button1
	}
}
