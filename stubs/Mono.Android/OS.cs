// Stand-in for the Android host (Mono.Android): Android.OS - the main Looper thread with its
// SynchronizationContext, Handler, Bundle and Build.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Android.OS
{
	public interface IBinder
	{
	}

	/// <summary>
	/// The message loop of the main thread. Messages run one at a time in due-time order; the
	/// thread carries a SynchronizationContext that posts here, so awaits and
	/// TaskScheduler.FromCurrentSynchronizationContext continue on it.
	/// </summary>
	public sealed class Looper
	{
		private class Message
		{
			public long Due;
			public long Seq;
			public Action Action;
			public bool Probe;
		}

		private static readonly object creation = new object();
		private static Looper main;

		private readonly object gate = new object();
		private readonly List<Message> queue = new List<Message>();
		private long seq;
		private bool running;
		private long lastActivity = Environment.TickCount64;
		private int pendingOperations;

		/// <summary>Uncaught exceptions thrown by messages; on a phone they end the app.</summary>
		public readonly List<Exception> Errors = new List<Exception>();

		public Thread Thread { get; private set; }

		private Looper()
		{
			Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
			Thread.Start();
		}

		public static Looper MainLooper
		{
			get
			{
				lock (creation)
				{
					if (main == null)
						main = new Looper();
					return main;
				}
			}
		}

		public static Looper MyLooper()
		{
			return main != null && Thread.CurrentThread == main.Thread ? main : null;
		}

		/// <summary>The calling thread's looper; only the main thread has one here.</summary>
		internal static Looper Required()
		{
			var looper = MyLooper();
			if (looper == null)
				throw new Java.Lang.Exception("Can't create handler inside thread that has not called Looper.prepare()");
			return looper;
		}

		public bool IsCurrentThread { get { return Thread.CurrentThread == Thread; } }

		internal void Post(Action action, long delayMillis, bool probe = false)
		{
			lock (gate)
			{
				queue.Add(new Message { Due = Environment.TickCount64 + Math.Max(0, delayMillis), Seq = seq++, Action = action, Probe = probe });
				Monitor.PulseAll(gate);
			}
		}

		private Message Next()
		{
			lock (gate)
			{
				while (true)
				{
					Message next = null;
					foreach (var m in queue)
						if (next == null || m.Due < next.Due || (m.Due == next.Due && m.Seq < next.Seq))
							next = m;

					var now = Environment.TickCount64;
					if (next != null && next.Due <= now)
					{
						queue.Remove(next);
						running = true;
						return next;
					}
					Monitor.Wait(gate, next == null ? 1000 : (int)Math.Min(1000, next.Due - now));
				}
			}
		}

		private void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
			while (true)
			{
				var message = Next();
				try
				{
					message.Action();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
					lock (gate)
						Errors.Add(e);
				}
				finally
				{
					lock (gate)
					{
						running = false;
						if (!message.Probe)
							lastActivity = Environment.TickCount64;
						Monitor.PulseAll(gate);
					}
				}
			}
		}

		internal void OperationStarted() { Interlocked.Increment(ref pendingOperations); }

		/// <summary>Async handlers of a closed app no longer count as work.</summary>
		internal void ForgetOperations()
		{
			Interlocked.Exchange(ref pendingOperations, 0);
		}

		internal void OperationCompleted()
		{
			Interlocked.Decrement(ref pendingOperations);
			lock (gate)
				lastActivity = Environment.TickCount64;
		}

		/// <summary>
		/// Lets the host ask whether the app is only waiting for the user (an open dialog), in
		/// which case its pending async handlers do not keep it busy.
		/// </summary>
		public static Func<bool> WaitingForUser;

		/// <summary>Set by the host: true while a progress dialog shows that the app is working.</summary>
		public static Func<bool> ShowingProgress;

		private const int StalledMillis = 2000;

		/// <summary>
		/// Runs the action on this looper and waits until the app is idle: nothing due within a
		/// second, nothing run for quietMillis and no async handler still running (unless the app
		/// waits for the user, or nothing ran for two seconds). Returns false when timeoutMillis passed first.
		/// </summary>
		public bool RunAndWaitIdle(Action action, int timeoutMillis = 20000, int quietMillis = 300)
		{
			if (IsCurrentThread)
			{
				action?.Invoke();
				return true;
			}
			if (action != null)
				Post(action, 0);

			var deadline = Environment.TickCount64 + timeoutMillis;
			while (Environment.TickCount64 < deadline)
			{
				Thread.Sleep(20);
				bool quiet;
				long quietFor;
				lock (gate)
				{
					var now = Environment.TickCount64;
					quietFor = now - lastActivity;
					quiet = !running && quietFor >= quietMillis && !queue.Exists(m => m.Due <= now + 1000);
				}
				if (!quiet)
					continue;
				// A person waits while a progress dialog is on screen.
				var loading = false;
				Send(() => loading = ShowingProgress != null && ShowingProgress(), true);
				if (loading)
					continue;
				// An async handler still running keeps the app busy, unless the app waits for the
				// user or nothing has happened for a while (a handler left waiting for good).
				if (Volatile.Read(ref pendingOperations) > 0 && quietFor < StalledMillis)
				{
					var waiting = false;
					Send(() => waiting = WaitingForUser != null && WaitingForUser(), true);
					if (!waiting)
						continue;
				}
				return true;
			}
			return false;
		}

		/// <summary>Runs the action on this looper and waits for it to finish.</summary>
		public void Send(Action action)
		{
			Send(action, false);
		}

		/// <summary>A probe (the host looking at the app) does not count as the app being busy.</summary>
		internal void Send(Action action, bool probe)
		{
			if (IsCurrentThread)
			{
				action();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() => {
					try { action(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				}, 0, probe);
				done.Wait();
			}
			if (error != null)
				throw new InvalidOperationException(error.Message, error);
		}

		public List<Exception> TakeErrors()
		{
			lock (gate)
			{
				var errors = new List<Exception>(Errors);
				Errors.Clear();
				return errors;
			}
		}
	}

	internal class LooperSynchronizationContext : SynchronizationContext
	{
		private readonly Looper looper;

		public LooperSynchronizationContext(Looper looper)
		{
			this.looper = looper;
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			looper.Post(() => d(state), 0);
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			looper.Send(() => d(state));
		}

		public override void OperationStarted()
		{
			looper.OperationStarted();
		}

		public override void OperationCompleted()
		{
			looper.OperationCompleted();
		}

		public override SynchronizationContext CreateCopy()
		{
			return this;
		}
	}

	public class Handler : Java.Lang.Object
	{
		private readonly Looper looper;

		public Handler() : this(Looper.Required()) { }

		public Handler(Looper looper)
		{
			this.looper = looper;
		}

		public bool Post(Action action)
		{
			looper.Post(action, 0);
			return true;
		}
	}

	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		internal object Get(string key)
		{
			object value;
			return Values.TryGetValue(key, out value) ? value : null;
		}
	}

	public enum BuildVersionCodes
	{
		IceCreamSandwich = 14,
		IceCreamSandwichMr1 = 15,
		JellyBean = 16,
		JellyBeanMr1 = 17,
		JellyBeanMr2 = 18,
		Kitkat = 19,
		KitkatWatch = 20,
		Lollipop = 21,
	}

	/// <summary>The device's build values: the console machine this runs on.</summary>
	public static class Build
	{
		public static readonly string Manufacturer = "Console";
		public static readonly string Model = Environment.MachineName;
		public static readonly string CpuAbi = RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? "arm64-v8a"
			: RuntimeInformation.ProcessArchitecture == Architecture.X64 ? "x86_64" : RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();

		public static class VERSION
		{
			public static readonly BuildVersionCodes SdkInt = BuildVersionCodes.Lollipop;
			public static readonly string Release = "5.0";
		}
	}
}
