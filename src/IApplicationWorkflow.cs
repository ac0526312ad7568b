namespace cyriLia.Certificati {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Defines the contract for the application workflow service, which should manage all the application's dialogs navigation and back.
	/// </summary>
	public interface IApplicationWorkflow : IDeviceService {
		/// <summary>
		/// Navigates to the dialog by the specified identifier using the specified dialog arguments.
		/// </summary>
		/// <param name="identifier">The unique dialog identifier to navigate to.</param>
		void NavigateTo(string identifier);

		/// <summary>
		/// Navigates to the dialog by the specified identifier using the specified dialog arguments.
		/// </summary>
		/// <param name="identifier">The unique dialog identifier to navigate to.</param>
		/// <param name="arguments">The arguments to initialize the navigated dialog with.</param>
		void NavigateTo(string identifier, IDictionary<string, object> arguments);

		/// <summary>
		/// Navigates to the dialog by the specified identifier using the specified dialog state and arguments.
		/// </summary>
		/// <param name="identifier">The unique dialog identifier to navigate to.</param>
		/// <param name="state">The dialog state to initial from.</param>
		/// <param name="arguments">The arguments to initialize the navigated dialog with.</param>
		void NavigateTo(string identifier, object state, IDictionary<string, object> arguments);

		/// <summary>
		/// Navigates backward to previously navigated dialog.
		/// </summary>
		void NavigateBack();

		/// <summary>
		/// Navigates backward to previously navigated dialog.
		/// </summary>
		/// <param name="arguments">The arguments to initialize the navigated dialog with.</param>
		void NavigateBack(IDictionary<string, object> arguments);

		/// <summary>
		/// Executes the specified action on the application's main thread.
		/// </summary>
		void RunOnMainThread(Action action);

		/// <summary>
		/// Retrieves the argument with the specified argument name from the corresponding handler.
		/// </summary>
		T GetArgument<T>(string handle, string name);

		/// <summary>
		/// Cleans the arguments associated with the dialog with the specified unique handle.
		/// </summary>
		void CleanUpArguments(string handle);
	}
}
