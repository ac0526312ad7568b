// Stand-in for the Android host (Mono.Android): dialogs - Dialog, AlertDialog and its Builder,
// ProgressDialog. A shown dialog is held by the host (AndroidHost.Dialogs) to be shown and
// pressed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context)
		{
			// A dialog needs a looper on the thread that builds it, as on Android.
			Looper.Required();
			Context = context;
			Cancelable = true;
		}

		public Context Context { get; private set; }

		public bool IsShowing { get; private set; }

		internal bool Cancelable { get; private set; }

		public string Title { get; private set; }

		public event EventHandler ShowEvent;
		public event EventHandler DismissEvent;

		internal void SetTitle(string title) { Title = title; }

		public void SetCancelable(bool flag) { Cancelable = flag; }

		public void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			AndroidHost.Dialogs.Add(this);
			// The show and dismiss listeners are called by a message, as on Android.
			AndroidHost.Post(() => ShowEvent?.Invoke(this, EventArgs.Empty));
		}

		public void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			AndroidHost.Dialogs.Remove(this);
			AndroidHost.Post(() => DismissEvent?.Invoke(this, EventArgs.Empty));
		}

		/// <summary>The back key on a cancelable dialog.</summary>
		public void Cancel()
		{
			Dismiss();
		}
	}

	public class AlertDialog : Dialog
	{
		public const int ButtonPositive = -1;
		public const int ButtonNegative = -2;
		public const int ButtonNeutral = -3;

		internal class ButtonInfo
		{
			public int Which;
			public string Text;
			public EventHandler<DialogClickEventArgs> Handler;
		}

		internal readonly List<ButtonInfo> buttons = new List<ButtonInfo>();
		internal string[] items;
		internal EventHandler<DialogClickEventArgs> itemsHandler;

		protected AlertDialog(Context context) : base(context) { }

		public string Message { get; private set; }

		public View CustomTitle { get; private set; }

		public View View { get; private set; }

		public void SetMessage(string message) { Message = message; }

		public void SetView(View view) { View = view; }

		internal void SetCustomTitle(View view) { CustomTitle = view; }

		/// <summary>The buttons' texts, positive first as Android lays them out right to left.</summary>
		public IEnumerable<string> ButtonTexts
		{
			get { return buttons.OrderBy(b => b.Which == ButtonNegative ? 1 : b.Which == ButtonNeutral ? 2 : 0).Select(b => b.Text); }
		}

		public IEnumerable<string> Items { get { return items ?? new string[0]; } }

		/// <summary>Presses the button (or list item) with this text: its handler runs and the dialog closes.</summary>
		public bool Press(string text)
		{
			var button = buttons.FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));
			if (button != null)
			{
				button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
				Dismiss();
				return true;
			}
			var index = Array.FindIndex(items ?? new string[0], i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
			if (index >= 0)
			{
				itemsHandler?.Invoke(this, new DialogClickEventArgs(index));
				Dismiss();
				return true;
			}
			return false;
		}

		public class Builder : Java.Lang.Object
		{
			private readonly Context context;
			private string title;
			private View customTitle;
			private string message;
			private View view;
			private readonly List<ButtonInfo> buttons = new List<ButtonInfo>();
			private string[] items;
			private EventHandler<DialogClickEventArgs> itemsHandler;

			public Builder(Context context)
			{
				this.context = context;
			}

			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetCustomTitle(View customTitleView) { customTitle = customTitleView; return this; }
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetView(View view) { this.view = view; return this; }

			private Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				buttons.RemoveAll(b => b.Which == which);
				buttons.Add(new ButtonInfo { Which = which, Text = text, Handler = handler });
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return SetButton(ButtonPositive, text, handler); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return SetButton(ButtonNegative, text, handler); }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { return SetButton(ButtonNeutral, text, handler); }

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
			{
				this.items = items;
				itemsHandler = handler;
				return this;
			}

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				dialog.SetTitle(title);
				dialog.SetCustomTitle(customTitle);
				dialog.SetMessage(message);
				dialog.SetView(view);
				dialog.buttons.AddRange(buttons);
				dialog.items = items;
				dialog.itemsHandler = itemsHandler;
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}

	public enum ProgressDialogStyle
	{
		Spinner = 0,
		Horizontal = 1,
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }

		public bool Indeterminate { get; set; }

		/// <summary>
		/// The style is ignored in this stub, and nothing of progress is drawn.
		/// </summary>
		public void SetProgressStyle(ProgressDialogStyle style) { }
	}
}
