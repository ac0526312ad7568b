/*
 * Gives each screen a generic Android activity base that creates its view model, subscribes to the
 * view model's PropertyChanged and routes each change by property name to one action stored in
 * PropertyObserver. OnCreate registers actions for HasError and IsLoading, so an error becomes an
 * alert dialog and loading toggles a spinner kept per activity in the static Progress class.
 * Navigation arguments are fetched from ApplicationController under the intent's "PageIdentifier"
 * extra and released in OnDestroy. A subclass that registers HasError or IsLoading again replaces
 * the base action, since only one action is kept per name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using cyriLia.Certificati.Core.ViewModels;

using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Content.PM;

namespace cyriLia.Certificati.Droid.Activities
{
    [Activity (Label = "")]
    public class ActivityBase<TModel> : Activity where TModel : ViewModelBase, new()
    {
        /// <summary>
        /// One observer per activity; it holds the name-to-action map and is the handler subscribed
        /// to the assigned view model.
        /// </summary>
        private PropertyObserver observer = new PropertyObserver();
        public const int ShowError = 2;

        private TModel _viewModel;

        public ActivityBase()
        {
            // The new() constraint lets the base build the view model itself, so ViewModel is set
            // before OnCreate runs.
            ViewModel = new TModel();
        }

        public TModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                // Reassigning the same instance returns early so its PropertyChanged is not
                // subscribed a second time.
                if (value == _viewModel) { return; }

                _viewModel = value;
                _viewModel.PropertyChanged += observer.HandlePropertyChanged;
            }
        }

        /// <summary>
        /// Overridable dialog builder.
        /// </summary>
        /// <returns>The dialog builder.</returns>
        /// <param name="title">Title.</param>
        protected virtual AlertDialog.Builder GetDialogBuilder (string title)
		{
			// The dialog is built on the activity currently in front, not necessarily this one,
			// with a padded, centred custom title at text size 20.
			var activity = ApplicationController.Current.TopActivity;
			var titleView = new LinearLayout (activity);
			titleView.SetPadding (20, 20, 20, 20);
			titleView.SetGravity (GravityFlags.Center);
			var titleTextView = new StyledTextView (activity);
			titleTextView.TextSize = 20;
			titleTextView.Text = title;
			titleView.AddView (titleTextView);
			var alert = new AlertDialog.Builder (activity);
			alert.SetCustomTitle (titleView);
			return alert;
		}

        protected override void OnCreate(Bundle bundle)
        {
            // Window features must be requested before content is added, so this comes before
            // base.OnCreate and any SetContentView in subclasses.
            Window.RequestFeature(WindowFeatures.ActionBar);

            base.OnCreate(bundle);

			// il change di orientamento porta a gestire l'activity con il ciclo di vita completo, ma di lasciare funzionante il metodo GetNavigationArgument <T>
			RequestedOrientation = ScreenOrientation.Portrait;

			if (this.ActionBar != null) {
				ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
				ActionBar.SetHomeButtonEnabled (true);
                ActionBar.SetDisplayShowHomeEnabled (true);
                ActionBar.SetIcon(Resource.Drawable.titlehisalute);
			}

			// The lambda is turned into the name "HasError", so this action runs whenever
			// PropertyChanged reports that name.
			RegisterObserver(vm => vm.HasError, () => ViewModel_HasError());

			RegisterObserver(vm => vm.IsLoading, () => ViewModel_IsLoadingChanged());
        }

        private void ViewModel_HasError()
        {
            // Only a true HasError goes on; any other value returns without showing anything.
            if (ViewModel.HasError != true) { return; }

            // A subclass can set Cancel in OnBeforeErrorHandling to suppress the dialog;
            // OnAfterErrorHandling then runs at once, otherwise only after OK is tapped.
            var e = new CancelEventArgs();
            OnBeforeErrorHandling(e);
            if (e.Cancel == false)
            {
                ShowCustomDialog(ShowError);
            }
            else
            {
                OnAfterErrorHandling();
            }
        }

        protected virtual void OnBeforeErrorHandling(CancelEventArgs e) { }

        protected virtual void OnAfterErrorHandling() { }

        protected virtual void OnLoading()
        {
            // The spinner is keyed by this activity, so repeated true values reuse one dialog and
            // only change its message.
            if (ViewModel.IsLoading.Value == true)
            {
                Progress.Show(this, ViewModel.LoadingMessage);
            }
            else
            {
                Progress.Dismiss(this);
            }
        }

        private void ViewModel_IsLoadingChanged()
        {
            // IsLoading is nullable; null means neither show nor dismiss.
            if (ViewModel.IsLoading == null) { return; }

            OnLoading();
        }

        /// <summary>
        /// Shows the custom dialog. See OnCreateDialog for the definition of dialogs that can be customized.
        /// </summary>
        /// <param name="id">Dialog ID.</param>
        public void ShowCustomDialog (int id)
		{
			// Any id other than ShowError leaves alert null, so nothing is shown.
			AlertDialog.Builder alert = null;

			switch (id) {
			case ShowError:
				alert = GetDialogBuilder ("Certificati");
				alert.SetMessage (ViewModel.ErrorMessage);
				// OK reports the dialog id and the pressed button to CustomDialogClosed before the
				// after-error hook runs.
				alert.SetPositiveButton ("OK", (s, args) => {
					CustomDialogClosed (id, args.Which);
					OnAfterErrorHandling ();
				});
				break;
			}

			if (alert != null) {
                alert.Show();
			}
		}

		protected virtual void CustomDialogClosed(int id, int which)
		{
		}

        /// <summary>
        /// This is the dialog path Android uses for managed dialogs by id; it builds the same error
        /// dialog with a do-nothing OK and returns null for unknown ids.
        /// </summary>
        protected override Dialog OnCreateDialog(int id, Bundle bundle)
        {
			switch (id) {
			case ShowError:
				var builder = GetDialogBuilder ("Certificati");
				builder.SetMessage (ViewModel.ErrorMessage);
                builder.SetPositiveButton("OK", (s, args) => { });
                return builder.Create();
			default:
				return null;
			}
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The same identifier used by GetNavigationArgument keys the stored arguments, which
            // are released once the activity is destroyed.
            var identifier = Intent.GetStringExtra("PageIdentifier");
            ApplicationController.Current.CleanUpArguments(identifier);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            LayoutInflater.Factory = new LayoutInflaterFactory();

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The action bar home icon is handled like the back key, and the item is still
                // passed on to the base.
                case Android.Resource.Id.Home:
                    OnBack();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Request code 2 is the one AccessCodeActivity is started with; a cancelled result for
            // that code closes this screen as well.
            if (resultCode == Result.Canceled && requestCode == 2)
            {
                this.Finish();
            }
        }

        public override void OnBackPressed()
        {
            // The base call finishes the activity first; the view model's GoBack runs afterwards.
            base.OnBackPressed();

            OnBack();
        }

        protected virtual void OnBack()
        {
            ViewModel.GoBack();
        }

        protected virtual void DisableBackButton() {
            
			this.ActionBar.SetDisplayShowHomeEnabled (false);
			this.ActionBar.SetDisplayHomeAsUpEnabled (false);
			this.ActionBar.SetHomeButtonEnabled (false);
        }

		#region Helper Functions

		public T GetNavigationArgument <T> (string name)
		{
			// Arguments are not carried in the intent itself; only the identifier is, and the
			// values come from ApplicationController.
			var identifier = Intent.GetStringExtra ("PageIdentifier");
			return ApplicationController.Current.GetArgument <T> (identifier, name);
		}

		public T GetNavigationReturnArgument <T> (Intent returningIntent, string name)
		{
			// A result intent carries its own identifier under a different extra than the page's.
			var identifier = returningIntent.GetStringExtra ("ReturnArgumentIdentifier");
			return ApplicationController.Current.GetArgument <T> (identifier, name);
		}

		#endregion

		#region PropertyObserver
		protected void RegisterObserver(string propertyName, Action executor)
        {
            observer.RegisterObserver(propertyName, executor);
        }

        /// <summary>
        /// Subclasses name the property with a lambda; it is reduced to the property name string.
        /// </summary>
        protected void RegisterObserver(Expression<Func<TModel, object>> property, Action executor)
        {
            observer.RegisterObserver(property, executor);
        }
        #endregion
    }

    public class PropertyObserver
    {
        /// <summary>
        /// One action per property name; a later registration overwrites an earlier one.
        /// </summary>
        private Dictionary<string, Action> _handlers = new Dictionary<string, Action>();

        public void RegisterObserver(string propertyName, Action executor)
        {
            if (_handlers.ContainsKey(propertyName))
            {
                _handlers[propertyName] = executor;
            }
            else
            {
                _handlers.Add(propertyName, executor);
            }
        }

        public void RegisterObserver<TModel>(Expression<Func<TModel, object>> property, Action executor)
        {
            // A value-type property boxed to object arrives wrapped in a Convert UnaryExpression,
            // e.g. vm => vm.IsValidationFailed, so the member is taken from its operand.
            var propertyExpression = property.Body as MemberExpression;
            if (propertyExpression == null)
            {
                var unaryExpression = (property.Body as UnaryExpression);
                propertyExpression = unaryExpression.Operand as MemberExpression;
            }

            var propertyInfo = propertyExpression.Member as System.Reflection.PropertyInfo;
            // Members that are not properties, such as fields, are ignored without registering.
            if (propertyInfo != null)
            {
                this.RegisterObserver(propertyInfo.Name, executor);
            }
        }

        public void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Invoke(e.PropertyName);
        }

        public void Invoke(string propertyName)
        {
            // Names with no registered action are ignored.
            if (_handlers.ContainsKey(propertyName))
            {
                _handlers[propertyName]();
            }
        }
    }

    public static class Progress
    {
        /// <summary>
        /// Static map from activity to its spinner; an entry lives from the first Show until
        /// Dismiss removes it, after which the next Show builds a new dialog.
        /// </summary>
        private static IDictionary<Context, ProgressDialog> progressDictionary
            = new Dictionary<Context, ProgressDialog>();

        public static void Show(Context context, string message)
        {
            if (!progressDictionary.ContainsKey(context))
            {
                var progress = new ProgressDialog(context);
                progress.SetCancelable(false);
                progress.Indeterminate = true;
                progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                progress.SetMessage(message);
                progressDictionary.Add(context, progress);
            }
            else
            {
                progressDictionary[context].SetMessage(message);
            }

            // Context must be an Activity for the cast; showing through RunOnUiThread lets Show be
            // called off the UI thread.
            var dialog = progressDictionary[context];
            ((Activity)context).RunOnUiThread(() => dialog.Show());
        }

        public static void Dismiss(Context context)
        {
            if (progressDictionary.ContainsKey(context))
            {
                var dialog = progressDictionary[context];
                ((Activity)context).RunOnUiThread(() => dialog.Dismiss());
                // The entry is removed at once while the dismiss itself is only queued on the UI
                // thread.
                progressDictionary.Remove(context);
            }
        }
    }
}
