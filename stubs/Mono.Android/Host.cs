// Stand-in for the Android host (Mono.Android): the host's own side - the task stack of
// activities, the shown dialogs and toasts, the intents handed to other apps and the broadcast
// receivers. The console device (and tests) drive the app through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public static class AndroidHost
	{
		private class Registration
		{
			public Context Owner;
			public BroadcastReceiver Receiver;
			public IntentFilter Filter;
			public string Permission;
		}

		private static readonly List<Registration> receivers = new List<Registration>();

		/// <summary>The folder holding the app's output (its Droid/Resources and Droid/Assets).</summary>
		public static string BaseDirectory = AppContext.BaseDirectory;

		/// <summary>The app's private files folder (FilesDir).</summary>
		public static string DataDirectory = Path.GetFullPath("device-data");

		internal static string ResourceDirectory { get { return Path.Combine(BaseDirectory, "Droid"); } }

		internal static readonly Context PlainContext = new Context();

		/// <summary>The task's activities, the top one last.</summary>
		public static readonly List<Activity> Stack = new List<Activity>();

		/// <summary>The dialogs on screen, the top one last.</summary>
		public static readonly List<Dialog> Dialogs = new List<Dialog>();

		/// <summary>Toasts shown since the host last took them.</summary>
		public static readonly List<string> Toasts = new List<string>();

		/// <summary>Intents no activity of the app handles: handed to another app (dialer, mail, maps, browser).</summary>
		public static readonly List<Intent> HandedOn = new List<Intent>();

		public static bool InBackground { get; private set; }

		public static Activity TopActivity { get { return Stack.LastOrDefault(); } }

		static AndroidHost()
		{
			Looper.WaitingForUser = () => Dialogs.Any(d => !(d is ProgressDialog));
			Looper.ShowingProgress = () => Dialogs.Any(d => d is ProgressDialog);
		}

		public static Looper MainLooper { get { return Looper.MainLooper; } }

		internal static void Post(Action action)
		{
			new Handler(Looper.MainLooper).Post(action);
		}

		/// <summary>Creates the [Application] class through its (IntPtr, JniHandleOwnership) constructor and runs OnCreate. Call on the main looper.</summary>
		public static Application CreateApplication(Type applicationType)
		{
			var application = (Application)Activator.CreateInstance(applicationType, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions,
				null, new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
			application.OnCreate();
			return application;
		}

		internal static Activity Instantiate(Intent intent)
		{
			var activity = (Activity)Activator.CreateInstance(intent.Component, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions, null, null, null);
			activity.Intent = intent;
			return activity;
		}

		/// <summary>Starts the activity an intent names, as the activity manager does. Call on the main looper.</summary>
		public static void Launch(Intent intent, Activity caller, int requestCode)
		{
			if (intent.Component == null)
			{
				HandedOn.Add(intent);
				return;
			}
			if (!typeof(Activity).IsAssignableFrom(intent.Component))
				throw new ActivityNotFoundException("Unable to find explicit activity class " + intent.Component.FullName);

			var flags = intent.Flags;
			var top = TopActivity;
			// Requests are applied in the order the app made them, so an activity whose finish()
			// came after this start is still here, as the activity manager sees it.
			var existing = Stack.LastOrDefault(a => a.GetType() == intent.Component);
			var cleared = new List<Activity>();

			if (flags.HasFlag(ActivityFlags.ClearTask))
				cleared.AddRange(Stack);
			else if (flags.HasFlag(ActivityFlags.ClearTop) && existing != null)
				cleared.AddRange(Stack.Skip(Stack.IndexOf(existing)));
			else if (flags.HasFlag(ActivityFlags.ReorderToFront) && existing != null)
			{
				existing.PerformPause();
				if (existing != top)
				{
					top.PerformPause();
					Stack.Remove(existing);
					Stack.Add(existing);
				}
				existing.NewIntent(intent);
				if (!InBackground)
					existing.PerformResume();
				if (existing != top)
					StopCovered(top);
				return;
			}

			var activity = Instantiate(intent);
			var attribute = intent.Component.GetCustomAttribute<ActivityAttribute>(false);
			activity.NoHistory = (attribute != null && attribute.NoHistory) || flags.HasFlag(ActivityFlags.NoHistory);
			if (requestCode >= 0 && caller != null)
			{
				activity.ResultTo = caller;
				activity.RequestCode = requestCode;
			}

			if (top != null)
				top.PerformPause();
			foreach (var old in cleared)
			{
				old.IsFinishing = true;
				Stack.Remove(old);
			}
			Stack.Add(activity);
			activity.PerformCreate();
			if (!activity.IsFinishing && !InBackground)
				activity.PerformResume();
			if (top != null && !cleared.Contains(top))
				StopCovered(top);
			foreach (var old in cleared)
				old.PerformDestroy();
		}

		/// <summary>An activity no longer seen stops; a no-history one is finished.</summary>
		private static void StopCovered(Activity activity)
		{
			activity.PerformStop();
			if (activity.NoHistory && !activity.IsFinishing)
			{
				activity.IsFinishing = true;
				Finish(activity);
			}
		}

		internal static void Finish(Activity activity)
		{
			if (!Stack.Contains(activity))
				return;
			var wasTop = activity == TopActivity;
			activity.PerformPause();
			Stack.Remove(activity);

			var to = activity.ResultTo;
			if (to != null && activity.RequestCode >= 0 && to.LifecycleState != Activity.State.Destroyed)
			{
				var requestCode = activity.RequestCode;
				var resultCode = activity.ResultCode;
				var data = activity.ResultData;
				if (to.LifecycleState == Activity.State.Resumed)
					to.DeliverResult(requestCode, resultCode, data);
				else
					to.PendingResults.Add(() => to.DeliverResult(requestCode, resultCode, data));
			}

			if (wasTop && TopActivity != null && !InBackground)
				TopActivity.PerformResume();
			activity.PerformDestroy();
		}

		/// <summary>The back key: cancels a cancelable dialog, ends an action mode, or goes to the activity.</summary>
		public static void Back()
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog != null)
			{
				if (dialog.Cancelable)
					dialog.Cancel();
				return;
			}
			var top = TopActivity;
			if (top == null || InBackground)
				return;
			if (top.CurrentActionMode != null)
				top.CurrentActionMode.Finish();
			else
				top.OnBackPressed();
		}

		/// <summary>The home key: the app goes to the background (its top activity stops).</summary>
		public static void Home()
		{
			if (InBackground)
				return;
			InBackground = true;
			if (TopActivity != null)
				StopCovered(TopActivity);
		}

		/// <summary>The app comes back to the foreground: its top activity restarts and resumes.</summary>
		public static void Resume()
		{
			if (!InBackground)
				return;
			InBackground = false;
			if (TopActivity != null)
				TopActivity.PerformResume();
		}

		/// <summary>The action bar's home button, as a menu item.</summary>
		public static readonly Android.Views.IMenuItem HomeItem = new Android.Views.MenuItem { ItemId = Android.Resource.Id.Home, Title = "home" };

		public static IEnumerable<Android.Views.IMenuItem> OptionsMenuItems(Activity activity)
		{
			return activity.OptionsMenu?.Items ?? Enumerable.Empty<Android.Views.IMenuItem>();
		}

		public static bool HasActionMode(Activity activity)
		{
			return activity.CurrentActionMode != null;
		}

		public static IEnumerable<Android.Views.IMenuItem> ActionModeItems(Activity activity)
		{
			return activity.CurrentActionMode?.Menu.Items ?? Enumerable.Empty<Android.Views.IMenuItem>();
		}

		public static void ClickActionModeItem(Activity activity, Android.Views.IMenuItem item)
		{
			activity.CurrentActionMode?.Click(item);
		}

		/// <summary>
		/// Ends the task as the system does when the app is closed: every activity is destroyed,
		/// the top one first, and nothing of it is left on screen or waiting, so the app can be
		/// started again in the same process.
		/// </summary>
		public static void FinishAll()
		{
			while (TopActivity != null)
			{
				var top = TopActivity;
				top.IsFinishing = true;
				Stack.Remove(top);
				top.PerformDestroy();
			}
			Dialogs.Clear();
			Toasts.Clear();
			HandedOn.Clear();
			receivers.Clear();
			InBackground = false;
			Looper.MainLooper.ForgetOperations();
		}

		/// <summary>Drops what a destroyed activity left: its receivers and its windows (dialogs).</summary>
		internal static void Forget(Activity activity)
		{
			receivers.RemoveAll(r => r.Owner == activity);
			Dialogs.RemoveAll(d => d.Context == activity);
		}

		internal static void RegisterReceiver(Context owner, BroadcastReceiver receiver, IntentFilter filter, string permission)
		{
			receivers.RemoveAll(r => r.Receiver == receiver);
			receivers.Add(new Registration { Owner = owner, Receiver = receiver, Filter = filter, Permission = permission });
		}

		internal static void UnregisterReceiver(BroadcastReceiver receiver)
		{
			if (receivers.RemoveAll(r => r.Receiver == receiver) == 0)
				throw new ArgumentException("Receiver not registered: " + receiver);
		}

		/// <summary>
		/// Delivered after the current message to the receivers whose filter has the action and
		/// whose permission, if any, the app (the only sender here) asks for in its manifest.
		/// </summary>
		internal static void SendBroadcast(Intent intent)
		{
			var targets = receivers.Where(r => r.Filter.HasAction(intent.Action)
				&& (r.Permission == null || Android.Content.PM.Manifest.Current.Permissions.Contains(r.Permission))).ToList();
			Post(() => {
				foreach (var target in targets)
					if (receivers.Contains(target))
						target.Receiver.OnReceive(target.Owner, intent);
			});
		}
	}
}
