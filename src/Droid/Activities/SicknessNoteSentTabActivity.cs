/*
 * Hosts the sent sickness-note list as a tab activity whose content is SicknessNoteSentActivity,
 * and coordinates with it through broadcasts on one action string that carry action and
 * action_value extras. The receiver is registered in OnResume and removed in OnPause, so messages
 * are heard only between those two calls. Tab changes, menu choices and action-mode clicks become
 * outgoing broadcasts. Incoming viewMode messages open or close an action mode whose lifecycle
 * reports the edit state back.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Content.PM;
using Android.Runtime;
using Android.Widget;
using cyriLia.Certificati.Core.ViewModels;

namespace cyriLia.Certificati.Droid.Activities
{
	[Activity (Label = "Certificati", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SicknessNoteSentTabActivity : TabActivity, ActionMode.ICallback
	{
		private ActionBroadcastReceiver _listener;
		private bool _listenerRegistered = false;
		/// <summary>
		/// Holds the direction of the navigation in progress. GoBack and the new-note menu item set
		/// it, and OnPause consumes it to choose the transition animation.
		/// </summary>
		private MovingDirections Moving=MovingDirections.None;

		enum MovingDirections
		{
			None=0,
			Back,
			Forward
		}

		protected override void OnCreate (Bundle bundle)
		{
#pragma warning disable 618
			// Window features must be requested before any content is added, so this call comes
			// before base.OnCreate.
			Window.RequestFeature(WindowFeatures.ActionBar);
#pragma warning restore 618

			base.OnCreate (bundle);

			RequestedOrientation = ScreenOrientation.Portrait;

			if (ActionBar!=null)
			{
                ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
				ActionBar.SetHomeButtonEnabled (true);
				ActionBar.SetDisplayShowHomeEnabled (true);
                ActionBar.SetIcon(Resource.Drawable.ab_icon);
			}

			var view1 = LayoutInflater.From (this).Inflate (Resource.Layout.TabItem, TabHost.TabWidget, false);
			var view2 = LayoutInflater.From (this).Inflate (Resource.Layout.TabItem, TabHost.TabWidget, false);
            view1.FindViewById<TextView>(Resource.Id.TabItemTextView).Text = "Inviati dal dispositivo";
            view2.FindViewById<TextView>(Resource.Id.TabItemTextView).Text = "Inviati al SAC";
			var intent1 = new Intent (this, typeof(SicknessNoteSentActivity));
			// Each child intent carries the page identifier this activity received and a ViewMode
			// naming a SentViewType value.
			intent1.PutExtra ("PageIdentifier", Intent.GetStringExtra ("PageIdentifier"));
            intent1.PutExtra("ViewMode", SicknessNoteSentViewModel.SentViewType.FromDevice.ToString());
			var intent2 = new Intent (this, typeof(SicknessNoteSentActivity));
			intent2.PutExtra ("PageIdentifier", Intent.GetStringExtra ("PageIdentifier"));
            intent2.PutExtra("ViewMode", SicknessNoteSentViewModel.SentViewType.FromMEF.ToString());

            TabHost.AddTab (TabHost.NewTabSpec ("tab2").SetIndicator (view2).SetContent (intent2));
			TabHost.TabChanged += HandleTabChanged;
			_listener=new ActionBroadcastReceiver (OnActionReceived);
		}

		protected override void OnResume ()
		{
			base.OnResume ();

			// The flag pairs each registration with the single unregistration in OnPause, because
			// unregistering a receiver that is not registered throws.
			if (!_listenerRegistered)
			{
				// Every message on this action string travels both ways: child activities send
				// enableModify and viewMode here, and this activity sends viewChanged, refresh,
				// compose, reply, requestCancel, startEdit and endEdit. Only senders that hold the
				// app's own signature permission are heard.
				RegisterReceiver (_listener, new IntentFilter ("it.valvivex.cyrilia.sicknessnotesent"), "it.cyrilia.certificati.permission.SICKNESSNOTESENT", null);
				_listenerRegistered = true;
			}
		}

		protected override void OnPause ()
		{
			// Animazione
			if (Moving==MovingDirections.Forward)
			{
				Moving = MovingDirections.None;
				OverridePendingTransition(Resource.Animation.indietro_slide_in, Resource.Animation.avanti_slide_out);
			}
			else if (Moving==MovingDirections.Back)
			{
				Moving = MovingDirections.None;
				OverridePendingTransition(Resource.Animation.avanti_slide_in, Resource.Animation.indietro_slide_out);
			}

			base.OnPause ();
			if (_listenerRegistered)
			{
				UnregisterReceiver (_listener);
				_listenerRegistered = false;
			}
		}

		private IMenuItem menu_edit=null;

		private void OnActionReceived (Context context, Intent intent)
		{
			var action=intent.GetStringExtra ("action");
			switch (action)
			{
			case "enableModify":
				var edit=intent.GetBooleanExtra("action_value", false);
				if (menu_edit!=null)
					menu_edit.SetVisible(edit);
				break;
			case "viewMode":
				var mode=intent.GetStringExtra ("action_value");
				// An action mode is started only for edit when none is active, and finished only
				// for view when one is active; other values and repeats are ignored. Starting and
				// finishing it trigger OnCreateActionMode and OnDestroyActionMode, which broadcast
				// startEdit and endEdit.
				if (actionMode==null && mode!=null && mode.Equals("edit", StringComparison.OrdinalIgnoreCase))
				{
					// Attiva nostra
					actionMode=this.StartActionMode(this);
				}
				else if (actionMode!=null && mode!=null && mode.Equals("view", StringComparison.OrdinalIgnoreCase))
				{
					//Disattiva
					actionMode.Finish();
					actionMode=null;
				}
				break;
			default:
				break;
			}
		}

		private void HandleTabChanged (object sender, TabHost.TabChangeEventArgs e)
		{
			var intent=new Intent ("it.valvivex.cyrilia.sicknessnotesent");
			intent.PutExtra ("action", "viewChanged");
			// For example, switching to the tab added in OnCreate sends viewChanged with
			// action_value tab2.
			intent.PutExtra ("action_value", e.TabId);
			SendBroadcast (intent);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
            this.MenuInflater.Inflate(Resource.Menu.SicknessNoteSentMenu, menu);		
			// A LayoutInflater accepts a factory only once, so one is installed only when none is
			// set yet.
			if (LayoutInflater.Factory==null)
				LayoutInflater.Factory=new LayoutInflaterFactory();
			return base.OnCreateOptionsMenu (menu);
		}

		public override void OnBackPressed ()
		{
			// The base call finishes the activity. GoBack then marks the direction as Back, so
			// OnPause plays the back animation, and asks the application controller to navigate
			// back.
			base.OnBackPressed ();
			GoBack ();
		}

		private void GoBack ()
		{
			Moving = MovingDirections.Back;
			ApplicationController.Current.NavigateBack ();
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
            // The three checks are independent, and each case still falls through to the base
            // handler, whose result is returned.
            if (item.ItemId == Android.Resource.Id.Home)
			{
				GoBack ();
			}

            if (item.ItemId == Resource.Id.SicknessNoteSentMenuRefresh)
			{
				var intent=new Intent ("it.valvivex.cyrilia.sicknessnotesent");
				intent.PutExtra ("action", "refresh");
				SendBroadcast (intent);
			}

            if (item.ItemId == Resource.Id.SicknessNoteSentMenuNew)
			{
				// Forward is set before the compose broadcast, so the forward animation is used
				// when this activity pauses.
				Moving = MovingDirections.Forward;
				var intent=new Intent ("it.valvivex.cyrilia.sicknessnotesent");
				intent.PutExtra ("action", "compose");
				SendBroadcast (intent);
			}

			return base.OnOptionsItemSelected (item);
		}








		private ActionMode actionMode;

		public bool OnActionItemClicked (ActionMode mode, IMenuItem item)
		{
			var intent=new Intent ("it.valvivex.cyrilia.sicknessnotesent");
            // The cancel item sends requestCancel; any other item in the edit menu sends reply.
            if (item.ItemId == Resource.Id.SicknessNoteSentMenu_Annulla)
				intent.PutExtra ("action", "requestCancel");
			else
				intent.PutExtra ("action", "reply");
			SendBroadcast (intent);
			return true;
		}
		private bool _editMode=false;

		public bool OnCreateActionMode (ActionMode mode, IMenu menu)
		{
            this.MenuInflater.Inflate(Resource.Menu.SicknessNoteSentMenu_Edit, menu);
			_editMode = true;
			SignalEditMode ();
			return true;
		}

		public void OnDestroyActionMode (ActionMode mode)
		{
			_editMode = false;
			SignalEditMode ();
		}

		public bool OnPrepareActionMode (ActionMode mode, IMenu menu)
		{
			// Returning false tells the framework the menu was not changed.
			return false;
		}

		private void SignalEditMode ()
		{
			var intent=new Intent ("it.valvivex.cyrilia.sicknessnotesent");
			intent.PutExtra ("action", _editMode ? "startEdit" : "endEdit");
			SendBroadcast (intent);
		}
	}
}
