/*
 * Base for view models: it raises PropertyChanged and offers two ways to store property values. A
 * derived property either keeps its own backing field and calls OnPropertyChanged, or calls the
 * nameless Get and Set, which keep values in a per-instance dictionary keyed by property name.
 * That name is found by walking the call stack for the nearest get_ or set_ accessor, so these
 * helpers work only when called from inside a property accessor. The class also holds the shared
 * error, loading and practitioner state.
 */
using System.ComponentModel;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Model;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Keyed by property name. A missing key reads as default(T), for example null for string
        /// or bool?.
        /// </summary>
        private IDictionary<string, object> properties = new Dictionary<string, object>();

        protected T Get<T>()
        {
            return this.Get<T>(GetPropertyName());
        }

        protected void Set<T>(T value)
        {
            var propertyName = this.GetPropertyName();

            var oldValue = this.Get<T>(propertyName);

            // An equal value raises nothing, so setting ServerHost to its current string does
            // nothing.
            if (EqualityComparer<T>.Default.Equals(oldValue, value))
                return;

            this.Set<T>(propertyName, value);
            OnPropertyChanged(propertyName);
        }

        private T Get<T>(string propertyName)
        {
            if (!properties.ContainsKey(propertyName))
                return default(T);

            // The cast throws InvalidCastException if the same name was stored under another type.
            return (T)properties[propertyName];
        }

        private void Set<T>(string propertyName, T value)
        {
            if (!properties.ContainsKey(propertyName))
               properties.Add(propertyName, value);  
            else
                properties[propertyName] = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string GetPropertyName()
        {
            // Takes the innermost frame whose method name starts with set_ or get_ and strips the
            // prefix, so set_ServerHost gives ServerHost. If no accessor is on the stack the
            // result is an empty string.
            var frames = new StackTrace().GetFrames();
            var accessorName = frames.Select(f => f.GetMethod().Name).FirstOrDefault(f => f.StartsWith("set_") || f.StartsWith("get_"));
            return (accessorName ?? "").Replace("set_", "").Replace("get_", "");
        }

        /// <summary>
        /// Takes the property name from the calling accessor, as the setters in this class do.
        /// </summary>
        protected virtual void OnPropertyChanged()
        {
            var propertyName = GetPropertyName();
            OnPropertyChanged(propertyName);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a call through null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

		protected virtual void ShowError(string message)
		{
			// The message is set before the flag, so a binding that reacts to HasError already
			// sees the new text.
			ErrorMessage = message;
			HasError = true;
		}

        public virtual void GoBack(IDictionary<string,object> arguments = null)
        {
            // Arguments may be null, which is the default.
            ApplicationController.Current.NavigateBack(arguments);
        }

        private bool? _isLoading;
        public bool? IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (value == _isLoading)
                    return;

                _isLoading = value;
                OnPropertyChanged();
            }
        }

        private bool? _hasError;
        public bool? HasError
        {
            get
            {
                return _hasError;
            }
            set
            {
                if (value == _hasError)
                    return;

                _hasError = value;
                OnPropertyChanged();
            }
        }

        string _ErrorMessage;
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                if (value == _ErrorMessage)
                    return;

                _ErrorMessage = value;
                OnPropertyChanged();
            }
        }

        private const string DefaultLoadingMessage = "caricamento in corso...";
        private string _loadingMessage;
        public string LoadingMessage
        {
            get
            {
                // Null or empty falls back to the default text. Setting an empty string still
                // stores it and notifies.
                if (string.IsNullOrEmpty(_loadingMessage))
                    return DefaultLoadingMessage;

                return _loadingMessage;
            }
            set
            {
                if (value == _loadingMessage)
                    return;

                _loadingMessage = value;
                OnPropertyChanged();
            }
        }

        Practitioner _practitioner;
        public Practitioner Practitioner
        {
            get
            {
                // Loaded from PractitionerManager on first access without raising PropertyChanged.
                // If Read returns null, every later access reads again.
                if (_practitioner == null)
                    _practitioner = new PractitionerManager().Read();

                return _practitioner;
            }
            set
            {
                if (value == _practitioner)
                    return;

                _practitioner = value;
                OnPropertyChanged();
            }
        }
    }
}
