/*
 * String keys for MessagingCenter notifications. SyncService and Diagnostics use them to announce
 * exceptions, report events, and the start and stop of long-running work.
 */
using System;

namespace cyriLia.Certificati
{
	public static class Messages
	{
		public static readonly string ExceptionOccurred = "Exception.Occurred";

		public static readonly string UserAuthenticated = "User.Authenticated";

		public static readonly string UserAnonymous = "User.Anonymous";

		public static readonly string LongRunningProcessStarted = "LongRunningProcess.Started";

		public static readonly string LongRunningProcessStopped = "LongRunningProcess.Stopped";

		public static readonly string EventOccurred = "Event.Occurred";
	}
}
