/*
 * Classifies an exception, reports it through MessagingCenter and returns the exception the caller
 * should throw, as SyncService does. Web failures are wrapped in a communication-error exception,
 * and any other exception is returned unchanged.
 */
using System;
using System.Net;
using System.Diagnostics;

using Android.Widget;
using cyriLia.Certificati.Core;

namespace cyriLia.Certificati
{
	public class Diagnostics
	{
		/// <summary>
		/// Traces the and throws the specified Exception.
		/// </summary>
		public static Exception TraceAndRethrow ( Exception ex )
		{
            Exception e = ex;
			string severity = "error";

			if ( ex is WebException )
			{
                WebException wex = ex as WebException;

				// An unreachable host, a failed connection, a missing cache entry, or a 502 or 503
				// response downgrades the report to a warning.
				if ( wex.Status == WebExceptionStatus.NameResolutionFailure || wex.Status == WebExceptionStatus.ConnectFailure || wex.Status == WebExceptionStatus.CacheEntryNotFound )
				{
					severity = "warning";
				}

                if (wex.Response is HttpWebResponse){
                    HttpWebResponse resp = wex.Response as HttpWebResponse;
                    
                    if(resp.StatusCode == HttpStatusCode.BadGateway || resp.StatusCode == HttpStatusCode.ServiceUnavailable){
                        severity = "warning";
                    }
                }

                // Protocol errors get a message that advises retrying or resetting the login
                // credentials. Other web errors append the original message.
                if (wex.Status == WebExceptionStatus.ProtocolError)
                {
                    //Try to explain the exception..
                    e = new Exception("Si è verificato un errore nella comunicazione. Riprovare più tardi. Se il problema persiste, provare a reimpostare le credenziali di accesso.", wex);
                }
                else
                {
                    e = new Exception("Si è verificato un errore nella comunicazione. Riprovare più tardi. Dettagli: " + wex.Message, ex);
                }
                           
			}

			// Reports carry the original exception, not the wrapper. Errors go out as
			// ExceptionOccurred, and warnings go out as an EventOccurred report holding the
			// message and stack trace.
			if ( severity == "error" )
			{
                MessagingCenter.Send<object, Exception> ( Core.Context.Current , Messages.ExceptionOccurred , ex );
			}
			else if ( severity == "warning" )
			{
				var reportEvent = new ReportingCenter.ReportEvent ();
				reportEvent.Identifier = "Warning";
				reportEvent.Properties.Add ( "Message" , ex.Message );
				reportEvent.Properties.Add ( "StackTrace" , ex.StackTrace );
                MessagingCenter.Send<object, ReportingCenter.ReportEvent> ( Core.Context.Current , Messages.EventOccurred , reportEvent );
			}

			return e;
		}
	}
}
