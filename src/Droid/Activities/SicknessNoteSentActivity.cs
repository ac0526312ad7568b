/*
 * Lists the certificates sent for a patient, with pull-to-refresh and a tap that toggles a note
 * between selected for editing and not. It talks to other components through broadcasts on one
 * action string. OnActionReceived turns incoming "action" extras into view-model calls. The Notify
 * methods send the enableModify, enableCancel, enableReply and viewMode states when the matching
 * view-model properties change. The receiver is registered in OnResume and unregistered in
 * OnPause, and _listenerRegistered keeps either step from running twice.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Widget;
using cyriLia.Certificati.Core.ViewModels;
using cyriLia.Certificati.Core.ViewModels.Data;
using cyriLia.Certificati.Droid.Activities.Adapters;
using Android.Views;

namespace cyriLia.Certificati.Droid.Activities
{
	[Activity (Label = "Certificati inviati al SAC", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]			
	public class SicknessNoteSentActivity : ActivityBase<SicknessNoteSentViewModel>
	{
		protected ListView SicknessNoteSentListView;
		Android.Support.V4.Widget.SwipeRefreshLayout Refresher;
		SicknessNoteListAdapter _adapter;
		ActionBroadcastReceiver _listener;
		bool _listenerRegistered;

		public SicknessNoteSentActivity() : base()
		{
			
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView (Resource.Layout.activity_sickness_note_sent);

			// This view is added to the list's parent and set as the list's EmptyView, so it shows
			// whenever the adapter has no rows.
			var emptyListView = new TextView(this);
			emptyListView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			emptyListView.Text = "nessun certificato inviato";
			emptyListView.SetTextColor(Color.Gray);
			emptyListView.Gravity = GravityFlags.Center;
			
			SicknessNoteSentListView = FindViewById<ListView> (Resource.Id.sickNotesSentListView);
			SicknessNoteSentListView.ItemsCanFocus = true;
			SicknessNoteSentListView.EmptyView = emptyListView;
			// Tapping the selected row again (compared with ==) clears the selection and returns
			// to View mode. Tapping any other row selects it and switches to Edit mode.
			SicknessNoteSentListView.ItemClick += (s, e) => {
				if (ViewModel.SelectedSicknessNote == ViewModel.SicknessNotes[e.Position]) 
				{
					ViewModel.SelectedSicknessNote = null;
					ViewModel.ViewMode = SicknessNoteSentViewModel.SentViewMode.View;
				} 
				else 
				{
					ViewModel.SelectedSicknessNote = ViewModel.SicknessNotes[e.Position];
					ViewModel.ViewMode = SicknessNoteSentViewModel.SentViewMode.Edit;
				}
			};
			// The layout may lack the refresher, so every use of it, including OnLoading, checks
			// for null.
			Refresher = FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout> (Resource.Id.extended_sicknessnote_sent_refresher);
			if (Refresher != null)
			{
				Refresher.SetColorScheme (
					Resource.Color.material_blue_500, 
					Resource.Color.material_lime_500, 
					Resource.Color.material_orange_500, 
					Resource.Color.material_red_500);
				// Pull-to-refresh and Refresh() load with true, while a patient change loads with
				// false.
				Refresher.Refresh += (a, b) => ViewModel.LoadAsync (true);
			}
		
			(SicknessNoteSentListView.Parent as ViewGroup).AddView(emptyListView);
		
			// These observers are registered before Patient is assigned below, so the assignment
			// can start the first load.
			this.RegisterObserver(
				vm => vm.Patient, 
				() => ViewModel.LoadAsync(false));
			
			this.RegisterObserver(
				vm => vm.EnableModify,
				NotifyModify);

			this.RegisterObserver(
				vm => vm.EnableCancel,
				NotifyCancel);

			this.RegisterObserver(
				vm => vm.EnableReply,
				NotifyReply);
				
			this.RegisterObserver(
				vm => vm.ViewMode,
				NotifyViewMode);

			// The "ViewMode" extra must exactly name a SentViewType member; a missing or unknown
			// value makes Enum.Parse throw.
			ViewModel.CurrentView = (SicknessNoteSentViewModel.SentViewType)Enum.Parse(typeof(SicknessNoteSentViewModel.SentViewType), Intent.GetStringExtra("ViewMode"));
			
			// Ottengo il paziente passato come argomento dall'activity chiamante
			ViewModel.Patient = GetNavigationArgument<cyriLia.Certificati.Core.Model.Patient>(Pages.Arguments.Patient);

			SicknessNoteSentListView.Adapter = _adapter = new SicknessNoteListAdapter(this, ViewModel);
			
			// The receiver is created once here and is registered only while the activity is
			// resumed.
			_listener = new ActionBroadcastReceiver(OnActionReceived);
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (!_listenerRegistered)
			{
				RegisterReceiver(_listener, new IntentFilter("it.valvivex.cyrilia.sicknessnotesent"), "it.cyrilia.certificati.permission.SICKNESSNOTESENT", null);
				_listenerRegistered = true;
			}
		}
		
		protected override void OnPause ()
		{
			base.OnPause ();
			if (_listenerRegistered)
			{
				UnregisterReceiver(_listener);
				_listenerRegistered = false;
			}
		}

		/// <summary>
		/// While a swipe refresh is showing, its spinner follows IsLoading and stops when loading
		/// ends. Any other load uses the base indicator.
		/// </summary>
		protected override void OnLoading()
		{
			if (Refresher != null && Refresher.Refreshing)
				Refresher.Refreshing = ViewModel.IsLoading.Value;
			else
				base.OnLoading();
		}
		
		void Refresh()
		{
			ViewModel.LoadAsync(true);
		}
		
		/// <summary>
		/// Each action is tested on its own and unknown values are ignored. That includes the
		/// enable and viewMode values this activity broadcasts itself on the same action string.
		/// </summary>
		void OnActionReceived(Context context, Intent intent)
		{
			if (_adapter == null) return;
			
			string action = intent.GetStringExtra("action");	
			if (action == "requestCancel") ViewModel.CancelSicknessNoteAsync();
			if (action == "reply") ViewModel.ReplySicknessNote();
			if (action == "startEdit") ViewModel.ViewMode = SicknessNoteSentViewModel.SentViewMode.Edit;
			if (action == "endEdit")
			{
				ViewModel.ViewMode = SicknessNoteSentViewModel.SentViewMode.View;
				ViewModel.SelectedSicknessNote = null;
			}
			if (action == "refresh") Refresh();
			if (action == "compose") ViewModel.ComposeSicknessNote();
			// After the view-model handler runs, only the view mode and modify state are sent
			// again; cancel and reply are not.
			if (action == "viewChanged")
			{
				ViewModel.OnCurrentViewChanged();
				NotifyViewMode();
				NotifyModify();
			}
		}
		
		void NotifyModify()
		{
			var intent = new Intent("it.valvivex.cyrilia.sicknessnotesent");
			intent.PutExtra("action", "enableModify");
			// A null flag is sent as false, so listeners always receive a bool.
			intent.PutExtra("action_value", ViewModel.EnableModify ?? false);
			SendBroadcast(intent);
		}
		
		void NotifyCancel()
		{
			var intent = new Intent("it.valvivex.cyrilia.sicknessnotesent");
			intent.PutExtra("action", "enableCancel");
			intent.PutExtra("action_value", ViewModel.EnableCancel ?? false);
			SendBroadcast(intent);
		}
		
		void NotifyReply()
		{
			var intent = new Intent("it.valvivex.cyrilia.sicknessnotesent");
			intent.PutExtra("action", "enableReply");
			intent.PutExtra("action_value", ViewModel.EnableReply ?? false);
			SendBroadcast(intent);
		}

		void NotifyViewMode()
		{

			// Undefined is never broadcast. Any other mode is sent as its enum name.
			if (ViewModel.ViewMode == SicknessNoteSentViewModel.SentViewMode.Undefined) return;
			var intent = new Intent("it.valvivex.cyrilia.sicknessnotesent");
			intent.PutExtra("action", "viewMode");
			intent.PutExtra("action_value", ViewModel.ViewMode.ToString());
			SendBroadcast(intent);
		}
	}

	/// <summary>
	/// Forwards each OnReceive to the delegate given at construction; registering it is up to the
	/// caller.
	/// </summary>
	public class ActionBroadcastReceiver : BroadcastReceiver
	{
		private readonly Action<Context,Intent> onActionReceived;
		public ActionBroadcastReceiver(Action<Context,Intent> onActionReceived)
		{
			this.onActionReceived = onActionReceived;
		}

		public override void OnReceive (Context context, Intent intent)
		{
			onActionReceived(context, intent);
		}
	}
}
