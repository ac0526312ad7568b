// Stand-in for the Android host (Mono.Android): Android.Content - Context, Intent, broadcasts
// and SharedPreferences (kept as flat JSON name->value in the files folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0,
		WorldReadable = 1,
		WorldWriteable = 2,
		Append = 32768,
	}

	public class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater";
		public const string InputMethodService = "input_method";
		public const string ConnectivityService = "connectivity";

		public virtual Context ApplicationContext { get { return Application.Context; } }

		public virtual string PackageName { get { return Manifest.Current.Package; } }

		public virtual PackageManager PackageManager { get { return PackageManager.Instance; } }

		public virtual ApplicationInfo ApplicationInfo { get { return new ApplicationInfo(); } }

		public virtual AssetManager Assets { get { return AssetManager.Instance; } }

		public virtual Resources Resources { get { return Resources.System; } }

		/// <summary>The app's private files folder: the device's data folder.</summary>
		public virtual Java.IO.File FilesDir
		{
			get
			{
				Directory.CreateDirectory(AndroidHost.DataDirectory);
				return new Java.IO.File(AndroidHost.DataDirectory);
			}
		}

		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			// The mode argument is ignored, and the values go to name.json in the files folder,
			// unlike Android, which keeps each preferences file as XML under shared_prefs.
			return SharedPreferences.Open(name + ".json");
		}

		public virtual object GetSystemService(string name)
		{
			switch (name)
			{
				case LayoutInflaterService: return Android.Views.LayoutInflater.From(this);
				case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case ConnectivityService: return new Android.Net.ConnectivityManager();
			}
			return null;
		}

		/// <summary>
		/// This stub ignores defStyleAttr and defStyleRes, unlike Android, which also draws
		/// attribute values from the default style and the theme.
		/// </summary>
		public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
		{
			return new TypedArray(set, attrs);
		}

		public virtual void StartActivity(Intent intent)
		{
			AndroidHost.Post(() => AndroidHost.Launch(intent, null, -1));
		}

		public virtual void SendBroadcast(Intent intent)
		{
			AndroidHost.SendBroadcast(intent);
		}

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			AndroidHost.RegisterReceiver(this, receiver, filter, null);
			return null;
		}

		/// <summary>Only broadcasts from senders that hold broadcastPermission reach the receiver.</summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, string broadcastPermission, Android.OS.Handler scheduler)
		{
			// Both overloads return null, unlike Android, which returns a matching sticky
			// broadcast when there is one.
			AndroidHost.RegisterReceiver(this, receiver, filter, broadcastPermission);
			return null;
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			AndroidHost.UnregisterReceiver(receiver);
		}
	}

	public class ContextWrapper : Context
	{
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTask = 0x00008000,
		ReorderToFront = 0x00020000,
		ClearTop = 0x04000000,
		NewTask = 0x10000000,
		SingleTop = 0x20000000,
		NoHistory = 0x40000000,
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		private Bundle extras;

		public Intent() { }

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public string DataString { get { return Data?.ToString(); } }

		/// <summary>
		/// Setting data leaves Type as it was here, unlike Android, where setData clears the type
		/// and setType clears the data.
		/// </summary>
		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public string Type { get; private set; }

		/// <summary>The activity class this intent names; null when another app must handle it.</summary>
		public Type Component { get; set; }

		public ActivityFlags Flags { get; set; }

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetType(string type)
		{
			Type = type;
			return this;
		}

		private Intent Put(string name, object value)
		{
			if (extras == null)
				extras = new Bundle();
			extras.Values[name] = value;
			return this;
		}

		public Intent PutExtra(string name, string value) { return Put(name, value); }
		public Intent PutExtra(string name, string[] value) { return Put(name, value); }
		public Intent PutExtra(string name, bool value) { return Put(name, value); }

		public string GetStringExtra(string name) { return extras?.Get(name) as string; }
		public bool GetBooleanExtra(string name, bool defaultValue) { return extras?.Get(name) is bool v ? v : defaultValue; }

		/// <summary>A one-line description, as the device prints an intent handed to another app.</summary>
		public override string ToString()
		{
			var parts = new List<string>();
			if (Action != null) parts.Add(Action);
			if (Component != null) parts.Add(Component.FullName);
			if (Data != null) parts.Add(Data.ToString());
			if (Type != null) parts.Add("type=" + Type);
			if (extras != null)
				foreach (var pair in extras.Values)
					parts.Add(pair.Key + "=" + (pair.Value is string[] a ? string.Join(",", a) : Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture)));
			return string.Join(" ", parts);
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		private readonly List<string> actions = new List<string>();

		public IntentFilter(string action)
		{
			actions.Add(action);
		}

		internal bool HasAction(string action)
		{
			return actions.Contains(action);
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}

	public interface IDialogInterface
	{
		void Dismiss();
		void Cancel();
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; private set; }
	}

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		bool Commit();
		void Apply();
	}

	/// <summary>Preferences kept as a flat JSON object name->value in a file of the files folder.</summary>
	internal class SharedPreferences : ISharedPreferences
	{
		private static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
		private static readonly JsonSerializerOptions indented = new JsonSerializerOptions { WriteIndented = true };
		private readonly string path;
		private Dictionary<string, string> values;

		private SharedPreferences(string path)
		{
			this.path = path;
			values = File.Exists(path)
				? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
				: new Dictionary<string, string>();
		}

		public static SharedPreferences Open(string fileName)
		{
			var path = Path.Combine(Application.Context.FilesDir.AbsolutePath, fileName);
			lock (open)
			{
				SharedPreferences preferences;
				if (!open.TryGetValue(path, out preferences))
					open[path] = preferences = new SharedPreferences(path);
				return preferences;
			}
		}

		public string GetString(string key, string defValue)
		{
			lock (this)
				return values.TryGetValue(key, out var value) ? value : defValue;
		}

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		private class Editor : ISharedPreferencesEditor
		{
			private readonly SharedPreferences owner;
			private readonly Dictionary<string, string> changes = new Dictionary<string, string>();

			public Editor(SharedPreferences owner)
			{
				this.owner = owner;
			}

			/// <summary>A null value removes the preference.</summary>
			public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }

			/// <summary>
			/// The write is synchronous and a failed write throws, so the result is never false,
			/// unlike Android, which returns false when writing fails.
			/// </summary>
			public bool Commit()
			{
				lock (owner)
				{
					foreach (var change in changes)
					{
						if (change.Value == null)
							owner.values.Remove(change.Key);
						else
							owner.values[change.Key] = change.Value;
					}
					Directory.CreateDirectory(Path.GetDirectoryName(owner.path));
					File.WriteAllText(owner.path, JsonSerializer.Serialize(owner.values, indented));
				}
				return true;
			}

			/// <summary>
			/// Apply writes at once, as Commit does, unlike Android, which writes the file in the
			/// background.
			/// </summary>
			public void Apply()
			{
				Commit();
			}
		}
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		User = 2,
		Behind = 3,
		Sensor = 4,
		Nosensor = 5,
	}

	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1,
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public string VersionName;
		public int VersionCode;
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public Java.Lang.ICharSequence NonLocalizedLabel
		{
			// The label is resolved from resources here, unlike Android, which leaves this field
			// null when the manifest label is a resource reference.
			get { return new Java.Lang.String(Manifest.Current.Label); }
		}
	}

	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			var manifest = Manifest.Current;
			// Only the app's own package is known here, so any other installed package gives
			// NameNotFoundException.
			if (packageName != manifest.Package)
				throw new NameNotFoundException(packageName);
			return new PackageInfo { PackageName = manifest.Package, VersionName = manifest.VersionName, VersionCode = manifest.VersionCode };
		}

		public class NameNotFoundException : Exception
		{
			public NameNotFoundException(string name) : base(name) { }
		}
	}

	/// <summary>The app's AndroidManifest.xml, read from the output folder.</summary>
	internal class Manifest
	{
		private static Manifest current;

		public string Package;
		public string VersionName;
		public int VersionCode;
		public string Label;
		public string[] Permissions;

		public static Manifest Current
		{
			get
			{
				if (current == null)
				{
					var path = Path.Combine(AndroidHost.ResourceDirectory, "Properties", "AndroidManifest.xml");
					var root = System.Xml.Linq.XDocument.Load(path).Root;
					System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
					var application = root.Element("application");
					current = new Manifest {
						Package = (string)root.Attribute("package"),
						VersionName = (string)root.Attribute(android + "versionName"),
						VersionCode = int.Parse((string)root.Attribute(android + "versionCode") ?? "0"),
						Label = ResourceTable.ResolveText((string)application?.Attribute(android + "label")),
						Permissions = root.Elements("uses-permission").Select(p => (string)p.Attribute(android + "name")).ToArray(),
					};
				}
				return current;
			}
		}
	}
}
