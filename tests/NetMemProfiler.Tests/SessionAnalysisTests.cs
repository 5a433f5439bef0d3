/*
 * Analyses a session file saved from the two-snapshot heap script and reopened through
 * SavedSession. The tests cover snapshot comparison, allocations grouped by call stack and by
 * method, root paths, and refusal of a file that is not a session. xUnit builds a new instance for
 * each test, so each test profiles, saves and reopens its own file, which Dispose closes and
 * deletes.
 */
using System;
using System.IO;
using Xunit;

namespace GaltaVan.NetMemProfiler.Tests
{
	public class SessionAnalysisTests : IDisposable
	{
		private readonly string fileName = Profiling.SaveSession(Profiling.Heap, 2);
		private readonly SavedSession saved;

		public SessionAnalysisTests()
		{
			saved = new SavedSession(fileName);
		}

		public void Dispose()
		{
			saved.File.Close();
			File.Delete(fileName);
		}

		private static string Stacks(ProfilerSession session, ClassCallStack[] stacks)
		{
			// Orders stacks by their frame names, so the text does not depend on the order the
			// session returns them in.
			Array.Sort(stacks, (a, b) => string.Join(">", session.GetFunctionNames(a.CallStack)).CompareTo(string.Join(">", session.GetFunctionNames(b.CallStack))));
			return string.Join("; ", Array.ConvertAll(stacks, s => string.Join(">", session.GetFunctionNames(s.CallStack)) + " " + s.AllocatedInstancesCount + " " + s.LiveInstancesCount));
		}

		[Fact]
		public void SnapShotsCompareWithTheChosenOne()
		{
			// Index 2 is past the two headers, so snapshot 1 is compared with Empty and both first
			// customers count as new and allocated.
			ClassInfo[] withEmpty = saved.Compare(2, 1);
			ClassInfo customers = Profiling.Find(withEmpty, "Demo.Customer");
			Assert.Equal(new[] { 2, 2, 0, 2 }, new[] { customers.InstancesCount, customers.NewInstancesCount, customers.RemovedInstancesCount, customers.AllocatedInstancesCount });

			ClassInfo[] withFirst = saved.Compare(1, 0);
			customers = Profiling.Find(withFirst, "Demo.Customer");
			Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { customers.InstancesCount, customers.NewInstancesCount, customers.RemovedInstancesCount, customers.AllocatedInstancesCount });
			// Orders 6 and 7 are 32 bytes each.
			Assert.Equal(64, Profiling.Find(withFirst, "Demo.Order").TotalSize);
		}

		[Fact]
		public void CallStacksAreGroupedAtTheirDepth()
		{
			// Each Read replaces Objects, so reading the previous snapshot first leaves the
			// current snapshot's objects for the calls below.
			SnapShotData previous = saved.Read(1);
			SnapShotData current = saved.Read(0);

			Assert.Equal("Customer..ctor>Customer.Main 2 1; Customer.Main 0 1; Order.Load>Customer..ctor>Customer.Main 1 1; Order.Load>Customer.Main 3 2",
				Stacks(saved.Session, saved.Session.GetAllCallStacks(-1, current, previous, saved.Objects)));
			// At depth 1, stacks merge on their first frame: Order.Load gathers stacks 100 and
			// 103, giving 3 plus 1 allocated and 2 plus 1 live.
			Assert.Equal("Customer..ctor 2 1; Customer.Main 0 1; Order.Load 4 3",
				Stacks(saved.Session, saved.Session.GetAllCallStacks(1, current, previous, saved.Objects)));

			ClassCallStack[] customerStacks = saved.Session.GetCallStacks((IntPtr)2, 1, current, previous, saved.Objects);
			Assert.Equal("Customer..ctor 0 1", Stacks(saved.Session, customerStacks));
		}

		[Fact]
		public void MethodsCountChildAllocationsOnlyWhenAsked()
		{
			SnapShotData previous = saved.Read(1);
			SnapShotData current = saved.Read(0);

			Assert.Equal("Customer..ctor 2 1; Customer.Main 0 1; Order.Load 4 3",
				Stacks(saved.Session, saved.Session.GetAllMethods(false, current, previous, saved.Objects)));
			// Counting children credits each stack to every method on it, so Main, which is on all
			// four stacks, sums 2+0+1+3 allocated and 1+1+1+2 live.
			Assert.Equal("Customer..ctor 3 2; Customer.Main 6 5; Order.Load 4 3",
				Stacks(saved.Session, saved.Session.GetAllMethods(true, current, previous, saved.Objects)));

			CallStack load = saved.Session.GetCallStack((IntPtr)103);
			Assert.Equal(2, saved.Session.GetCallStackDetails(load, 1, current, previous).Length);
			Assert.Equal(3, saved.Session.GetMethodDetailsWithChildren((IntPtr)10, current, previous).Length);
		}

		[Fact]
		public void RootPathsLeadToIdentifiedAndOtherRoots()
		{
			saved.Read(0);
			ObjectInfo name = (ObjectInfo)saved.Objects[4];
			ObjectInfo order = (ObjectInfo)saved.Objects[6];

			// The name is reached from the static root, the list, through customer 2.
			RootPath[] paths = saved.Session.GetRootPaths(saved.Objects, name, true);
			Assert.Single(paths);
			Assert.Equal(new uint[] { 1, 2 }, Array.ConvertAll(paths[0].GetObjectEntries(), o => o.ObjectNo));
			Assert.Equal("<static> All", paths[0].RootReferee.Text);

			// Order 6 is itself a root with no identified referee, so asking for identified roots
			// finds no path for it.
			paths = saved.Session.GetRootPaths(saved.Objects, order, false);
			Assert.Single(paths);
			Assert.Empty(paths[0].GetObjectEntries());
			Assert.Null(paths[0].RootReferee);
			Assert.Empty(saved.Session.GetRootPaths(saved.Objects, order, true));
		}

		[Fact]
		public void FileThatIsNoSessionIsRefused()
		{
			string other = Path.GetTempFileName();
			File.WriteAllText(other, "not a session");
			Assert.Throws<IOException>(() => new ProfilerSessionFile(other));
			// Opening without sharing succeeds only if the refused constructor left no handle on
			// the file.
			new FileStream(other, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
			File.Delete(other);

			Assert.Throws<FileNotFoundException>(() => new ProfilerSessionFile(other));
			Assert.False(File.Exists(other));
		}
	}
}
