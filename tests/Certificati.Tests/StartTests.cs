using System.IO;
using Android.App;
using cyriLia.Certificati;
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
			}
		}
	}
}
