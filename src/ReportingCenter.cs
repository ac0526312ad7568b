/*
 * Holds ReportEvent, the identifier and string properties that Diagnostics sends with
 * EventOccurred. EnsureIsInitialized starts Xamarin Insights only if it is not already running.
 */
using System.Collections.Generic;
using Android.Content;

namespace cyriLia.Certificati
{
	public class ReportingCenter
	{
		static void EnsureIsInitialized ( Context context )
		{
			if ( !Xamarin.Insights.IsInitialized )
			{
				Xamarin.Insights.Initialize ( "YOUR_INSIGHTS_API_KEY" , context );
			}
		}

		public static void Init ( Context context )
		{
		}

		public class ReportEvent
		{
			public ReportEvent ()
			{
				// Created here so callers can add properties without a null check.
				Properties = new Dictionary<string, string> ();
			}
			public string Identifier { get; set; }

			public IDictionary<string, string> Properties { get; set; }
		}
	}
}
