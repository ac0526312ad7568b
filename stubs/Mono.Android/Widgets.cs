// Stand-in for the Android host (Mono.Android): Android.Widget - the widgets the app's layouts
// and screens use, list views over adapters, the search view, tabs, toasts; and the support
// library's SwipeRefreshLayout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public class TextView : View
	{
		private string text = "";

		public TextView(Context context) : base(context) { }

		public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			var xml = attrs as XmlAttributeSet;
			if (xml == null)
				return;
			text = xml.Android("text") ?? "";
			Hint = xml.Android("hint");
			var inputType = xml.Android("inputType");
			if (inputType != null && inputType.Contains("Password"))
				InputType = inputType.StartsWith("number") ? InputTypes.ClassNumber | InputTypes.NumberVariationPassword : InputTypes.ClassText | InputTypes.TextVariationPassword;
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		/// <summary>Setting the text tells the text watchers, as setText does.</summary>
		public virtual string Text
		{
			get { return text; }
			set
			{
				var old = text;
				var now = value ?? "";
				text = now;
				TextChanged?.Invoke(this, new TextChangedEventArgs(now, 0, old.Length, now.Length));
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(now)));
			}
		}

		public Java.Lang.ICharSequence TextFormatted
		{
			get { return new Java.Lang.String(text); }
			set { Text = value?.ToString(); }
		}

		public string Hint { get; set; }

		public Typeface Typeface { get; set; }

		public float TextSize { get; set; }

		public GravityFlags Gravity { get; set; }

		public PaintFlags PaintFlags { get; set; }

		public InputTypes InputType { get; set; }

		public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }

		public void SetTextColor(Color color) { }

		public void SetSingleLine(bool singleLine) { }

		public void SetMaxLines(int maxlines) { }

		public void SetMaxWidth(int maxpixels) { }

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId)
			{
				Handled = handled;
				ActionId = actionId;
			}

			public bool Handled { get; set; }

			public ImeAction ActionId { get; private set; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public EditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public Button(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
	}

	public class CompoundButton : Button
	{
		private bool isChecked;

		public CompoundButton(Context context) : base(context) { }

		public CompoundButton(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public CompoundButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			var xml = attrs as XmlAttributeSet;
			if (xml?.Android("checked") != null)
				isChecked = bool.Parse(xml.Android("checked"));
		}

		public virtual bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				OnCheckedChanged();
			}
		}

		internal virtual void OnCheckedChanged() { }

		public void Toggle()
		{
			Checked = !Checked;
		}

		/// <summary>A tap toggles, then the click listeners run.</summary>
		public override bool PerformClick()
		{
			Toggle();
			base.PerformClick();
			return true;
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ToggleButton : CompoundButton
	{
		private string textOn = "ON";
		private string textOff = "OFF";

		public ToggleButton(Context context) : base(context)
		{
			OnCheckedChanged();
		}

		public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var xml = attrs as XmlAttributeSet;
			textOn = xml?.Android("textOn") ?? textOn;
			textOff = xml?.Android("textOff") ?? textOff;
			OnCheckedChanged();
		}

		internal override void OnCheckedChanged()
		{
			Text = Checked ? textOn : textOff;
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var src = (attrs as XmlAttributeSet)?.Android("src");
			if (src != null && src.StartsWith("@drawable/"))
				ImageResource = ResourceTable.IdOf("Drawable", src.Substring("@drawable/".Length));
		}

		/// <summary>The drawable resource shown.</summary>
		public int ImageResource { get; private set; }

		public void SetImageResource(int resId)
		{
			ImageResource = resId;
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }

		public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public LinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			if ((attrs as XmlAttributeSet)?.Android("orientation") == "vertical")
				Orientation = Orientation.Vertical;
		}

		public Orientation Orientation { get; set; }

		public void SetGravity(GravityFlags gravity) { }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class TwoLineListItem : RelativeLayout
	{
		public TwoLineListItem(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class TableLayout : LinearLayout
	{
		public TableLayout(Context context) : base(context) { Orientation = Orientation.Vertical; }
		public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
	}

	public class TableRow : LinearLayout
	{
		public TableRow(Context context) : base(context) { }
		public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver(DataSetObserver observer);
		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem(int position);

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public void RegisterDataSetObserver(DataSetObserver observer) { observers.Add(observer); }

		public void UnregisterDataSetObserver(DataSetObserver observer) { observers.Remove(observer); }

		public void NotifyDataSetChanged()
		{
			foreach (var observer in observers.ToArray())
				observer.OnChanged();
		}

	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }

		public override Java.Lang.Object GetItem(int position)
		{
			return this[position] as Java.Lang.Object;
		}
	}

	public class AdapterView : ViewGroup
	{
		private View emptyView;

		public AdapterView(Context context) : base(context) { }
		public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		internal virtual IAdapter RawAdapter { get { return null; } }

		public int Count { get { return RawAdapter?.Count ?? 0; } }

		/// <summary>Shown instead of the list while the adapter is empty.</summary>
		public View EmptyView
		{
			get { return emptyView; }
			set
			{
				emptyView = value;
				UpdateEmptyStatus();
			}
		}

		internal void UpdateEmptyStatus()
		{
			if (emptyView == null)
				return;
			var empty = Count == 0;
			emptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
			Visibility = empty ? ViewStates.Gone : ViewStates.Visible;
		}

		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null)
				return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : IAdapter
	{
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public abstract T Adapter { get; set; }

		internal override IAdapter RawAdapter { get { return Adapter; } }
	}

	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView(Context context) : base(context) { }
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool FastScrollEnabled { get; set; }
	}

	/// <summary>
	/// A list of rows from its adapter. Rows are laid out (GetView for each position, reusing
	/// the previous row as convertView) when the host draws the screen or taps a row.
	/// </summary>
	public class ListView : AbsListView
	{
		private IListAdapter adapter;
		private readonly Observer observer;

		private class Observer : DataSetObserver
		{
			private readonly ListView list;

			public Observer(ListView list) { this.list = list; }

			public override void OnChanged() { list.UpdateEmptyStatus(); }
		}

		public ListView(Context context) : this(context, null) { }

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			observer = new Observer(this);
		}

		public bool ItemsCanFocus { get; set; }

		public override IListAdapter Adapter
		{
			get { return adapter; }
			set
			{
				if (adapter != null)
					adapter.UnregisterDataSetObserver(observer);
				adapter = value;
				if (adapter != null)
					adapter.RegisterDataSetObserver(observer);
				RemoveAllViews();
				UpdateEmptyStatus();
			}
		}

		/// <summary>Builds the rows from the adapter and returns them.</summary>
		public IList<View> LayoutRows()
		{
			var scrap = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
			RemoveAllViews();
			var rows = new List<View>();
			var count = adapter?.Count ?? 0;
			for (int i = 0; i < count; i++)
			{
				var row = adapter.GetView(i, i < scrap.Count ? scrap[i] : null, this);
				if (row.Parent is ViewGroup old)
					old.RemoveView(row);
				AddView(row);
				rows.Add(row);
			}
			UpdateEmptyStatus();
			return rows;
		}
	}

	public class SearchView : LinearLayout
	{
		private readonly SearchAutoComplete queryText;

		public SearchView(Context context) : this(context, null) { }

		public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			queryText = new SearchAutoComplete(context) { Id = Android.Resource.Id.SearchSrcText };
			queryText.TextChanged += (sender, e) => {
				QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, queryText.Text));
			};
			AddView(queryText);
			var xml = attrs as XmlAttributeSet;
			QueryHint = xml?.Android("queryHint");
		}

		public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

		public string Query { get { return queryText.Text; } }

		public string QueryHint { get; set; }

		public void SetIconifiedByDefault(bool iconified) { }

		/// <summary>Typing a query (submitting is not used by the app).</summary>
		public void SetQuery(string query, bool submit)
		{
			queryText.Text = query;
		}

		public class SearchAutoComplete : EditText
		{
			public SearchAutoComplete(Context context) : base(context) { }
		}

		public class QueryTextChangeEventArgs : EventArgs
		{
			public QueryTextChangeEventArgs(bool handled, string newText)
			{
				Handled = handled;
				NewText = newText;
			}

			public bool Handled { get; set; }
			public string NewText { get; private set; }
		}
	}

	public class TabWidget : LinearLayout
	{
		public TabWidget(Context context) : base(context) { }
		public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>Tabs: indicators in the TabWidget, each tab's content an activity or a view.</summary>
	public class TabHost : FrameLayout
	{
		private readonly List<TabSpec> tabs = new List<TabSpec>();
		private LocalActivityManager activityManager;
		private FrameLayout tabContent;
		private int currentTab = -1;

		public TabHost(Context context) : base(context) { }
		public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public TabWidget TabWidget { get; private set; }

		public event EventHandler<TabChangeEventArgs> TabChanged;

		public void Setup()
		{
			TabWidget = FindViewById<TabWidget>(Android.Resource.Id.Tabs);
			tabContent = FindViewById<FrameLayout>(Android.Resource.Id.Tabcontent);
			if (TabWidget == null || tabContent == null)
				throw new Java.Lang.Exception("Your TabHost must have a TabWidget whose id attribute is 'android.R.id.tabs' and a FrameLayout whose id is 'android.R.id.tabcontent'");
		}

		public void Setup(LocalActivityManager activityGroup)
		{
			Setup();
			activityManager = activityGroup;
		}

		public TabSpec NewTabSpec(string tag)
		{
			return new TabSpec(tag);
		}

		public void AddTab(TabSpec tabSpec)
		{
			if (tabSpec.Indicator == null || tabSpec.Content == null)
				throw new ArgumentException("you must specify a way to create the tab indicator and content.");
			TabWidget.AddView(tabSpec.Indicator);
			tabs.Add(tabSpec);
			if (currentTab == -1)
				CurrentTab = 0;
		}

		public int CurrentTab
		{
			get { return currentTab; }
			set
			{
				if (value < 0 || value >= tabs.Count || value == currentTab)
					return;
				currentTab = value;
				var spec = tabs[value];
				if (activityManager == null)
					throw new Java.Lang.IllegalStateException("Did you forget to call 'public void setup(LocalActivityManager activityGroup)'?");
				var content = activityManager.StartActivity(spec.Tag, spec.Content).DecorView;
				for (int i = 0; i < tabContent.ChildCount; i++)
					tabContent.GetChildAt(i).Visibility = ViewStates.Gone;
				if (content.Parent == null)
					tabContent.AddView(content);
				content.Visibility = ViewStates.Visible;
				TabChanged?.Invoke(this, new TabChangeEventArgs(spec.Tag));
			}
		}

		public class TabSpec : Java.Lang.Object
		{
			internal TabSpec(string tag)
			{
				Tag = tag;
			}

			public string Tag { get; private set; }
			internal View Indicator;
			internal Intent Content;

			public TabSpec SetIndicator(View view)
			{
				Indicator = view;
				return this;
			}

			public TabSpec SetContent(Intent intent)
			{
				Content = intent;
				return this;
			}
		}

		public class TabChangeEventArgs : EventArgs
		{
			public TabChangeEventArgs(string tabId)
			{
				TabId = tabId;
			}

			public string TabId { get; private set; }
		}
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	/// <summary>A toast: its text is held for the host to show.</summary>
	public class Toast : Java.Lang.Object
	{
		private readonly string text;

		private Toast(string text)
		{
			this.text = text;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast(text);
		}

		public void Show()
		{
			AndroidHost.Toasts.Add(text);
		}
	}
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged() { }
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>Pull to refresh: the host's pull sets Refreshing and raises Refresh.</summary>
	public class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout(Context context) : base(context) { }
		public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler Refresh;

		public bool Refreshing { get; set; }

		public void SetColorScheme(params int[] colorResIds) { }

		/// <summary>The user's pull gesture.</summary>
		public void PerformRefresh()
		{
			if (Refreshing)
				return;
			Refreshing = true;
			Refresh?.Invoke(this, EventArgs.Empty);
		}
	}
}
