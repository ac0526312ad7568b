// Stand-in for Xamarin.Insights, the analytics service: it only records that it was started;
// nothing is sent anywhere.
using Android.Content;

namespace Xamarin
{
	public static class Insights
	{
		public static bool IsInitialized { get; private set; }

		public static void Initialize(string apiKey, Context appContext)
		{
			IsInitialized = true;
		}
	}
}
