/*
 * Shows Android alert dialogs and hands the user's button choice back as a Task result. Each
 * method looks up the workflow and dispatcher services, posts the dialog building to the
 * dispatcher, and returns the task of a TaskCompletionSource that completes when a dialog button
 * is pressed.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace cyriLia.Certificati.Droid
{
	/// <summary>
	/// User Dialog service. Uses AlertDialog on the most recent activity.
	/// </summary>
	public class AndroidDialogService : IDialogService, IDeviceService
	{
		public Task<MessagingResult> Ask(string title, string message, string button1, string button2)
		{
			var workflow = ApplicationController.Current.GetService<IApplicationWorkflow>() as AndroidApplicationWorkflow;
			
			// With an empty message the title becomes the body and the title is cleared; for
			// example, Ask("Saved", "", ...) shows "Saved" as the message with no title.
			if (string.IsNullOrEmpty(message))
			{
				message = title;
				title = "";
			}

			var uithread = ApplicationController.Current.GetService<IDispatcherService>();
			var tcs = new TaskCompletionSource<MessagingResult>();
			
			uithread.Dispatch(() => {
				var builder = new AlertDialog.Builder(workflow.CurrentActivity).SetTitle(title).SetMessage(message);
				// button1 is the negative button and yields Button1, while button2 is the positive
				// button and yields Button2.
				builder.SetNegativeButton(button1, (s, e) => { tcs.TrySetResult(MessagingResult.Button1); });
				builder.SetPositiveButton (button2, (s, e) => { tcs.TrySetResult(MessagingResult.Button2); });
				builder.Show();
			});
			
			return tcs.Task;
		}

		public Task<MessagingResult> Inform(string title, string message, string buttonText)
		{
			var workflow = ApplicationController.Current.GetService<IApplicationWorkflow>() as AndroidApplicationWorkflow;
			
			var uithread = ApplicationController.Current.GetService<IDispatcherService>();
			var tcs = new TaskCompletionSource<MessagingResult>();
			
			uithread.Dispatch(() => {
				new AlertDialog.Builder(workflow.CurrentActivity).SetTitle(title).SetMessage(message).
					SetNeutralButton(buttonText, (s, e) => { tcs.TrySetResult(MessagingResult.Button1); } ).Show();
			});
			
			return tcs.Task;
		}
	}
}
