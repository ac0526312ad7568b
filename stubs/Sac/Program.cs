// Stand-in for the SAC service: the command that runs it,
//   dotnet run --project stubs/Sac -- --port P [--data FILE]
// serving on http://127.0.0.1:P/ until Ctrl+C.
using System;
using System.Threading;

namespace Sac
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            string data = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: Sac --port P [--data FILE]");
                    return 2;
                }
            }

            using (var server = new SacServer(data))
            {
                server.Start(port);
                Console.WriteLine($"SAC stand-in listening on {server.BaseAddress} (data: {data ?? "built-in sac-data.json"})");
                foreach (var doctor in server.Doctors)
                {
                    Console.WriteLine($"  doctor {doctor.User}, password {doctor.Password}, pincode {doctor.Pincode}, region {doctor.Region}, ASL {doctor.Asl}, {doctor.Patients.Count} patients");
                }
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }
    }
}
