using System;
using System.IO;
using System.Threading;
using Xunit;

namespace GaltaVan.NetMemProfiler.Tests
{
	/// <summary>
	/// Profiles the profiled-process stand-in, as the main form does from Profiler > Start on.
	/// </summary>
	internal sealed class Profiling : IDisposable
	{
		/// <summary>
		/// ProfiledApp.exe is looked for next to the test assembly.
		/// </summary>
		internal static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

		// Two snapshots: the list (1) keeps customer 2 and drops customer 3 and its name (5); orders 6 and 7 are new,
		// 7 loaded by Load called from the customer's .ctor (stack 103).
		internal const string Heap = @"
class 1 System.String
class 2 Demo.Customer
class 3 Demo.Order
class 4 System.Collections.ArrayList
method 10 2 .ctor
method 11 3 Load
method 12 2 Main
field 20 2 All
stack 100 11 12
stack 101 10 12
stack 102 12
stack 103 11 10 12
alloc 4 102 1 24
alloc 2 101 2 48
alloc 1 100 5 200
object 1 4 102 24 0 2 3
object 2 2 101 24 0 4
object 3 2 101 24 0 5
object 4 1 100 40 0
object 5 1 100 40 0
root 1
staticroot 1 20
gc 1
collect
alloc 3 100 3 96
alloc 1 101 2 80
alloc 3 103 1 32
object 1 4 102 24 0 2
object 2 2 101 24 0 4
object 4 1 100 40 0
object 6 3 100 32 2
object 7 3 103 32 2
root 1
staticroot 1 20
root 6
gc 3
collect
";

		internal readonly ProfilerSession Session = new ProfilerSession();
		internal readonly ProfilerClient Client;
		internal ProfilerState State;
		internal string StateInfo;
		/// <summary>
		/// Holds the heap script passed to ProfiledApp.exe; it is deleted in Dispose.
		/// </summary>
		private readonly string heapFile = Path.GetTempFileName();
		/// <summary>
		/// Set once per state change. WaitFor rechecks State in a loop, so a missed intermediate
		/// state does no harm.
		/// </summary>
		private readonly AutoResetEvent stateChanged = new AutoResetEvent(false);

		/// <param name="identifyRoots">The "Identify roots" setting that the profiling starts with; the user's own is put back once it runs.</param>
		internal Profiling(string heap, bool identifyRoots = true)
		{
			File.WriteAllText(heapFile, heap);
			Client = new ProfilerClient(ProfilingType.Application, Session, Path.Combine(Folder, "ProfiledApp.exe"), "\"" + heapFile + "\"");
			// Subscribed before Start so the change to Running is not missed.
			Client.ProfilerStateChanged += (source, e) => { State = e.State; StateInfo = e.StateInfo; stateChanged.Set(); };
			// The setting is put back in the finally block, even when Start or the wait fails.
			bool setting = ProfilerSettings.EnableRootIdentification;
			ProfilerSettings.EnableRootIdentification = identifyRoots;
			try
			{
				Client.Start();
				WaitFor(ProfilerState.Running);
			}
			finally
			{
				ProfilerSettings.EnableRootIdentification = setting;
			}
		}

		internal void WaitFor(ProfilerState state)
		{
			while (State != state)
			{
				// Reaching Stopped early fails with StateInfo as the message. When Stopped is the
				// awaited state, the loop ends before this check.
				Assert.False(State == ProfilerState.Stopped, StateInfo);
				// Each wait is bounded by 30 seconds so a hung profiler fails the test instead of
				// blocking it.
				Assert.True(stateChanged.WaitOne(30000), "Waiting for " + state + ", still " + State);
			}
		}

		internal void Collect()
		{
			ManualResetEvent finished = new ManualResetEvent(false);
			Client.CollectHeapSnapshot((source, e) => finished.Set());
			Assert.True(finished.WaitOne(30000));
			// Waits for Running again so the next call starts from that state.
			WaitFor(ProfilerState.Running);
		}

		/// <summary>
		/// Profiles the heap, saving each of its snapshots, and returns the session file written.
		/// </summary>
		internal static string SaveSession(string heap, int snapShots)
		{
			string fileName = Path.GetTempFileName();
			using (Profiling profiling = new Profiling(heap))
			{
				ProfilerSessionFile sessionFile = new ProfilerSessionFile();
				for (int i = 0; i < snapShots; i++)
				{
					profiling.Collect();
					sessionFile.WriteSnapShot(profiling.Client.CurrentSnapShot, profiling.Client.CurrentObjects.Values);
				}
				sessionFile.WriteSession(profiling.Session, fileName);
				sessionFile.Close();
			}
			return fileName;
		}

		internal static ClassInfo Find(ClassInfo[] classes, string name)
		{
			return Array.Find(classes, c => c.ToString() == name);
		}

		public void Dispose()
		{
			// WaitForExit(0) checks without blocking. The process can still end before Kill, hence
			// the catch.
			if (Client.ProfiledProcess != null && !Client.ProfiledProcess.WaitForExit(0))
			{
				try
				{
					Client.ProfiledProcess.Kill();
				}
				catch (System.ComponentModel.Win32Exception)
				{
					// It ended meanwhile.
				}
			}
			// Disposed after the process is gone.
			Client.Dispose();
			File.Delete(heapFile);
		}
	}
}
