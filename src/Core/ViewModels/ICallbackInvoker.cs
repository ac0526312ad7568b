/*
 * Exposes a settable callback listener for results of type T.
 */
namespace cyriLia.Certificati.Core.ViewModels {

	public interface ICallbackInvoker<T> {
		ICallbackListener<T> Callback { get; set; }
	}
}
