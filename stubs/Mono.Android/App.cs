// Stand-in for the Android host (Mono.Android): Android.App - the Application with its activity
// lifecycle callbacks, and activities: started from Intents onto one task stack, their
// lifecycle, results, dialogs by id, options menus and action modes, and TabActivity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
		public bool Debuggable { get; set; }
		public string Icon { get; set; }
		public string Label { get; set; }
		public string Logo { get; set; }
		public string Theme { get; set; }
		public Type ManageSpaceActivity { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool ClearTaskOnLaunch { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
		public string DataPathPrefix { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}

	public class Application : ContextWrapper
	{
		private static Application current;
		private readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

		public Application()
		{
			current = this;
		}

		public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }

		/// <summary>The application context; a plain context before the app is created.</summary>
		public static Context Context
		{
			get { return (Context)current ?? AndroidHost.PlainContext; }
		}

		public override Context ApplicationContext { get { return this; } }

		public virtual void OnCreate() { }

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			callbacks.Add(callback);
		}

		internal static void Dispatch(Action<IActivityLifecycleCallbacks> action)
		{
			if (current != null)
				foreach (var callback in current.callbacks.ToArray())
					action(callback);
		}

		public interface IActivityLifecycleCallbacks
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityStarted(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityStopped(Activity activity);
			void OnActivitySaveInstanceState(Activity activity, Bundle outState);
			void OnActivityDestroyed(Activity activity);
		}
	}

	public enum ActionBarNavigationMode
	{
		Standard = 0,
		List = 1,
		Tabs = 2,
	}

	public class ActionBar : Java.Lang.Object
	{
		public ActionBarNavigationMode NavigationMode { get; set; }
		public bool HomeButtonEnabled { get; private set; }
		public bool DisplayHomeAsUp { get; private set; }

		public void SetHomeButtonEnabled(bool enabled) { HomeButtonEnabled = enabled; }
		/// <summary>
		/// Ignores its argument, unlike Android, where it shows or hides the home icon in the
		/// action bar.
		/// </summary>
		public void SetDisplayShowHomeEnabled(bool showHome) { }
		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { DisplayHomeAsUp = showHomeAsUp; }
		/// <summary>
		/// Ignores the resource, unlike Android, which sets it as the action bar's icon.
		/// </summary>
		public void SetIcon(int resId) { }
	}

	public class Activity : ContextWrapper
	{
		internal enum State { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

		private Window window;
		private string title;
		private Intent intent;
		private readonly Dictionary<int, Dialog> managedDialogs = new Dictionary<int, Dialog>();

		internal State LifecycleState = State.Initialized;
		internal Activity ResultTo;
		internal int RequestCode = -1;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal readonly List<Action> PendingResults = new List<Action>();
		internal Menu OptionsMenu;
		internal ActionMode CurrentActionMode;
		internal bool NoHistory;

		private readonly ActionBar actionBar = new ActionBar();

		public Activity()
		{
			LayoutInflater = new LayoutInflater(this);
			MenuInflater = new MenuInflater(this);
		}

		public Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }

		public Application Application { get { return (Application)Application.Context; } }

		public Activity Parent { get; internal set; }

		public Intent Intent
		{
			get { return intent; }
			set { intent = value; }
		}

		public Window Window
		{
			get
			{
				if (window == null)
					window = new Window(this, Parent == null);
				return window;
			}
		}

		/// <summary>A child activity (a tab's content) has no action bar of its own.</summary>
		public ActionBar ActionBar { get { return Parent == null ? actionBar : null; } }

		public LayoutInflater LayoutInflater { get; private set; }

		public MenuInflater MenuInflater { get; private set; }

		public ScreenOrientation RequestedOrientation { get; set; }

		internal bool IsFinishing;

		public string Title
		{
			get
			{
				if (title == null)
				{
					var attribute = GetType().GetCustomAttribute<ActivityAttribute>(false);
					title = !string.IsNullOrEmpty(attribute?.Label) ? attribute.Label : Manifest.Current.Label;
				}
				return title;
			}
		}

		// Lifecycle. Each base method tells the application's lifecycle callbacks, as Android does.

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
			Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
		}

		protected virtual void OnRestart() { }

		protected virtual void OnStart()
		{
			Application.Dispatch(c => c.OnActivityStarted(this));
		}

		protected virtual void OnResume()
		{
			Application.Dispatch(c => c.OnActivityResumed(this));
		}

		protected virtual void OnPostResume() { }

		protected virtual void OnPause()
		{
			Application.Dispatch(c => c.OnActivityPaused(this));
		}

		protected virtual void OnStop()
		{
			Application.Dispatch(c => c.OnActivityStopped(this));
		}

		protected virtual void OnDestroy()
		{
			Application.Dispatch(c => c.OnActivityDestroyed(this));
		}

		protected virtual void OnNewIntent(Intent intent) { }

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

		public virtual void OnBackPressed()
		{
			Finish();
		}

		internal void PerformCreate()
		{
			// The bundle passed is always null, so saved instance state is never given back,
			// unlike Android, which passes the saved state when it recreates an activity.
			OnCreate(null);
			LifecycleState = State.Created;
		}

		internal void PerformStart()
		{
			if (LifecycleState == State.Stopped)
				OnRestart();
			OnStart();
			LifecycleState = State.Started;
		}

		internal void PerformResume()
		{
			if (LifecycleState == State.Created || LifecycleState == State.Stopped)
				PerformStart();
			foreach (var result in PendingResults.ToArray())
				result();
			PendingResults.Clear();
			OnResume();
			LifecycleState = State.Resumed;
			OnPostResume();
			if (Parent == null && OptionsMenu == null)
				AndroidHost.Post(() => {
					if (OptionsMenu == null && LifecycleState == State.Resumed)
						CreateOptionsMenu();
				});
		}

		internal void PerformPause()
		{
			if (LifecycleState != State.Resumed)
				return;
			OnPause();
			LifecycleState = State.Paused;
		}

		internal void PerformStop()
		{
			PerformPause();
			if (LifecycleState != State.Paused && LifecycleState != State.Started)
				return;
			OnStop();
			LifecycleState = State.Stopped;
		}

		internal void PerformDestroy()
		{
			if (LifecycleState == State.Destroyed)
				return;
			PerformStop();
			if (CurrentActionMode != null)
				CurrentActionMode.Finish();
			OnDestroy();
			LifecycleState = State.Destroyed;
			AndroidHost.Forget(this);
		}

		internal void DeliverResult(int requestCode, Result resultCode, Intent data)
		{
			OnActivityResult(requestCode, resultCode, data);
		}

		internal void NewIntent(Intent newIntent)
		{
			OnNewIntent(newIntent);
		}

		// Content

		public void SetContentView(int layoutResID)
		{
			Window.SetContentView(LayoutInflater.Inflate(layoutResID, null));
			OnContentChanged();
		}

		public void SetContentView(View view)
		{
			Window.SetContentView(view);
			OnContentChanged();
		}

		public virtual void OnContentChanged() { }

		public View FindViewById(int id)
		{
			return Window.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		// Navigation

		public override void StartActivity(Intent intent)
		{
			StartActivityForResult(intent, -1);
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			AndroidHost.Post(() => AndroidHost.Launch(intent, this, requestCode));
		}

		public void SetResult(Result resultCode)
		{
			SetResult(resultCode, null);
		}

		public void SetResult(Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public void Finish()
		{
			// A child activity (a tab's content) finishes its parent, as finishFromChild does.
			if (Parent != null)
			{
				Parent.Finish();
				return;
			}
			if (IsFinishing)
				return;
			IsFinishing = true;
			AndroidHost.Post(() => AndroidHost.Finish(this));
		}

		/// <summary>
		/// Does nothing in this stub, while Android uses the two animations for the next activity
		/// transition.
		/// </summary>
		public void OverridePendingTransition(int enterAnim, int exitAnim) { }

		public void RunOnUiThread(Action action)
		{
			if (Looper.MainLooper.IsCurrentThread)
				action();
			else
				AndroidHost.Post(action);
		}

		// Managed dialogs: created once per id and cached, as showDialog does.

		protected virtual Dialog OnCreateDialog(int id)
		{
			return null;
		}

		protected virtual Dialog OnCreateDialog(int id, Bundle args)
		{
			return OnCreateDialog(id);
		}

		public void ShowDialog(int id)
		{
			Dialog dialog;
			if (!managedDialogs.TryGetValue(id, out dialog))
			{
				dialog = OnCreateDialog(id, null);
				if (dialog == null)
					return;
				managedDialogs[id] = dialog;
			}
			// The cached dialog is shown with no OnPrepareDialog step, unlike Android's
			// showDialog, which calls onPrepareDialog before every show.
			dialog.Show();
		}

		// Options menu and action modes

		public virtual bool OnCreateOptionsMenu(IMenu menu)
		{
			return Parent != null ? Parent.OnCreateOptionsMenu(menu) : true;
		}

		public virtual bool OnPrepareOptionsMenu(IMenu menu)
		{
			return Parent != null ? Parent.OnPrepareOptionsMenu(menu) : true;
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return Parent != null ? Parent.OnOptionsItemSelected(item) : false;
		}

		internal void CreateOptionsMenu()
		{
			var menu = new Menu();
			OptionsMenu = OnCreateOptionsMenu(menu) && OnPrepareOptionsMenu(menu) ? menu : new Menu();
		}

		public ActionMode StartActionMode(ActionMode.ICallback callback)
		{
			if (CurrentActionMode != null)
				CurrentActionMode.Finish();
			var mode = new ActionMode(this, callback);
			if (!callback.OnCreateActionMode(mode, mode.Menu))
				return null;
			callback.OnPrepareActionMode(mode, mode.Menu);
			CurrentActionMode = mode;
			return mode;
		}
	}

	public class ActivityGroup : Activity
	{
		public LocalActivityManager LocalActivityManager { get; private set; }

		public ActivityGroup()
		{
			LocalActivityManager = new LocalActivityManager(this);
		}

		protected override void OnResume()
		{
			base.OnResume();
			LocalActivityManager.DispatchResume();
		}

		protected override void OnPause()
		{
			base.OnPause();
			LocalActivityManager.DispatchPause();
		}

		protected override void OnStop()
		{
			base.OnStop();
			LocalActivityManager.DispatchStop();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			LocalActivityManager.DispatchDestroy();
		}
	}

	/// <summary>Runs the child activities embedded in an ActivityGroup (a tab's content).</summary>
	public class LocalActivityManager : Java.Lang.Object
	{
		private readonly Activity parent;
		private readonly Dictionary<string, Activity> children = new Dictionary<string, Activity>();
		private Activity current;

		internal LocalActivityManager(Activity parent)
		{
			this.parent = parent;
		}

		public Activity CurrentActivity { get { return current; } }

		public Window StartActivity(string id, Intent intent)
		{
			Activity child;
			// A child already started under this id is reused even when the new intent differs,
			// unlike Android, which destroys it and starts a new one in that case unless the
			// intent's flags ask for reuse.
			if (!children.TryGetValue(id, out child))
			{
				child = AndroidHost.Instantiate(intent);
				child.Parent = parent;
				children[id] = child;
				child.PerformCreate();
			}
			if (current != null && current != child)
				current.PerformPause();
			current = child;
			if (parent.LifecycleState == Activity.State.Resumed)
				child.PerformResume();
			return child.Window;
		}

		internal void DispatchResume()
		{
			if (current != null)
				current.PerformResume();
		}

		internal void DispatchPause()
		{
			if (current != null)
				current.PerformPause();
		}

		internal void DispatchStop()
		{
			foreach (var child in children.Values)
				child.PerformStop();
		}

		internal void DispatchDestroy()
		{
			foreach (var child in children.Values)
				child.PerformDestroy();
		}
	}

	public class TabActivity : ActivityGroup
	{
		private TabHost tabHost;

		public TabHost TabHost
		{
			get
			{
				if (tabHost == null)
				{
					// No content of its own: the default tab host layout (tab widget over content).
					var host = new TabHost(this) { Id = Android.Resource.Id.Tabhost };
					var column = new LinearLayout(this) { Orientation = Orientation.Vertical };
					column.AddView(new TabWidget(this) { Id = Android.Resource.Id.Tabs });
					column.AddView(new FrameLayout(this) { Id = Android.Resource.Id.Tabcontent });
					host.AddView(column);
					SetContentView(host);
				}
				return tabHost;
			}
		}

		public override void OnContentChanged()
		{
			base.OnContentChanged();
			tabHost = FindViewById<TabHost>(Android.Resource.Id.Tabhost);
			if (tabHost == null)
				throw new Java.Lang.Exception("Your content must have a TabHost whose id attribute is 'android.R.id.tabhost'");
			tabHost.Setup(LocalActivityManager);
		}
	}
}
