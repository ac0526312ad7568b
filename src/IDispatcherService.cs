namespace cyriLia.Certificati
{
	using System;

	/// <summary>
	/// Defines the contract for the service which is responsible to dispatch actions in the context of the application's main thread.
	/// </summary>
	public interface IDispatcherService : IDeviceService
	{
		/// <summary>
		/// Dispatches an action to be run in the context of application's main thread.
		/// </summary>
		/// <param name="action">The action to dispatch.</param>
		void Dispatch(System.Action action);
	}
}
