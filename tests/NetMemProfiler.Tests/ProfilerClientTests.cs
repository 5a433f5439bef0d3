/*
 * Drives ProfilerClient against ProfiledApp.exe as it plays the two-snapshot heap script, through
 * the Profiling helper that starts it and waits on its state changes. The tests check the
 * comparison of the second snapshot with the first, object links and roots, and that a saved
 * session compares as the live one does. They also check stopping with or without terminating, and
 * the events raised on exit, lost connection, module unload and evaluation error.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace GaltaVan.NetMemProfiler.Tests
{
	public class ProfilerClientTests
	{
		[Fact]
		public void SecondSnapshotIsComparedWithTheFirst()
		{
			using (Profiling profiling = new Profiling(Profiling.Heap))
			{
				profiling.Collect();
				profiling.Collect();
				ProfilerClient client = profiling.Client;

				Assert.Equal(2, client.CurrentSnapShot.SnapShotNumber);
				Assert.Equal(1, client.PreviousSnapShot.SnapShotNumber);
				// Objects 1, 2, 4, 6 and 7 are live after the second collect.
				Assert.Equal(5, client.CurrentSnapShot.TotalInstancesCount);

				ClassInfo[] classes = profiling.Session.CompareSnapshots(client.CurrentSnapShot, client.PreviousSnapShot, client.CurrentObjects);
				ClassInfo customers = Profiling.Find(classes, "Demo.Customer");
				// Customer 2 stays and customer 3 is dropped; the second part of the script
				// allocates no customer, so none are new or allocated.
				Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { customers.InstancesCount, customers.NewInstancesCount, customers.RemovedInstancesCount, customers.AllocatedInstancesCount });
				ClassInfo strings = Profiling.Find(classes, "System.String");
				// The second part allocates two strings of 80 bytes in all, and the first snapshot
				// held strings 4 and 5 at 40 bytes each.
				Assert.Equal(2, strings.AllocatedInstancesCount);
				Assert.Equal(80, strings.AllocatedBytesCount);
				Assert.Equal(80, strings.PrevTotalSize);
				Assert.Equal(2, Profiling.Find(classes, "Demo.Order").NewInstancesCount);

				// Referees are linked from the references, and the roots arrive with their objects.
				ObjectInfo name = (ObjectInfo)client.CurrentObjects[4];
				// The name, object 4, is referenced only by customer 2.
				Assert.Equal(new uint[] { 2 }, name.GetReferees());
				Assert.Equal(3, name.GetAge(client.CurrentSnapShot.GcCount));
				ObjectInfo list = (ObjectInfo)client.CurrentObjects[1];
				Assert.Equal(1, list.RootRefereesCount);
				// The staticroot line ties the list to field 20, All, which Demo.Customer
				// declares.
				Assert.Equal("<static> All", list.GetIdentifiedRootReferees()[0].Text);
				Assert.Equal("Demo.Customer", list.GetIdentifiedRootReferees()[0].ClassInfo.ToString());
			}
		}

		[Fact]
		public void SavedSessionOpensWithTheSameNumbers()
		{
			string fileName = Path.GetTempFileName();
			using (Profiling profiling = new Profiling(Profiling.Heap))
			{
				ProfilerClient client = profiling.Client;
				ProfilerSessionFile sessionFile = new ProfilerSessionFile();
				profiling.Collect();
				sessionFile.WriteSnapShot(client.CurrentSnapShot, client.CurrentObjects.Values);
				profiling.Collect();
				Assert.True(sessionFile.CanWriteSnapShot(client.CurrentSnapShot));
				sessionFile.WriteSnapShot(client.CurrentSnapShot, client.CurrentObjects.Values);
				sessionFile.WriteSession(profiling.Session, fileName);
				sessionFile.Close();

				ClassInfo[] live = profiling.Session.CompareSnapshots(client.CurrentSnapShot, client.PreviousSnapShot, client.CurrentObjects);
				SavedSession saved = new SavedSession(fileName);
				// Headers are reversed to newest first, so index 0 is snapshot 2 and Compare(1, 0)
				// matches the live comparison.
				Assert.Equal(new[] { "Snapshot 2", "Snapshot 1" }, Array.ConvertAll(saved.Headers, h => h.Name.Substring(0, 10)));
				ClassInfo[] read = saved.Compare(1, 0);
				Assert.Equal(Describe(live), Describe(read));
			}
			File.Delete(fileName);
		}

		internal static string Describe(ClassInfo[] classes)
		{
			// Sorts the caller's array in place by class name, so both sides line up whatever
			// order they arrive in.
			Array.Sort(classes, (a, b) => a.ToString().CompareTo(b.ToString()));
			return string.Join("; ", Array.ConvertAll(classes, c => string.Join(" ", c, c.InstancesCount, c.NewInstancesCount, c.RemovedInstancesCount,
				c.TotalSize, c.PrevTotalSize, c.MinSize, c.MaxSize, c.AllocatedInstancesCount, c.AllocatedBytesCount)));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void StopTerminatesTheApplicationOnlyWhenAsked(bool terminate)
		{
			using (Profiling profiling = new Profiling(Profiling.Heap + "collect\n"))
			{
				profiling.Collect();
				profiling.Client.Stop(terminate);
				profiling.WaitFor(ProfilerState.Stopped);

				// A requested stop reports no state info.
				Assert.Null(profiling.StateInfo);
				Assert.False(profiling.Client.IsStarted);
				Assert.True(profiling.Client.ProfiledProcess.WaitForExit(30000));
				// Left to itself, the application plays the rest of its heap and ends well.
				Assert.Equal(terminate, profiling.Client.ProfiledProcess.ExitCode != 0);
			}
		}

		[Fact]
		public void EndOfTheProcessAndLostConnectionRaiseTheirEvents()
		{
			// The exiting application reaches its exit line after the second collect, while the
			// other one is killed to cut its connection.
			using (Profiling exiting = new Profiling(Profiling.Heap + "exit\n"))
			using (Profiling killed = new Profiling(Profiling.Heap))
			{
				ManualResetEvent terminated = new ManualResetEvent(false);
				ManualResetEvent lost = new ManualResetEvent(false);
				exiting.Client.ApplicationTerminated += (source, e) => terminated.Set();
				killed.Client.ConnectionLost += (source, e) => lost.Set();

				exiting.Collect();
				exiting.Collect();
				killed.Client.ProfiledProcess.Kill();

				Assert.True(terminated.WaitOne(30000));
				Assert.True(lost.WaitOne(30000));
				// The end of the application also leaves the client stopped.
				Assert.False(exiting.Client.IsStarted);
			}
		}

		[Fact]
		public void UnloadedModuleAndEvaluationErrorAreReported()
		{
			// The unload and evalerror lines follow the heap, so both events come after the second
			// collect.
			using (Profiling profiling = new Profiling(Profiling.Heap + "unload\nevalerror\n"))
			{
				ManualResetEvent unloaded = new ManualResetEvent(false);
				ManualResetEvent evaluationError = new ManualResetEvent(false);
				profiling.Client.ModuleUnloaded += (source, e) => unloaded.Set();
				profiling.Client.EvaluationErrorOccured += (source, e) => evaluationError.Set();

				profiling.Collect();
				profiling.Collect();

				Assert.True(unloaded.WaitOne(30000));
				Assert.True(evaluationError.WaitOne(30000));
			}
		}

		[Fact]
		public void WithoutRootIdentificationNoIdentifiedRootsArrive()
		{
			// Roots still reach the list, but with root identification off none of them is
			// identified.
			using (Profiling profiling = new Profiling(Profiling.Heap, false))
			{
				profiling.Collect();
				ObjectInfo list = (ObjectInfo)profiling.Client.CurrentObjects[1];
				Assert.Equal(1, list.RootRefereesCount);
				Assert.Equal(0, list.IdentifiedRootRefereesCount);
			}
		}
	}
}
