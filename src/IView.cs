namespace cyriLia.Certificati {
	using System.Collections.Generic;
	using cyriLia.Certificati.Core.ViewModels;

	/// <summary>
	/// A view receives its navigation arguments through this method as a dictionary keyed by the
	/// names in Pages.Arguments.
	/// </summary>
	public interface IView {
		void SetNavigationArguments(IDictionary<string, object> arguments);
	}

	/// <summary>
	/// Defines the contract for the view which is based on particular view model.
	/// </summary>
	/// <typeparam name="TModel">The type of the view model the view is based on.</typeparam>
	public interface IView<TModel> : IView where TModel : ViewModelBase {
		/// <summary>
		/// Gets or sets the view model the view should display.
		/// </summary>
		TModel ViewModel { get; set; }
	}
}
