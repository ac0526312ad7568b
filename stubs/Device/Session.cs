// The console device: it plays the Android host's part for the app on the stand-in host
// (stubs/Mono.Android). A Session starts the app as Android does (the [Application] class, then
// the MainLauncher activity), runs one command at a time on the main looper, waits until the
// app is idle and returns the screen as text. Program.cs reads the commands from stdin; tests
// drive a Session in-process the same way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Device
{
	public class Session : IDisposable
	{
		private class CommandException : Exception
		{
			public CommandException(string message) : base(message) { }
		}

		private const int MaxRows = 50;
		private const int MaxText = 200;

		private Dictionary<string, int> ids;
		private Dictionary<int, string> idNames;
		private Dictionary<int, string> drawableNames;

		/// <summary>How long a command may keep the app busy before the screen is printed anyway.</summary>
		public const int TimeoutMilliseconds = 30000;

		private static Looper Looper { get { return AndroidHost.MainLooper; } }

		/// <summary>
		/// Starts the app: the data folder becomes its files folder, the preferences are written,
		/// the [Application] class is created and its OnCreate run, then the MainLauncher activity
		/// is started. Returns the first screen.
		/// </summary>
		public string Start(string dataDirectory, IEnumerable<KeyValuePair<string, string>> preferences)
		{
			var app = Assembly.Load("Certificati");
			var types = app.GetTypes();
			var applicationType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>(false) != null);
			if (applicationType == null)
				throw new InvalidOperationException("The app has no [Application] class to create.");
			var launcher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);
			if (launcher == null)
				throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)] activity to start.");

			var resource = types.First(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
			ids = Constants(resource.GetNestedType("Id"));
			idNames = ids.GroupBy(p => p.Value).ToDictionary(g => g.Key, g => g.First().Key);
			drawableNames = Constants(resource.GetNestedType("Drawable")).GroupBy(p => p.Value).ToDictionary(g => g.Key, g => g.First().Key);

			AndroidHost.DataDirectory = Path.GetFullPath(dataDirectory);
			Directory.CreateDirectory(AndroidHost.DataDirectory);

			return Do(() => {
				var editor = PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();
				foreach (var preference in preferences ?? new KeyValuePair<string, string>[0])
					editor.PutString(preference.Key, preference.Value);
				editor.Commit();

				AndroidHost.CreateApplication(applicationType);
				var intent = new Intent(Application.Context, launcher) { Action = Intent.ActionMain };
				AndroidHost.Launch(intent, null, -1);
			});
		}

		private static Dictionary<string, int> Constants(Type type)
		{
			var constants = new Dictionary<string, int>();
			if (type != null)
				foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
					constants[field.Name] = (int)field.GetValue(null);
			return constants;
		}

		/// <summary>Runs one device command and returns the screen after it.</summary>
		public string Run(string command)
		{
			var line = (command ?? "").Trim();
			var space = line.IndexOf(' ');
			var verb = space < 0 ? line : line.Substring(0, space);
			var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			var words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

			switch (verb)
			{
				case "tap": return Do(() => Tap(Find(rest)));
				case "type":
					if (words.Length == 0)
						return Fail("usage: type ID TEXT");
					return Do(() => Type(Find(words[0]), words.Length > 1 ? words[1] : ""));
				case "check":
					if (words.Length < 2 || (words[1] != "on" && words[1] != "off"))
						return Fail("usage: check ID on|off");
					return Do(() => Check(Find(words[0]), words[1] == "on"));
				case "item":
					int position;
					if (words.Length < 2 || !int.TryParse(words[1], out position))
						return Fail("usage: item ID N");
					return Do(() => Item(Find(words[0]), position));
				case "pull": return Do(() => Pull(Find(rest)));
				case "menu": return Do(() => Menu(rest));
				case "press": return Do(() => Press(rest));
				case "back": return Do(AndroidHost.Back);
				case "home": return Do(AndroidHost.Home);
				case "resume": return Do(AndroidHost.Resume);
				case "wait":
					double seconds;
					if (!double.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
						return Fail("usage: wait SECONDS");
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
					return Do(null);
				case "":
					return Do(null);
				default:
					return Fail("unknown command " + verb + " (tap, type, check, item, pull, menu, press, back, home, resume, wait, quit)");
			}
		}

		private string Fail(string message)
		{
			return "! " + message + "\n" + Do(null);
		}

		/// <summary>Runs the action on the main looper, waits until the app is idle, and renders the screen.</summary>
		private string Do(Action action)
		{
			string error = null;
			var idle = Looper.RunAndWaitIdle(() => {
				if (action == null)
					return;
				try
				{
					action();
				}
				catch (CommandException e)
				{
					error = e.Message;
				}
			}, TimeoutMilliseconds);

			var text = new StringBuilder();
			if (error != null)
				text.AppendLine("! " + error);
			if (!idle)
				text.AppendLine("! the app is still busy after " + TimeoutMilliseconds / 1000 + " s");
			string screen = null;
			Looper.Send(() => {
				try
				{
					screen = Render();
				}
				catch (Exception e)
				{
					Looper.Errors.Add(e);
				}
			});
			foreach (var crash in Looper.TakeErrors())
				text.AppendLine("! FATAL EXCEPTION " + crash.GetType().FullName + ": " + crash.Message);
			text.Append(screen);
			return text.ToString();
		}

		// Commands (run on the main looper)

		private int Id(string idName)
		{
			int id;
			if (!ids.TryGetValue(idName, out id))
				throw new CommandException("no id " + idName + " in Resource.Id");
			return id;
		}

		private View Find(string idName)
		{
			if (string.IsNullOrEmpty(idName))
				throw new CommandException("which view? give its id");
			var id = Id(idName);
			foreach (var root in Roots())
			{
				var view = root.FindViewById(id);
				if (view != null)
				{
					if (!view.IsShown)
						throw new CommandException(idName + " is not shown");
					return view;
				}
			}
			throw new CommandException("no view " + idName + " on the screen");
		}

		/// <summary>The view trees that take touches: an open dialog's (it is modal), else the activity's.</summary>
		private static IEnumerable<View> Roots()
		{
			var dialog = AndroidHost.Dialogs.LastOrDefault();
			if (dialog != null)
			{
				foreach (var view in DialogViews(dialog))
					yield return view;
				yield break;
			}
			var top = AndroidHost.TopActivity;
			if (top != null && !AndroidHost.InBackground && top.Window.ContentView != null)
				yield return top.Window.ContentView;
		}

		private static IEnumerable<View> DialogViews(Dialog dialog)
		{
			if (dialog is AlertDialog alert && alert.View != null)
				yield return alert.View;
		}

		private static void Tap(View view)
		{
			if (!view.Enabled)
				throw new CommandException("the view is disabled");
			// A touch lands on the innermost view that listens for it, or else goes up to the
			// nearest parent that does.
			var target = Clickable(view);
			for (var parent = view; target == null && parent != null; parent = parent.Parent as View)
				if (Listens(parent))
					target = parent;
			(target ?? view).PerformClick();
		}

		private static View Clickable(View view)
		{
			if (Listens(view))
				return view;
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
				{
					var child = group.GetChildAt(i);
					if (child.Visibility != ViewStates.Visible || !child.Enabled)
						continue;
					var found = Clickable(child);
					if (found != null)
						return found;
				}
			return null;
		}

		private static bool Listens(View view)
		{
			return view is CompoundButton || view.HasClickListener;
		}

		private static void Type(View view, string text)
		{
			if (view is SearchView search)
			{
				search.SetQuery(text, false);
				return;
			}
			var field = Descendants(view).OfType<EditText>().FirstOrDefault() ?? view as TextView;
			if (field == null)
				throw new CommandException("no text field there");
			if (!field.Enabled)
				throw new CommandException("the field is disabled");
			field.Text = text;
		}

		private static void Check(View view, bool on)
		{
			var button = view as CompoundButton;
			if (button == null)
				throw new CommandException("not a check box, switch or toggle");
			if (!button.Enabled)
				throw new CommandException("the view is disabled");
			if (button.Checked != on)
				button.PerformClick();
		}

		private static void Item(View view, int position)
		{
			var list = view as ListView;
			if (list == null)
				throw new CommandException("not a list");
			// Android only lays out rows that fit on the screen; this uses every row that
			// LayoutRows gives, so items further down the list can be clicked by position without
			// scrolling.
			var rows = list.LayoutRows();
			if (position < 0 || position >= rows.Count)
				throw new CommandException("the list has " + rows.Count + " rows (0.." + (rows.Count - 1) + ")");
			list.PerformItemClick(rows[position], position, list.Adapter.GetItemId(position));
		}

		private static void Pull(View view)
		{
			var refresher = view as SwipeRefreshLayout;
			if (refresher == null)
				throw new CommandException("not a pull-to-refresh view");
			refresher.PerformRefresh();
		}

		private void Menu(string idName)
		{
			var top = AndroidHost.TopActivity;
			if (top == null || AndroidHost.InBackground)
				throw new CommandException("no activity on screen");
			if (AndroidHost.Dialogs.Count > 0)
				throw new CommandException("a dialog is open");
			if (idName == "home")
			{
				if (!top.ActionBar.HomeButtonEnabled && !top.ActionBar.DisplayHomeAsUp)
					throw new CommandException("the home button is not enabled");
				top.OnOptionsItemSelected(AndroidHost.HomeItem);
				return;
			}
			var id = Id(idName);
			var item = AndroidHost.ActionModeItems(top).FirstOrDefault(i => i.ItemId == id);
			if (item != null)
			{
				if (!item.IsVisible || !item.IsEnabled)
					throw new CommandException(idName + " is not available");
				AndroidHost.ClickActionModeItem(top, item);
				return;
			}
			item = AndroidHost.OptionsMenuItems(top).FirstOrDefault(i => i.ItemId == id);
			if (item == null || !item.IsVisible || !item.IsEnabled)
				throw new CommandException("no menu item " + idName);
			top.OnOptionsItemSelected(item);
		}

		private static void Press(string text)
		{
			var dialog = AndroidHost.Dialogs.LastOrDefault(d => !(d is ProgressDialog)) as AlertDialog;
			if (dialog == null)
				throw new CommandException("no dialog to press in");
			if (!dialog.Press(text))
				throw new CommandException("no button \"" + text + "\" in the dialog");
		}

		// The screen

		private string Render()
		{
			var text = new StringBuilder();
			var top = AndroidHost.TopActivity;
			if (top == null)
				text.AppendLine("-- (no activity: the app has closed)");
			else if (AndroidHost.InBackground)
				text.AppendLine("-- (in background; " + top.Title + " [" + top.GetType().Name + "] on resume)");
			else
			{
				text.AppendLine("-- " + top.Title + " [" + top.GetType().Name + "]");
				if (top.Window.ContentView != null)
					RenderTree(top.Window.ContentView, text, "");
				var home = top.ActionBar.HomeButtonEnabled || top.ActionBar.DisplayHomeAsUp;
				var items = AndroidHost.OptionsMenuItems(top).Where(i => i.IsVisible).Select(MenuText).ToList();
				if (home)
					items.Insert(0, "[home]");
				if (items.Count > 0)
					text.AppendLine("menu: " + string.Join(" ", items));
				var modeItems = AndroidHost.ActionModeItems(top).ToList();
				if (AndroidHost.HasActionMode(top))
					text.AppendLine("action mode: " + string.Join(" ", modeItems.Where(i => i.IsVisible).Select(MenuText)));

				foreach (var dialog in AndroidHost.Dialogs.ToList())
					RenderDialog(dialog, text);
			}
			foreach (var toast in AndroidHost.Toasts)
				text.AppendLine("toast: " + Quote(toast));
			AndroidHost.Toasts.Clear();
			foreach (var intent in AndroidHost.HandedOn)
				text.AppendLine("handed on: " + intent.ToString().Replace("\r", "").Replace("\n", "\\n"));
			AndroidHost.HandedOn.Clear();
			return text.ToString();
		}

		private string MenuText(IMenuItem item)
		{
			string name;
			idNames.TryGetValue(item.ItemId, out name);
			return "[" + (name ?? item.ItemId.ToString()) + "] " + Quote(item.TitleFormatted?.ToString()) + (item.IsEnabled ? "" : " disabled");
		}

		private void RenderDialog(Dialog dialog, StringBuilder text)
		{
			if (dialog is ProgressDialog progress)
			{
				text.AppendLine("progress: " + Quote(progress.Message));
				return;
			}
			var title = dialog.Title;
			var alert = dialog as AlertDialog;
			if (string.IsNullOrEmpty(title) && alert?.CustomTitle != null)
				title = string.Join(" ", Texts(alert.CustomTitle));
			text.AppendLine("dialog: " + Quote(title ?? "") + (alert != null && !string.IsNullOrEmpty(alert.Message) ? " " + Quote(alert.Message) : ""));
			foreach (var view in DialogViews(dialog))
				RenderTree(view, text, "  ");
			if (alert != null)
			{
				if (alert.Items.Any())
					text.AppendLine("  items: " + string.Join(" ", alert.Items.Select(i => "[" + i + "]")));
				if (alert.ButtonTexts.Any())
					text.AppendLine("  buttons: " + string.Join(" ", alert.ButtonTexts.Select(b => "[" + b + "]")));
			}
		}

		private void RenderTree(View root, StringBuilder text, string indent)
		{
			// Lists lay out their rows first, which also shows or hides their empty views.
			foreach (var list in Descendants(root).OfType<ListView>().ToList())
				list.LayoutRows();
			RenderView(root, text, indent);
		}

		private static IEnumerable<View> Descendants(View view)
		{
			yield return view;
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					foreach (var child in Descendants(group.GetChildAt(i)))
						yield return child;
		}

		private void RenderView(View view, StringBuilder text, string indent)
		{
			string name = null;
			if (view.Id != 0)
				idNames.TryGetValue(view.Id, out name);

			if (view is ListView emptyList && emptyList.Visibility != ViewStates.Visible && emptyList.EmptyView != null && emptyList.EmptyView.IsShown && name != null)
			{
				text.AppendLine(indent + "[" + name + "] ListView empty: " + Quote(string.Join(" ", Texts(emptyList.EmptyView))));
				return;
			}
			if (view.Visibility != ViewStates.Visible)
				return;

			if (view is ListView list)
			{
				if (name != null)
					text.AppendLine(indent + "[" + name + "] ListView " + list.ChildCount + " rows");
				for (int i = 0; i < list.ChildCount && i < MaxRows; i++)
					text.AppendLine(indent + "[" + (name ?? "list") + ":" + i + "] " + string.Join(" | ", Texts(list.GetChildAt(i)).Where(t => t.Length > 0).Select(Quote)));
				if (list.ChildCount > MaxRows)
					text.AppendLine(indent + "[" + (name ?? "list") + "] ... " + (list.ChildCount - MaxRows) + " more rows");
				return;
			}

			var composite = view is ViewGroup && !(view.GetType().Namespace ?? "").StartsWith("Android.");
			if (name != null)
			{
				string line = null;
				if (composite)
					line = Quote(string.Join(" | ", Texts(view).Where(t => t.Length > 0)));
				else if (view is SearchView search)
					line = Quote(search.Query) + (string.IsNullOrEmpty(search.QueryHint) ? "" : " hint " + Quote(search.QueryHint));
				else if (view is TextView textView)
					line = Quote(Shown(textView)) + (textView.Text.Length == 0 && !string.IsNullOrEmpty(textView.Hint) ? " hint " + Quote(textView.Hint) : "");
				else if (view is ImageView image)
				{
					string drawable;
					line = image.ImageResource != 0 && drawableNames.TryGetValue(image.ImageResource, out drawable) ? "@drawable/" + drawable : "";
				}
				else if (view is SwipeRefreshLayout refresher)
					line = refresher.Refreshing ? "refreshing" : "";
				else if (Listens(view))
					line = "";

				if (line != null)
				{
					if (view is CompoundButton button)
						line += button.Checked ? " checked" : " unchecked";
					if (!view.Enabled)
						line += " disabled";
					text.AppendLine((indent + "[" + name + "] " + view.GetType().Name + " " + line).TrimEnd());
				}
			}
			if (composite && name != null)
				return;
			if (view is SearchView)
				return;
			// A named container whose content has no ids (rows the code adds) shows its rows' texts.
			if (name != null && view is ViewGroup rows && !Descendants(view).Skip(1).Any(d => d.Id != 0 && idNames.ContainsKey(d.Id)))
			{
				for (int i = 0; i < rows.ChildCount; i++)
				{
					var texts = Texts(rows.GetChildAt(i)).Where(t => t.Length > 0).Select(Quote).ToArray();
					if (texts.Length > 0)
						text.AppendLine(indent + "[" + name + ":" + i + "] " + string.Join(" | ", texts));
				}
				return;
			}
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					RenderView(group.GetChildAt(i), text, indent);
		}

		/// <summary>The texts of the visible text views in a view, in order.</summary>
		private static IEnumerable<string> Texts(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			if (view is TextView textView)
			{
				yield return Shown(textView);
				yield break;
			}
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					foreach (var text in Texts(group.GetChildAt(i)))
						yield return text;
		}

		/// <summary>A password field shows dots, not its text.</summary>
		private static string Shown(TextView view)
		{
			var password = (view.InputType & (InputTypes.TextVariationPassword | InputTypes.NumberVariationPassword)) != 0;
			return password ? new string('*', view.Text.Length) : view.Text;
		}

		private static string Quote(string value)
		{
			value = (value ?? "").Replace("\r", "").Replace("\n", "\\n");
			if (value.Length > MaxText)
				value = value.Substring(0, MaxText) + "...";
			return "\"" + value + "\"";
		}

		/// <summary>Closes the app's activities.</summary>
		public void Dispose()
		{
			Looper.RunAndWaitIdle(AndroidHost.FinishAll, 5000);
		}
	}
}
