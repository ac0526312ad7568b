// The console device: runs the app on the stand-in Android host and lets a person use it by
// typed commands, one a line from stdin (so they can be piped), printing the screen after each.
//   dotnet run --project stubs/Device -- [--data DIR] [--pref name=value ...]
// The app's own log (logcat) goes to DIR/logcat.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace Device
{
	static class Program
	{
		static int Main(string[] args)
		{
			var data = "device-data";
			var preferences = new List<KeyValuePair<string, string>>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
					data = args[++i];
				else if (args[i] == "--pref" && i + 1 < args.Length && args[i + 1].Contains('='))
				{
					var pair = args[++i].Split('=', 2);
					preferences.Add(new KeyValuePair<string, string>(pair[0], pair[1]));
				}
				else
				{
					Console.Error.WriteLine("usage: Device [--data DIR] [--pref name=value ...]");
					return 2;
				}
			}

			var screen = Console.Out;
			Directory.CreateDirectory(data);
			var logcat = new StreamWriter(Path.Combine(data, "logcat.txt"), true) { AutoFlush = true };
			Console.SetOut(logcat);
			Console.SetError(logcat);

			using (var session = new Session())
			{
				try
				{
					screen.Write(session.Start(data, preferences));
				}
				catch (InvalidOperationException e)
				{
					screen.WriteLine("! " + e.Message);
					return 1;
				}

				string line;
				while (Prompt(screen) && (line = Console.In.ReadLine()) != null)
				{
					line = line.Trim();
					if (line.Length == 0 || line.StartsWith("#"))
						continue;
					if (Console.IsInputRedirected)
						screen.WriteLine("> " + line);
					if (line == "quit")
						break;
					screen.Write(session.Run(line));
				}
			}
			return 0;
		}

		/// <summary>A person typing gets a prompt; piped commands are echoed instead.</summary>
		static bool Prompt(TextWriter screen)
		{
			if (!Console.IsInputRedirected)
				screen.Write("> ");
			return true;
		}
	}
}
