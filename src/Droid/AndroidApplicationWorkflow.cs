/*
 * Tracks the app's activities through Android lifecycle callbacks and turns page identifiers into
 * activity launches or system intents for SMS, mail, map and dial. Arguments sent to a page are
 * kept in memory under its identifier. Arguments returned by NavigateBack are kept under a new
 * GUID handle, read through GetArgument and dropped by CleanUpArguments. Counting activity starts
 * against stops detects when the whole app goes to the background, which drives the access-code
 * timeout in AccessCodeHandler. The activity stack lets Kill finish every tracked activity and
 * gives a fallback target when no activity has started yet.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using cyriLia.Certificati.Droid.Activities;
using System.Collections.Generic;
using System.Collections;
using Android.Net;
using System.Linq;

namespace cyriLia.Certificati.Droid
{
	public class AndroidApplicationWorkflow : Java.Lang.Object, IApplicationWorkflow, Application.IActivityLifecycleCallbacks
	{
		/// <summary>
		/// Starts and stops counted since the app last went to the background; both go back to zero
		/// when they become equal.
		/// </summary>
		private int started;
		private int stopped;
		/// <summary>
		/// Set on each OnActivityStarted. Navigation launches from it and falls back to the top of
		/// activityStack while it is null.
		/// </summary>
		public Activity CurrentActivity { get; set; }
		
		/// <summary>
		/// Argument dictionaries keyed by page identifier for forward navigation, or by a GUID
		/// handle for returned results. Each entry stays until it is replaced or removed.
		/// </summary>
		private IDictionary<string, IDictionary<string, Object>> pageArguments; 
		
		/// <summary>
		/// Activities in creation and resume order. Resuming pushes again, so one activity can
		/// appear more than once, and destroying it removes its first occurrence.
		/// </summary>
		public DynamicStack<Activity> activityStack = new DynamicStack<Activity>();

		public AndroidApplicationWorkflow()
		{
			pageArguments = new Dictionary<string, IDictionary<string, object>>();
		}

		public void RunOnMainThread(Action action)
		{
			// Posts the action to the main looper's queue, so it runs later on the UI thread even
			// when called from that thread.
			new Handler(Looper.MainLooper).Post(action);
		}

		private void Debug(Activity activity, string state)
		{
			var now = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff");
			var name = activity.GetType().Name;
			
			Console.WriteLine("[{0}] {1} {2}", now, name, state);
		}

		/* 
		 * Activity: Application lifecycle callbacks
		 */
		
		public void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState)
		{
			Debug(activity, "CREATED");
		
			activityStack.Push(activity);

			// Looks up the platform's action bar title view by resource name to apply the app
			// typeface. When no such view is found, the title keeps its default look.
			var action_bar_title_id = Android.Content.Res.Resources.System.GetIdentifier("action_bar_title", "id", "android");
			
			var actionbartitle = activity.Window.FindViewById<TextView>(action_bar_title_id);
			
			if(actionbartitle!=null)
			{
				actionbartitle.Typeface = Theme.DefaultTypeface;
			}
		}

		public void OnActivityDestroyed(Activity activity)
		{
			Debug(activity, "DESTROYED");
		
			activityStack.Remove(activity);
		}

		public void OnActivityPaused(Activity activity)
		{
			Debug(activity, "PAUSED");
		}

		public void OnActivityResumed(Activity activity)
		{
			Debug(activity, "RESUMED (" + started + ")");
			
			// Pushes the resumed activity, moving it to the top if it is already there, then
			// checks whether the access-code timeout has passed.
			activityStack.Push(activity);
			
			AccessCodeHandler.EnterForeground();
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
		
		}

		public void OnActivityStarted(Activity activity)
		{
			// Counted at start, so that each stop has its start (a pause and resume alone
			// changes nothing).
			started++;
			Debug(activity, "STARTED");
			CurrentActivity = activity;
		}

		public void OnActivityStopped(Activity activity)
		{
			stopped++;
			Debug(activity, "STOPPED (" + stopped + ")");
			
			// When every started activity has stopped, none is visible, so the app counts as
			// backgrounded. Example: A starts (1), B starts (2), A stops (1 of 2), B stops (2 of
			// 2), which means background and the clock starts.
			if(stopped==started)
			{
				Debug(activity, "APPLICATION IN BACKGROUND (" + stopped + "," + started +")");
				stopped=started=0;
				
				AccessCodeHandler.EnterBackground();
			}
			else
			{
				Debug(activity, "STOPPED != RESUMED (" + stopped + "," + started +")");
			}
		}

		/*
		 * IDisposable implementation
		 */
		
		public new void Dispose()
		{

		}

		/*
		 * IApplicationWorkflow implementation
		 */

		public void Kill()
		{
			// Pops and finishes activities from the top down until the stack is empty.
			while(activityStack.Count>0)
				activityStack.Pop().Finish();
		}

		public void NavigateTo(string identifier, object state, IDictionary<string, object> arguments)
		{
			// A null type means the identifier is a system action that BuildIntent handles, or an
			// unknown one, for which no intent is built and nothing happens.
			Type activityType = SelectActivityFromIdentifier(identifier);
			
			Intent intent = BuildIntent(identifier, arguments, activityType);
			
			if (intent != null)
			{
                // Falls back to the most recent tracked activity when none has started yet.
                if (CurrentActivity == null)
                    CurrentActivity = activityStack.Peek();

                try
                {
                    // Edit patient, access code, send MEF, settings, region selector and usage
                    // rights start for a result with request codes 1 to 6, so the caller can tell
                    // the replies apart. Other pages start normally. All of them slide in from the
                    // right except access code, settings and usage rights.
                    if (activityType == typeof (EditPatientActivity))
                    {
                        CurrentActivity.StartActivityForResult(intent, 1);
                        CurrentActivity.OverridePendingTransition(Resource.Animation.slide_in_right,
                            Resource.Animation.slide_out_left);
                    }
                    else if (activityType == typeof (AccessCodeActivity))
                    {
                        CurrentActivity.StartActivityForResult(intent, 2);
                    }
                    else if (activityType == typeof (SendMEFActivity))
                    {
                        CurrentActivity.StartActivityForResult(intent, 3);
                        CurrentActivity.OverridePendingTransition(Resource.Animation.slide_in_right,
                            Resource.Animation.slide_out_left);
                    }
                    else if (activityType == typeof (SettingsActivity))
                    {
                        CurrentActivity.StartActivityForResult(intent, 4);
                    }
                    else if (activityType == typeof(RegionSelectorActivity))
                    {
                        CurrentActivity.StartActivityForResult(intent, 5);
                        CurrentActivity.OverridePendingTransition(Resource.Animation.slide_in_right,
                            Resource.Animation.slide_out_left);
                    }
                    else if (activityType == typeof(UsageRightsActivity))
                    {
                        CurrentActivity.StartActivityForResult(intent, 6);
                    }
                    else
                    {
                        CurrentActivity.StartActivity(intent);
                        CurrentActivity.OverridePendingTransition(Resource.Animation.slide_in_right,
                            Resource.Animation.slide_out_left);
                    }
                }
                    catch (ActivityNotFoundException ex)
                {
                    // When no app can handle the intent, a short Italian toast chosen by the
                    // identifier is shown, and the exception is not rethrown.
                    string message;

                    if (Pages.Identifiers.Map == identifier)
                    {
                        message =
                            "Impossibile aprire la mappa. Nessun servizio di mappe disponibile.";
                    }
                    else if (Pages.Identifiers.SendSMS == identifier)
                    {
                        message =
                            "Impossibile comporre il messaggio. Nessun servizio di messaggistica disponibile.";
                    }
                    else if (Pages.Identifiers.SendMail == identifier)
                    {
                        message =
                            "Impossibile inviare l'e-mail. Nessun client di posta disponibile.";
                    }
                    else if (Pages.Identifiers.Phone == identifier)
                    {
                        message = "Impossibile effettuare una chiamata su questo dispositivo.";
                    }
                    else
                    {
                        message = "Impossibile avviare l'azione.";
                    }

                    Toast.MakeText(CurrentActivity, message, ToastLength.Short).Show();
                }
            }
		}

		public void NavigateTo(string identifier)
		{
			// Forwards with null arguments, and then with null state.
			NavigateTo(identifier, null);
		}

		public void NavigateTo(string identifier, IDictionary<string, object> arguments)
		{
			NavigateTo(identifier, null, arguments);
		}
		
	    public void NavigateBack()
	    {
	        NavigateBack(null);
	    }
	    
	    public void NavigateBack(IDictionary<string, object> arguments)
	    {
            // Closes the current activity. When arguments are given, they are stored under a new
            // GUID sent as the Ok result extra "ReturnArgumentIdentifier", so the previous
            // activity can read them with GetArgument.
            if (CurrentActivity == null)
                CurrentActivity = activityStack.Peek();

            if (CurrentActivity==null)
	            throw new ArgumentException("Impossibile trovare l'activity in esecuzione");
	            
	        if(arguments!=null)
	        {
	            var handle = Guid.NewGuid().ToString();
	            var intent = new Intent();
	            intent.PutExtra("ReturnArgumentIdentifier", handle);
	            
	            if(pageArguments.ContainsKey(handle)) {
	                pageArguments.Remove(handle);
	            }
	            
	            pageArguments.Add(handle, arguments);
	            
	            CurrentActivity.SetResult(Result.Ok, intent);
	        }
	        
	        // The slide-back animation is applied only when no result arguments are returned.
	        CurrentActivity.Finish();
	        
	        if(arguments==null)
	            CurrentActivity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
	    }
	    
        public T GetArgument<T>(string handle, string name)
        {
            if (handle != null && pageArguments.ContainsKey(handle))
            {
                // Returns the value stored under name if it is of type T. A missing handle or
                // name, or a value of another type, yields default(T), for example 0 for int.
                return pageArguments[handle].Where(i => i.Key == name).Select(i => i.Value).OfType<T>().FirstOrDefault();
            }

            return default(T);	            
        }

        public void CleanUpArguments(string handle)
        {
            if (handle != null && pageArguments.ContainsKey(handle)) {
                pageArguments.Remove(handle);
            }
        }
	    
        /// <summary>
        /// For known activity types, builds an explicit intent and stores the arguments under the
        /// identifier, replacing earlier ones. For system actions, builds an implicit intent from
        /// required argument keys, and the dictionary indexer throws if a key is absent. Any other
        /// identifier returns null.
        /// </summary>
        private Intent BuildIntent(string identifier, IDictionary<string, object> arguments, Type activityType)
		{
			Intent intent = null;
			
			if(activityType != null) {
                Context context = CurrentActivity ?? Android.App.Application.Context;
                intent = new Intent(context, activityType);

			    // Welcome and Patients launch with ClearTop and ClearTask so earlier screens are
			    // removed. Other pages use ReorderToFront, which brings an existing instance
			    // forward instead of creating a new one.
			    var flags = activityType == typeof(WelcomeActivity) || activityType == typeof (PatientsActivity) ?
			        ActivityFlags.ClearTop | ActivityFlags.ClearTask :
			        ActivityFlags.ReorderToFront;
			        
			    intent.AddFlags(flags);
			    // PageIdentifier lets the started activity find its arguments in pageArguments
			    // through GetArgument.
			    intent.PutExtra("PageIdentifier", identifier);
			    
			    if (pageArguments.ContainsKey(identifier))
			    {
			        pageArguments.Remove(identifier);
			    }
			    
			    pageArguments.Add(identifier, arguments);
			}
			else if(Pages.Identifiers.SendSMS == identifier) {
				var smsUri = Android.Net.Uri.Parse("smsto:" + arguments["sms_target"].ToString());
				intent = new Intent(Intent.ActionSendto, smsUri);
				intent.PutExtra("sms_body", arguments["sms_text"].ToString());
			}
			else if(Pages.Identifiers.SendMail == identifier) {
				intent = new Intent(Intent.ActionSend);
				intent.PutExtra(Intent.ExtraEmail, new string[] {arguments["email_address"].ToString()});
				intent.PutExtra(Intent.ExtraSubject, arguments["email_subject"].ToString());
				intent.PutExtra(Intent.ExtraText, arguments["email_body"].ToString());
				// The message/rfc822 type limits the chooser to apps that handle e-mail.
				intent.SetType("message/rfc822");
			}
			else if(Pages.Identifiers.Map == identifier) {
				// geo:0,0 with q asks a maps app to search for the encoded address rather than
				// show a fixed coordinate.
				var googleNavURI = Android.Net.Uri.Parse("geo:0,0?q=" + Android.Net.Uri.Encode(arguments["map_address"].ToString()));
				intent = new Intent(Intent.ActionView,googleNavURI); 
			}
			else if (Pages.Identifiers.Phone == identifier) {
				var uri = Android.Net.Uri.Parse("tel:" + arguments["phone_number"].ToString());
				// ActionDial opens the dialer with the number filled in, without placing the call.
				intent = new Intent(Intent.ActionDial,uri);
			}
			
			return intent;
		}

		
		/// <summary>
		/// Maps page identifiers to activity classes; WriteSicknessNote and NewCertificate share
		/// CertificateActivity. Unlisted identifiers, including the system actions, return null.
		/// </summary>
		private static Type SelectActivityFromIdentifier(string identifier)
		{
			Type activityType = null;

			if (Pages.Identifiers.Welcome == identifier)
			{
				activityType = typeof(WelcomeActivity);
			}
			else if(Pages.Identifiers.SogeiAuthorization == identifier)
			{
				activityType = typeof(AuthorizationActivity);
			}
            else if (Pages.Identifiers.Patients == identifier)
			{
				activityType = typeof(PatientsActivity);
			}
			else if (Pages.Identifiers.PatientDetail == identifier)
			{
				activityType = typeof(PatientDetailActivity);
			}
			else if (Pages.Identifiers.WriteSicknessNote == identifier || Pages.Identifiers.NewCertificate == identifier)
			{
				activityType = typeof(CertificateActivity);
			}
			else if(Pages.Identifiers.EditPatient == identifier)
			{
				activityType = typeof(EditPatientActivity);
			}
			else if (Pages.Identifiers.SendMEF == identifier)
			{
				activityType = typeof(SendMEFActivity);
			}
			else if (Pages.Identifiers.SicknessNotesSent == identifier)
			{
				activityType = typeof(SicknessNoteSentTabActivity);
			}
			else if(Pages.Identifiers.Settings == identifier)
			{
				activityType = typeof(SettingsActivity);
			}
			else if(Pages.Identifiers.SetAccessCode == identifier)
			{
				activityType = typeof(SetAccessCodeActivity);
			}
			else if(Pages.Identifiers.AccessCode == identifier)
			{
				activityType = typeof(AccessCodeActivity);
			}
			else if(Pages.Identifiers.UsageRights == identifier)
			{
				activityType = typeof(UsageRightsActivity);
			}
		    else if (Pages.Identifiers.RegionSelector == identifier)
		    {
		        activityType = typeof(RegionSelectorActivity);
		    }
            else if (Pages.Identifiers.AslSelector == identifier)
		    {
		        activityType = typeof(AslSelectorActivity);
		    }

			return activityType;
		}
	}
}
