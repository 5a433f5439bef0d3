/*
 * Checks how UnmanagedMemoryTracker sorts a scripted address space into physical and committed
 * memory entries around one private profiler region, with the script passed through a temporary
 * file named by an environment variable. Entries are compared as sorted strings, and so are their
 * differences and entries written to and read back from a binary stream.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace GaltaVan.NetMemProfiler.Tests
{
	public class NativeMemoryTests
	{
		/// <summary>
		/// Sorting makes the text independent of entry order; an entry without a file name shows
		/// two spaces before its size.
		/// </summary>
		private static string Entries(MemoryEntry[] entries)
		{
			string[] lines = Array.ConvertAll(entries, e => e.Share + " " + e.Type + " " + e.FileName + " " + e.Size);
			Array.Sort(lines);
			return string.Join("; ", lines);
		}

		private static UnmanagedMemoryTracker Tracker(string addressSpace)
		{
			string fileName = Path.GetTempFileName();
			File.WriteAllText(fileName, addressSpace);
			Environment.SetEnvironmentVariable("NETMEMPROFILER_ADDRESS_SPACE", fileName);
			// Takes 0x1000 bytes of the private region at 0x00600000, so that region's four
			// resident pages split into 4096 bytes of ProfilerData and 12288 of UnmanagedData.
			MemoryRegion[] profilerRegions = { new MemoryRegion(MemoryShare.Private, MemoryType.ProfilerData, 0x00602000, 0x1000, null, true) };
			return new UnmanagedMemoryTracker(new ProcessInfo(Process.GetCurrentProcess(), true, true), profilerRegions);
		}

		private const string AddressSpace = @"
region 0x00400000 0x4000 0x20 image app.exe
region 0x00600000 0x4000 0x04 private
region 0x20000000 0x2000 0x02 mapped data.nls
resident 0x00400000 2 2
resident 0x00600000 4 0
resident 0x20000000 1 1
resident 0xC0000000 1 0
";

		[Fact]
		public void TrackerSortsTheAddressSpaceIntoEntries()
		{
			UnmanagedMemoryTracker tracker = Tracker(AddressSpace);

			// The resident page at 0xC0000000 lies in no listed region and shows as Private
			// System.
			Assert.Equal("PotentiallyShared UnmanagedData data.nls 4096; Private ProfilerData  4096; Private System  4096; Private UnmanagedData  12288; Shared Code app.exe 8192",
				Entries(tracker.GetPhysicalMemoryInfo()));
			// Committed sizes follow the regions, so app.exe's 0x4000 bytes give 8192 resident
			// Shared bytes and 8192 non-resident PotentiallyShared bytes.
			Assert.Equal("PotentiallyShared Code app.exe 8192; PotentiallyShared UnmanagedData data.nls 8192; Private ProfilerData  4096; Private System  4096; Private UnmanagedData  12288; Shared Code app.exe 8192",
				Entries(tracker.GetCommittedMemoryInfo()));
		}

		[Fact]
		public void WorkingSetLargerThanTheFirstBufferIsRead()
		{
			// The region's 0x11170000 bytes equal its 70000 resident pages of 4096 bytes,
			// 286720000 in all.
			UnmanagedMemoryTracker tracker = Tracker("region 0x01000000 0x11170000 0x04 private\nresident 0x01000000 70000 0\n");

			Assert.Equal("Private UnmanagedData  286720000", Entries(tracker.GetPhysicalMemoryInfo()));
		}

		[Fact]
		public void TrimmedWorkingSetLeavesOnlyTheDifference()
		{
			MemoryEntry[] before = Tracker(AddressSpace + "#trimmed\n").GetPhysicalMemoryInfo();
			// With both sizes -1, SetProcessWorkingSetSize asks Windows to trim the working set as
			// far as it can.
			typeof(ProfilerMainForm).GetMethod("SetProcessWorkingSetSize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
				.Invoke(null, new object[] { Process.GetCurrentProcess().Handle, (IntPtr)(-1), (IntPtr)(-1) });
			MemoryEntry[] after = new UnmanagedMemoryTracker(new ProcessInfo(Process.GetCurrentProcess(), false, true), new MemoryRegion[0]).GetPhysicalMemoryInfo();

			Assert.Empty(after);
			// Subtracting before from after leaves each entry's size negated, which is why a minus
			// sign is put before every size.
			Assert.Equal(Entries(before).Replace(" 4096", " -4096").Replace(" 8192", " -8192").Replace(" 12288", " -12288"),
				Entries(UnmanagedMemoryTracker.GetMemDifference(after, before)));

			// Entries read back from a session file match the live ones.
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			Array.ForEach(before, entry => entry.Write(writer));
			stream.Position = 0;
			BinaryReader reader = new BinaryReader(stream);
			MemoryEntry[] saved = Array.ConvertAll(before, entry => new MemoryEntry(reader));
			// Entries read back from the stream cancel their originals, so every size becomes
			// zero.
			Assert.Equal(Entries(before).Replace(" 4096", " 0").Replace(" 8192", " 0").Replace(" 12288", " 0"),
				Entries(UnmanagedMemoryTracker.GetMemDifference(saved, before)));
		}
	}
}
