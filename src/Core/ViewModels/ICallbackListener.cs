/*
 * Holds a settable return value of type T for a callback.
 */
namespace cyriLia.Certificati.Core.ViewModels {
	public interface ICallbackListener<T> {
		T ReturnValue { get; set; }
	}
}
