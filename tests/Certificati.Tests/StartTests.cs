using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using cyriLia.Certificati;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Model;
using Xunit;

namespace Certificati.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstStartRunsInitAndOpensWelcome()
		{
			string screen;
			using (TestApp.Start(out screen))
			{
				Assert.StartsWith("-- Certificati [WelcomeActivity]", screen);
				foreach (var id in new[] { "[ActivateButton]", "[ButtonCompile]", "[InfoButton]", "[LoadingLabel]", "[mnsettings]" })
					Assert.Contains(id, screen);

				// Init copied the reference database and flagged the app as set up.
				Assert.True(File.Exists(Path.Combine(AndroidHost.DataDirectory, "base.db")));
				Assert.Equal("0", ApplicationController.Current.Settings.Get(Constants.Settings.NotLogged));
				Assert.Equal("0", ApplicationController.Current.Settings.Get(Constants.Settings.DeleteDB));
				// The certificates sent from this device are keyed by their own id alone.
				Assert.Equal("Id", ConnectionProvider.Get(Databases.ClinicalRecords).GetMapping<SicknessNoteRete>().PK.Name);

				// From any thread, RunOnMainThread runs the action on the main looper.
				var ran = new ManualResetEventSlim();
				Task.Run(() => ApplicationController.Current.RunOnMainThread(() => { if (Looper.MyLooper() == Looper.MainLooper) ran.Set(); })).Wait();
				Assert.True(ran.Wait(5000));
			}
		}
	}
}
