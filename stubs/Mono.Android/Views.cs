// Stand-in for the Android host (Mono.Android): Android.Views - View, ViewGroup, Window, the
// LayoutInflater building views from Resources/layout/NAME.xml, menus from Resources/menu and
// action modes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
	}

	public enum FocusSearchDirection
	{
		Backward = 1,
		Forward = 2,
		Left = 17,
		Up = 33,
		Right = 66,
		Down = 130,
	}

	public enum WindowFeatures
	{
		OptionsPanel = 0,
		NoTitle = 1,
		Progress = 2,
		IndeterminateProgress = 5,
		ActionBar = 8,
		ActionBarOverlay = 9,
		ActionModeOverlay = 10,
	}

	[Flags]
	public enum SoftInput
	{
		StateUnspecified = 0,
		StateUnchanged = 1,
		StateHidden = 2,
		StateAlwaysHidden = 3,
		StateVisible = 4,
		StateAlwaysVisible = 5,
		AdjustResize = 16,
		AdjustPan = 32,
	}

	[Flags]
	public enum ShowAsAction
	{
		Never = 0,
		IfRoom = 1,
		Always = 2,
		WithText = 4,
		CollapseActionView = 8,
	}

	public interface IViewParent
	{
	}

	internal class WindowToken : IBinder
	{
	}

	public class View : Java.Lang.Object
	{
		private static readonly IBinder token = new WindowToken();

		public View(Context context)
		{
			Context = context;
			Enabled = true;
		}

		public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public View(Context context, IAttributeSet attrs, int defStyle) : this(context)
		{
			var xml = attrs as XmlAttributeSet;
			if (xml == null)
				return;
			var id = xml.Android("id");
			if (id != null)
				Id = ResourceTable.ResolveId(id);
			var visibility = xml.Android("visibility");
			if (visibility != null)
				Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			if (xml.Android("enabled") != null)
				Enabled = bool.Parse(xml.Android("enabled"));
			if (xml.Android("clickable") != null)
				Clickable = bool.Parse(xml.Android("clickable"));
			if (xml.Android("focusable") != null)
				Focusable = bool.Parse(xml.Android("focusable"));
		}

		public Context Context { get; private set; }

		public int Id { get; set; }

		public ViewStates Visibility { get; set; }

		public virtual bool Enabled { get; set; }

		public bool Clickable { get; set; }

		public bool Focusable { get; set; }

		public bool FocusableInTouchMode { get; set; }

		public IViewParent Parent { get; internal set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		/// <summary>
		/// The one shared token comes back even for a view with no parent, whereas Android gives
		/// null until the view is attached to a window.
		/// </summary>
		public IBinder ApplicationWindowToken { get { return token; } }

		/// <summary>Visible itself and in every parent.</summary>
		public bool IsShown
		{
			get
			{
				// A view whose parent chain ends without a window counts as shown once every view
				// in it is Visible; Android's isShown returns false for a view that is not
				// attached to a window.
				for (View view = this; view != null; view = view.Parent as View)
					if (view.Visibility != ViewStates.Visible)
						return false;
				return true;
			}
		}

		/// <summary>
		/// Subscribing does not set Clickable here, while setting a click listener on Android makes
		/// the view clickable.
		/// </summary>
		public event EventHandler Click;

		/// <summary>
		/// Ignores its arguments: no padding is stored, unlike Android, which keeps the four values
		/// and lays the view out with them.
		/// </summary>
		public void SetPadding(int left, int top, int right, int bottom) { }

		public bool RequestFocus()
		{
			return RequestFocus(FocusSearchDirection.Down, null);
		}

		/// <summary>
		/// Only reports whether the view could take focus: visibility is not checked and no focus
		/// is recorded, unlike Android's requestFocus.
		/// </summary>
		public virtual bool RequestFocus(FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect)
		{
			return Focusable || FocusableInTouchMode;
		}

		/// <summary>A tap: an enabled view runs its click listeners.</summary>
		public virtual bool PerformClick()
		{
			if (!Enabled)
				return false;
			var click = Click;
			if (click == null)
				return false;
			click(this, EventArgs.Empty);
			return true;
		}

		public bool HasClickListener { get { return Click != null; } }

		public View FindViewById(int id)
		{
			return FindViewTraversal(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		internal virtual View FindViewTraversal(int id)
		{
			return Id == id ? this : null;
		}

		public static View Inflate(Context context, int resource, ViewGroup root)
		{
			return LayoutInflater.From(context).Inflate(resource, root);
		}
	}

	public class ViewGroup : View, IViewParent
	{
		private readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		public int ChildCount { get { return children.Count; } }

		public View GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public virtual void AddView(View child)
		{
			AddView(child, -1);
		}

		public virtual void AddView(View child, int index)
		{
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.Parent = this;
			if (index < 0)
				children.Add(child);
			else
				children.Insert(index, child);
		}

		public void AddView(View child, LayoutParams parameters)
		{
			child.LayoutParameters = parameters;
			AddView(child);
		}

		public virtual void RemoveView(View view)
		{
			if (children.Remove(view))
				view.Parent = null;
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in children)
				child.Parent = null;
			children.Clear();
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (var child in children)
			{
				var found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int FillParent = -1;
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width;
			public int Height;
		}
	}

	/// <summary>
	/// An activity's window: a decor view with the action bar title view (the device shows the
	/// activity's Title itself) over the content.
	/// </summary>
	public class Window : Java.Lang.Object
	{
		private readonly FrameLayout content;

		internal Window(Activity activity, bool withTitle)
		{
			var decor = new FrameLayout(activity);
			if (withTitle)
				decor.AddView(new TextView(activity) { Id = Android.Resource.Id.ActionBarTitle });
			content = new FrameLayout(activity) { Id = Android.Resource.Id.Content };
			decor.AddView(content);
			DecorView = decor;
		}

		public View DecorView { get; private set; }

		/// <summary>The view set by SetContentView.</summary>
		public View ContentView { get { return content.GetChildAt(0); } }

		public bool RequestFeature(WindowFeatures featureId)
		{
			if (ContentView != null)
				throw new AndroidRuntimeException("requestFeature() must be called before adding content");
			return true;
		}

		/// <summary>
		/// Ignores the mode; Android stores it in the window's attributes.
		/// </summary>
		public void SetSoftInputMode(SoftInput mode) { }

		internal void SetContentView(View view)
		{
			content.RemoveAllViews();
			if (view.Parent is ViewGroup parent)
				parent.RemoveView(view);
			content.AddView(view);
		}

		public View FindViewById(int id)
		{
			return DecorView.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}
	}

	public class AndroidRuntimeException : Exception
	{
		public AndroidRuntimeException(string message) : base(message) { }
	}

	public class InflateException : Exception
	{
		public InflateException(string message, Exception inner = null) : base(message, inner) { }
	}

	/// <summary>
	/// Builds views from the layout XML files of the app (Droid/Resources/layout/NAME.xml, NAME
	/// being the Resource.Layout constant's name) and from the framework's list item layouts.
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		private static readonly Dictionary<int, string> frameworkLayouts = new Dictionary<int, string> {
			{ Android.Resource.Layout.SimpleListItem1,
				"<TextView xmlns:android='" + XmlAttributeSet.AndroidNamespace + "' android:id='@android:id/text1' android:layout_width='match_parent' android:layout_height='wrap_content' />" },
			{ Android.Resource.Layout.SimpleListItem2,
				"<TwoLineListItem xmlns:android='" + XmlAttributeSet.AndroidNamespace + "' android:layout_width='match_parent' android:layout_height='wrap_content'>" +
				"<TextView android:id='@android:id/text1' android:layout_width='match_parent' android:layout_height='wrap_content' />" +
				"<TextView android:id='@android:id/text2' android:layout_width='match_parent' android:layout_height='wrap_content' /></TwoLineListItem>" },
		};

		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		/// <summary>Each layout is parsed once; inflating only reads it.</summary>
		private static readonly Dictionary<int, XElement> layouts = new Dictionary<int, XElement>();
		private IFactory factory;

		internal LayoutInflater(Context context)
		{
			Context = context;
		}

		public Context Context { get; private set; }

		public interface IFactory
		{
			View OnCreateView(string name, Context context, IAttributeSet attrs);
		}

		/// <summary>Set once per inflater: a second factory is refused, as on Android.</summary>
		public IFactory Factory
		{
			get { return factory; }
			set
			{
				if (factory != null)
					throw new Java.Lang.IllegalStateException("A factory has already been set on this LayoutInflater");
				factory = value;
			}
		}

		public static LayoutInflater From(Context context)
		{
			return context is Activity activity ? activity.LayoutInflater : new LayoutInflater(context);
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			XElement element;
			lock (layouts)
			{
				if (!layouts.TryGetValue(resource, out element))
				{
					string xml;
					if (frameworkLayouts.TryGetValue(resource, out xml))
						element = XElement.Parse(xml);
					else
						element = XDocument.Load(ResourceTable.FilePath("layout", resource, "Layout")).Root;
					layouts.Add(resource, element);
				}
			}

			var attrs = new XmlAttributeSet(element);
			var view = CreateViewFromTag(element.Name.LocalName, attrs);
			InflateChildren(element, view);
			if (root == null)
				return view;
			var parameters = LayoutParamsFrom(attrs);
			if (attachToRoot)
			{
				root.AddView(view, parameters);
				return root;
			}
			view.LayoutParameters = parameters;
			return view;
		}

		private void InflateChildren(XElement element, View parent)
		{
			foreach (var childElement in element.Elements())
			{
				var group = parent as ViewGroup;
				if (group == null)
					throw new InflateException(parent.GetType().Name + " cannot hold the child " + childElement.Name.LocalName);
				var attrs = new XmlAttributeSet(childElement);
				var child = CreateViewFromTag(childElement.Name.LocalName, attrs);
				InflateChildren(childElement, child);
				group.AddView(child, LayoutParamsFrom(attrs));
			}
		}

		private static ViewGroup.LayoutParams LayoutParamsFrom(XmlAttributeSet attrs)
		{
			return new ViewGroup.LayoutParams(Dimension(attrs.Android("layout_width")), Dimension(attrs.Android("layout_height")));
		}

		/// <summary>
		/// Keeps only the leading number and drops the unit, so '16dp' and '16sp' both give 16
		/// without the density scaling Android applies; a missing value gives WrapContent, whereas
		/// Android's inflater throws for a missing layout_width or layout_height.
		/// </summary>
		private static int Dimension(string value)
		{
			if (value == null || value == "wrap_content")
				return ViewGroup.LayoutParams.WrapContent;
			if (value == "match_parent" || value == "fill_parent")
				return ViewGroup.LayoutParams.MatchParent;
			var digits = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
			return digits.Length > 0 ? (int)double.Parse(digits, CultureInfo.InvariantCulture) : ViewGroup.LayoutParams.WrapContent;
		}

		private View CreateViewFromTag(string name, IAttributeSet attrs)
		{
			if (factory != null)
			{
				var made = factory.OnCreateView(name, Context, attrs);
				if (made != null)
					return made;
			}
			return CreateView(name, null, attrs);
		}

		/// <summary>Creates a view by class name ("TextView", "android.widget.TextView", or a custom view's full name) through its (Context, IAttributeSet) constructor.</summary>
		public View CreateView(string name, string prefix, IAttributeSet attrs)
		{
			var type = FindType((prefix ?? "") + name);
			var constructor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			if (constructor == null)
				throw new InflateException("Binary XML: " + type.FullName + " has no (Context, IAttributeSet) constructor");
			try
			{
				return (View)constructor.Invoke(new object[] { Context, attrs });
			}
			catch (TargetInvocationException e)
			{
				throw new InflateException("Binary XML: Error inflating class " + name + ": " + e.InnerException.Message, e.InnerException);
			}
		}

		private static Type FindType(string name)
		{
			lock (types)
			{
				Type type;
				if (types.TryGetValue(name, out type))
					return type;
				var own = typeof(View).Assembly;
				if (!name.Contains('.'))
					type = own.GetType("Android.Widget." + name) ?? own.GetType("Android.Views." + name);
				else
				{
					var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
					type = assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
						?? own.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
				}
				if (type == null || !typeof(View).IsAssignableFrom(type))
					throw new InflateException("Binary XML: Error inflating class " + name + ": class not found");
				types[name] = type;
				return type;
			}
		}
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		Java.Lang.ICharSequence TitleFormatted { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		IMenuItem SetVisible(bool visible);
	}

	public interface IMenu
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
	}

	internal class MenuItem : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }
		public string Title { get; set; }
		public Java.Lang.ICharSequence TitleFormatted { get { return new Java.Lang.String(Title); } }
		public bool IsVisible { get; set; } = true;
		public bool IsEnabled { get; set; } = true;

		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
	}

	internal class Menu : Java.Lang.Object, IMenu
	{
		public readonly List<MenuItem> Items = new List<MenuItem>();

		/// <summary>
		/// groupId and order are ignored, so items keep the order they were added in and belong to
		/// no group, unlike Android, which sorts menu items by order.
		/// </summary>
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem { ItemId = itemId, Title = title };
			Items.Add(item);
			return item;
		}
	}

	/// <summary>Fills a menu from Droid/Resources/menu/NAME.xml (NAME from Resource.Menu).</summary>
	public class MenuInflater : Java.Lang.Object
	{
		internal MenuInflater(Context context) { }

		public void Inflate(int menuRes, IMenu menu)
		{
			var root = XDocument.Load(ResourceTable.FilePath("menu", menuRes, "Menu")).Root;
			foreach (var element in root.Descendants("item"))
			{
				var attrs = new XmlAttributeSet(element);
				var id = attrs.Android("id");
				var item = (MenuItem)menu.Add(0, id == null ? 0 : ResourceTable.ResolveId(id), 0, attrs.Android("title"));
				var group = element.Parent.Name.LocalName == "group" ? new XmlAttributeSet(element.Parent) : null;
				if (attrs.Android("visible") != null)
					item.SetVisible(bool.Parse(attrs.Android("visible")));
				else if (group?.Android("visible") != null)
					item.SetVisible(bool.Parse(group.Android("visible")));
				// Only the item's own enabled attribute is read; a group's android:enabled, which
				// Android applies to each item in the group, is ignored here.
				if (attrs.Android("enabled") != null)
					item.IsEnabled = bool.Parse(attrs.Android("enabled"));
			}
		}
	}

	/// <summary>A contextual action mode with its own menu.</summary>
	public class ActionMode : Java.Lang.Object
	{
		private readonly Activity activity;
		private readonly ICallback callback;

		internal ActionMode(Activity activity, ICallback callback)
		{
			this.activity = activity;
			this.callback = callback;
			Menu = new Menu();
		}

		internal Menu Menu { get; private set; }

		internal bool Click(IMenuItem item)
		{
			return callback.OnActionItemClicked(this, item);
		}

		public void Finish()
		{
			if (activity.CurrentActionMode != this)
				return;
			activity.CurrentActionMode = null;
			callback.OnDestroyActionMode(this);
		}

		public interface ICallback
		{
			bool OnActionItemClicked(ActionMode mode, IMenuItem item);
			bool OnCreateActionMode(ActionMode mode, IMenu menu);
			void OnDestroyActionMode(ActionMode mode);
			bool OnPrepareActionMode(ActionMode mode, IMenu menu);
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction
	{
		Unspecified = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6,
	}

	[Flags]
	public enum ShowSoftInputFlags
	{
		None = 0,
		Implicit = 1,
		Forced = 2,
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
		NotAlways = 2,
	}

	/// <summary>The soft keyboard: there is none on the console, so these do nothing.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public void ToggleSoftInputFromWindow(IBinder windowToken, ShowSoftInputFlags showFlags, HideSoftInputFlags hideFlags) { }

	}
}
