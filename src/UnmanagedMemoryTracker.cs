using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// Retrieves memory information
	/// </summary>
	public class UnmanagedMemoryTracker
	{

		#region Windows API constants

		/// <summary>
		/// The explicit offsets assume 4-byte pointers. hMem and dwCommittedSize share offset 12,
		/// as the Win32 union does.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private class PROCESS_HEAP_ENTRY
		{
			[FieldOffset(0)]
			internal uint lpData = 0;
			[FieldOffset(4)]
			internal uint cbData = 0;
			[FieldOffset(8)]
			internal byte cbOverhead = 0;
			[FieldOffset(9)]
			internal byte iRegionIndex = 0;
			[FieldOffset(10)]
			internal ushort wFlags = 0;
			[FieldOffset(12)]
			internal int hMem = 0;
			[FieldOffset(12)]
			internal uint dwCommittedSize = 0;
			[FieldOffset(16)]
			internal uint dwUnCommittedSize = 0;
			[FieldOffset(20)]
			internal uint lpFirstBlock = 0;
			[FieldOffset(24)]
			internal uint lpLastBlock = 0;
		}


		/// <summary>
		/// This is declared as a class so it is marshalled by reference and VirtualQueryEx can fill
		/// it. Its marshalled size is passed as dwLength.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private class MEMORY_BASIC_INFORMATION
		{
			internal IntPtr BaseAddress;
			internal IntPtr AllocationBase;
			internal uint AllocationProtect;
			internal IntPtr RegionSize;
			internal uint State;
			internal uint Protect;
			internal uint Type;
		}

		#region Consts

		public const int PROCESS_HEAP_REGION = 0x0001;
		public const int PROCESS_HEAP_UNCOMMITTED_RANGE = 0x0002;
		public const int PROCESS_HEAP_ENTRY_BUSY = 0x0004;
		public const int PROCESS_HEAP_ENTRY_MOVEABLE = 0x0010;
		public const int PROCESS_HEAP_ENTRY_DDESHARE = 0x0020;
		public const int ERROR_NO_MORE_ITEMS = 259;
		public const int PAGE_EXECUTE = 0x10;
		public const int PAGE_EXECUTE_READ = 0x20;
		public const int PAGE_EXECUTE_READWRITE = 0x40;
		public const int PAGE_EXECUTE_WRITECOPY = 0x80;
		public const int MEM_COMMIT = 0x1000;
		public const int MEM_RESERVE = 0x2000;
		public const int MEM_DECOMMIT = 0x4000;
		public const int MEM_RELEASE = 0x8000;
		public const int MEM_FREE = 0x10000;
		public const int MEM_PRIVATE = 0x20000;

		private const string ProfilerDllName = "ProfilerCallback.dll";

		/// <summary>
		/// Each working set entry packs the page address in the high 20 bits and attributes in the
		/// low 12. For example, 0x00401105 gives page 0x00401000 and attributes 0x105.
		/// </summary>
		private const uint PageSize = 0x1000;
		private const uint AllocMinSize = 0x10000;
		private const uint NumInitialPages = 65536; // Must be a power of 2
		private const uint AddressMask = 0xFFFFF000;
		private const uint AttribMask = 0x00000FFF;

		/// <summary>
		/// The shared bit is separate from the count of sharing processes, which sits in bits 5 to
		/// 7. For example, attributes 0x140 give shared and a count of (0x40 &gt;&gt; 5) = 2.
		/// </summary>
		private const uint MemShared = 0x100;
		private const uint MemExecutable = 0x2;
		private const uint SharedCountMask = 0xe0;
		private const int SharedCountShift = 5;

		/// <summary>
		/// Only this span of the address space is walked, and it is treated as 32-bit.
		/// </summary>
		private static readonly uint StartVirtualAddress = 0x10000;
		private static readonly uint MaxVirtualAddress = 0xffff0000;

		#endregion

		#region External calls

		[DllImport("Kernel32", SetLastError=true)]
		static private extern bool HeapWalk(IntPtr hHeap, PROCESS_HEAP_ENTRY lpEntry);

		[DllImport("Kernel32")]
		static private extern int GetProcessHeaps( int NumberOfHeaps, IntPtr[] ProcessHeaps ); 

		[DllImport("Kernel32")]
		static private extern int VirtualQueryEx(IntPtr hProcess, uint lpAddress, MEMORY_BASIC_INFORMATION lpBuffer, uint dwLength);
			
		[DllImport("PsAPI")]
		static private extern bool QueryWorkingSet(IntPtr hProcess, uint[] pv, int cb);
		
		[DllImport("PsAPI", CharSet=CharSet.Auto)]
		static private extern int GetModuleBaseName( IntPtr hProcess, IntPtr hModule,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpBaseName, int nSize );

		[DllImport("PsAPI", CharSet=CharSet.Auto)]
		static private extern int GetModuleFileNameEx( IntPtr hProcess, IntPtr hModule,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpFilename, int nSize );

		[DllImport("PsAPI", CharSet=CharSet.Unicode)]
		static private extern int GetMappedFileNameW( IntPtr hProcess, IntPtr lpv,
			[MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpFilename, int nSize );

		[DllImport("PsAPI", CharSet=CharSet.Ansi)]
		static private extern int GetMappedFileNameA( IntPtr hProcess, IntPtr lpv,
			[MarshalAs(UnmanagedType.LPStr)] StringBuilder lpFilename, int nSize );
		#endregion

		#endregion

		#region RegionComparer

		/// <summary>
		/// This orders regions by ascending start address, which the forward-only scan in
		/// FindProfilerRegion depends on.
		/// </summary>
		private class RegionComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				MemoryRegion a = (MemoryRegion) x;
				MemoryRegion b = (MemoryRegion) y;
				if(a.StartAddress < b.StartAddress)
					return -1;
				if(a.StartAddress > b.StartAddress)
					return +1;
				return 0;
			}
		}

		#endregion

		#region Fields

		private uint[] workingSetData;
		private int nPhysicalPages;
		/// <summary>
		/// It starts at 1 because element 0 of workingSetData holds the entry count, not a page.
		/// </summary>
		private int currPhysicalPageIndex = 1;

		private ProcessInfo processInfo;

		private StringBuilder fileNameBuff = new StringBuilder(256);

		private ArrayList regions = new ArrayList();

		private int currentRegionIndex;
		private int indexCurrRegion = 0;
		private MemoryRegion[] profilerRegions;
		private int indexCurrProfilerRegion = 0;

		#endregion

		#region Constructor

		public UnmanagedMemoryTracker(ProcessInfo processInfo, MemoryRegion[] profilerRegions)
		{
			this.processInfo = processInfo;
			this.profilerRegions = profilerRegions;
			// This sorts the caller's array in place. The profiler region lookup only moves
			// forward, so it needs ascending start addresses.
			Array.Sort(profilerRegions, new RegionComparer());
		}

		#endregion

		#region MemoryEntry diff

		/// <summary>
		/// Calculates the difference of the two arrays, by subtracting the entries
		/// in the secondEntries from the entries in the first entries.
		/// </summary>
		/// <param name="firstEntries"></param>
		/// <param name="secondEntries"></param>
		/// <returns></returns>
		public static MemoryEntry[] GetMemDifference( MemoryEntry[] firstEntries, MemoryEntry[] secondEntries )
		{

			// With nothing to subtract, the first array itself is returned.
			if(secondEntries == null)
				return firstEntries;

			// With no first array, every second entry comes back with its size negated, so 4096
			// becomes -4096.
			if(firstEntries == null)
			{
				MemoryEntry[] result = new MemoryEntry[secondEntries.Length];
				for(int i=0;i<secondEntries.Length;i++)
				{
					MemoryEntry e = secondEntries[i];
					result[i] = new MemoryEntry(e.Share, e.Type, e.FileName, -e.Size);
				}
				return result;
			}


			// Each match is removed from the table, so whatever is left after the pass exists only
			// in the second array. Example: first 10000 and second 4000 give 6000. Unmatched first
			// entries are added as the same objects.
			Hashtable h = new Hashtable(secondEntries.Length);
			ArrayList l = new ArrayList();
			for(int i=0;i<secondEntries.Length;i++)
			{
				MemoryEntry e = secondEntries[i];
				h[e] = e;
			}

			for(int i=0;i<firstEntries.Length;i++)
			{
				MemoryEntry e = firstEntries[i];
				MemoryEntry a = (MemoryEntry)h[e];
				if(a!=null)
				{
					l.Add(new MemoryEntry(e.Share, e.Type, e.FileName, e.Size-a.Size));
					h.Remove(e);
				}
				else
					l.Add(e);
			}
			// Entries only in the second array are added negated, after all first entries, in
			// hashtable order.
			foreach(MemoryEntry e in h.Keys)
			{
				l.Add(new MemoryEntry(e.Share, e.Type, e.FileName, -e.Size));
			}
			MemoryEntry[] res = new MemoryEntry[l.Count];
			l.CopyTo(res);

			return res;
		}

		/// <summary>
		/// Updates the phuscical page index to point to the first page that overlaps
		/// with the given range
		/// </summary>
		/// <param name="wantedAddress"></param>
		private void UpdatePhysicalPageIndex( uint wantedAddress )
		{
			// The index only moves forward, so callers must ask for non-decreasing addresses.
			// Reaching nPhysicalPages means no page is at or past the address.
			while(currPhysicalPageIndex < nPhysicalPages)
			{
				if((workingSetData[currPhysicalPageIndex] & AddressMask) >= wantedAddress)
					break;
				++currPhysicalPageIndex;
			}
			
		}


		/// <summary>
		/// Sort the elements of an array using quick sort algorithm.
		/// </summary>
		/// <param name="data">Array with data to sort.</param>
		/// <param name="left">Left bound of the array.</param>
		/// <param name="right">Right bound of the array.</param>
		private void QuickSort(uint[] data, int left, int right)
		{
			// Bounds are inclusive. The code recurses into the smaller part and loops on the
			// larger one, which keeps the recursion depth near log2 of the length. Since the
			// address is in the high bits, sorting whole values orders the entries by address.
			int i, j;
			uint x, y;

			do
			{
				i = left; j = right;
				x = data[(left + right) >> 1];

				do
				{
					while (data[i] < x) i++;
					while (x < data[j]) j--;
					
					if (i > j) break;
					if (i < j) 
					{
						y = data[i]; data[i] = data[j]; data[j] = y;
					}

					i++; j--;

				} while (i <= j);

				if (j - left <= right - i) 
				{
					if (left < j) 
						QuickSort(data, left, j);
					left = i;
				}
				else 
				{
					if (i < right) 
						QuickSort(data, i, right);
					right = j;
				}
			} while (left < right);
		}


		/// <summary>
		/// Retrieves the working sets ie. an array of pages with their physical address.
		/// </summary>
		private void InitWorkingSet()
		{
			// The working set is read once per tracker, and later calls reuse that snapshot.
			if(workingSetData == null)
			{
				// Initial size of array NumInitialPages (special values for speed)
				workingSetData = new uint[NumInitialPages];

				try
				{
					while (true) 
					{
						// Element 0 receives the page count. When the count does not fit, the
						// buffer is doubled and the query retried, so 65536 slots with 70000 pages
						// become 131072 slots. A failed call whose count fits throws.
						if (QueryWorkingSet(processInfo.Handle, workingSetData, workingSetData.Length*4) || workingSetData[0] >= ((uint)workingSetData.Length-1)) 
						{
							uint length = workingSetData[0];
							if (length >= ((uint)workingSetData.Length-1)) 
							{
								workingSetData = new uint[workingSetData.Length*2];
								continue;
							}
							break;
						} 
						else
							throw new UnmanagedMemoryTrackerException("Failed to retrieve working set."); 
					} 
				}
				catch (Exception ex)
				{
					throw new UnmanagedMemoryTrackerException("Failed to retrieve working set.", ex); 
				}

				// Actual size of working set
				nPhysicalPages = (int) workingSetData[0] + 1;
				
				// Index 0 is left out of the sort so the count stays in place. The ascending order
				// is what the forward-only page scans rely on.
				QuickSort(workingSetData, 1, (int)workingSetData[0]);
			}
		}


		/// <summary>
		/// Finds the region to which address belongs.
		/// It is assumed that the addresses being checked are in order, so no
		/// old regions need to be checked again.
		/// </summary>
		/// <param name="address"></param>
		/// <returns>Null if there is no region assiciated with the given address. The 
		/// current region in the list otherwise</returns>
		private MemoryRegion FindRegion( uint address )
		{
			while(indexCurrRegion < regions.Count)
			{
				MemoryRegion region = (MemoryRegion) regions[indexCurrRegion];
				if(address >= region.StartAddress && address < region.StartAddress + region.Length)
					return region;
				++indexCurrRegion;
			}

			return null;
		}

		private MemoryRegion FindProfilerRegion( uint address, uint endAddress )
		{
			// This returns the first region starting in [address, endAddress). A region starting
			// before address is passed over for good, even if it extends past it.
			while(indexCurrProfilerRegion < profilerRegions.Length)
			{
				MemoryRegion region = profilerRegions[indexCurrProfilerRegion];
				if(region.StartAddress >= address)
				{
					if(region.StartAddress < endAddress)
						return region;

					return null;
				}

				++indexCurrProfilerRegion;
			}

			return null;
		}

		/// <summary>
		/// Given region description from QueryVirtualEx, extracts physical pages that
		/// correspond to the region (using workingSetData and currPhysicalPageIndex),
		/// queries module and file name for region, and adds result to the regions list
		/// </summary>
		/// <param name="memInfo"></param>
		private void AddRegion(MEMORY_BASIC_INFORMATION memInfo)
		{
			String fileName = null;
			MemoryType type = MemoryType.UnmanagedData;

			// Determine whether this is code or data
			if((memInfo.Protect & PAGE_EXECUTE)!=0 ||
				(memInfo.Protect & PAGE_EXECUTE_READ)!=0 ||
				(memInfo.Protect & PAGE_EXECUTE_READWRITE)!=0 ||
				(memInfo.Protect & PAGE_EXECUTE_WRITECOPY)!=0)
				type = MemoryType.Code;

			// Try to get name of associated module
			int result = GetModuleBaseName(processInfo.Handle, memInfo.AllocationBase, fileNameBuff, fileNameBuff.Capacity);
			if(result>0)
			{
				fileName = fileNameBuff.ToString();

				// Change filename to special value if this is one of our modules
				if(String.Compare(fileName, ProfilerDllName, true)==0)
				{
					fileName = null;
					type = MemoryType.ProfilerData;
				}

			} else {
				// Try to get mapped name instead of module name
				result = GetMappedFileNameW(processInfo.Handle, memInfo.AllocationBase, fileNameBuff, fileNameBuff.Capacity);
				if(result>0)
				{
					fileName = fileNameBuff.ToString();
					fileName = Path.GetFileName(fileName);
				}

			}

			
			// Add regions for the committed memory.
			
			
			// Determine private or potentially shared
			MemoryShare share = MemoryShare.PotentiallyShared;
			// This share applies only to parts that are not resident. Resident parts take their
			// share from the page attributes.
			if((memInfo.Type & MEM_PRIVATE)!=0)
			{
				share = MemoryShare.Private;
			}
				
			// Addresses are handled as 32-bit. For example, base 0x00400000 and size 0x3000 give
			// end 0x00403000.
			uint addr = (uint)(int)memInfo.BaseAddress;
			uint endAddress = (uint)((int)memInfo.BaseAddress + (int)memInfo.RegionSize);
		
		
			// Current known physical range of memory.
			uint physAddr = 0;
			uint physAddrEnd = 0;
			uint pageAttrib = 0;

			// Curent profiler range
			MemoryRegion profilerRegion = null;
			uint profilerAddr = 0;
			uint profilerAddrEnd = 0;
			
			// The region is cut into consecutive ranges: non-resident gaps, profiler ranges and
			// resident runs. Each pass moves addr forward to the end of what it added.
			while( addr < endAddress )
			{
				// Update physical memory info, if needed.
				if(physAddr < addr)
				{
					// A run that still covers addr only needs its start moved up to addr, with no
					// new lookup.
					if(physAddrEnd > addr)
					{
						// We are in a memory region that we know is physical.
						physAddr = addr;
					} 
					else 
					{
						// Find the first phys memory info that overlaps the current region (or occurs af
						UpdatePhysicalPageIndex( addr );

						if(currPhysicalPageIndex < nPhysicalPages)
						{
							// We got some physical memory (not the end of the array_
							uint physPageInfo = workingSetData[currPhysicalPageIndex];
							physAddr = physPageInfo & AddressMask;
							pageAttrib = physPageInfo & AttribMask;

							physAddrEnd = physAddr;

							// Find the range of physical memory with same attributes.
							while(( currPhysicalPageIndex < nPhysicalPages ) && physAddrEnd < endAddress)
							{
								uint nextPhysPage = workingSetData[currPhysicalPageIndex];
								uint tempAddr = nextPhysPage & AddressMask;
								if(tempAddr != physAddrEnd || ((nextPhysPage & AttribMask) != pageAttrib))
									break;

								physAddrEnd = tempAddr + PageSize;
								++currPhysicalPageIndex;
							}
						} else {
							// Use dummy page that will fix all lookups
							physAddr = 0xffffffff;
							physAddrEnd = 0xffffffff;
							pageAttrib = 0;

						}
					}
				}
				

				// Update profiler region, if needed.
				if(profilerAddr < addr)
				{
					if(profilerAddrEnd > addr)
					{
						// We are in a memory region that we know is profiler.
						profilerAddr = addr;
					} 
					else 
					{
						// Find the first profiler region that starts within the current region
						profilerRegion = FindProfilerRegion( addr, endAddress );
						// The same 0xffffffff sentinel marks that no profiler region starts inside
						// this region.
						profilerAddr = profilerRegion != null ? profilerRegion.StartAddress : 0xffffffff;
						profilerAddrEnd = profilerRegion != null ? profilerAddr+profilerRegion.Length : 0xffffffff;
					}
				}
				
				uint rangeStart, rangeEnd;
				
				// The range starts at whichever of the resident run and the profiler region starts
				// first, and ends at the other's start, so the two never overlap in one range.
				if(physAddr < profilerAddr)
				{
					rangeStart = physAddr;
					rangeEnd = Math.Min(physAddrEnd, profilerAddr);
				}
				else if(profilerAddr < physAddr)
				{
					rangeStart = profilerAddr;
					rangeEnd = Math.Min(profilerAddrEnd, physAddr);
				} else {
					rangeStart = physAddr;
					rangeEnd = Math.Min(physAddrEnd, profilerAddrEnd);
				}
			
				// The gap before the next range is committed but not resident.
				if(rangeStart>addr)
				{
					// We have virtual memory in all or part of the region.
					uint tempRangeEnd = Math.Min(rangeStart, endAddress);
					MemoryRegion region = new MemoryRegion(share, type, addr, tempRangeEnd-addr, fileName, false);
					regions.Add(region);
					addr = tempRangeEnd;
				}

				if(rangeStart<endAddress)
				{
					// Calculate the physical state
					bool physical =  (physAddr >= rangeStart && physAddr < rangeEnd );

					
					// Inside a profiler region, its share and type replace the page-derived ones.
					if(profilerAddr >=rangeStart && profilerAddr < rangeEnd)
					{
						MemoryRegion region = new MemoryRegion( profilerRegion.Share, profilerRegion.Type, rangeStart, rangeEnd-rangeStart, fileName, physical);
						regions.Add(region);
						addr = rangeEnd;
						continue;
					}

					// Determine the actual share state of the memory region, taking the number
					// of processes sharing the region into account.

					MemoryShare region_share = MemoryShare.Private;
					// The shared bit with a count above 1 gives Shared, the bit alone gives
					// PotentiallyShared, and no bit gives Private.
					if((pageAttrib & MemShared) != 0)
					{
						uint shared_count = (pageAttrib & SharedCountMask) >> SharedCountShift;
						if(shared_count > 1)
							region_share = MemoryShare.Shared;
						else
							region_share = MemoryShare.PotentiallyShared;

					}

					MemoryRegion region2 = new MemoryRegion(region_share, type, rangeStart, rangeEnd-rangeStart, fileName, physical);
					regions.Add(region2);
					addr = rangeEnd;
					continue;
				}
			}



		}


		/// <summary>
		/// Resident pages lying between queried regions are reported as System, physical, with no
		/// file name. An empty span adds nothing.
		/// </summary>
		private void AddSystemPhysicalMemory(uint startAddress, uint endAddress)
		{
			if( startAddress == endAddress)
				return;


			UpdatePhysicalPageIndex( startAddress );

			if(currPhysicalPageIndex >= nPhysicalPages)
				return;

			uint physPageInfo = workingSetData[currPhysicalPageIndex];
			uint physAddr = physPageInfo & AddressMask;
			uint pageAttrib = physPageInfo & AttribMask;
			while(physAddr < endAddress )
			{
				uint physAddrEnd = physAddr;

				// Find range of physical addresses with same attributes
				while((currPhysicalPageIndex < nPhysicalPages) && physAddrEnd < endAddress)
				{
					uint nextPhysPage = workingSetData[currPhysicalPageIndex];
					uint tempAddr = nextPhysPage & AddressMask;
					if(tempAddr != physAddrEnd || ((nextPhysPage & AttribMask) != pageAttrib))
						break;

					physAddrEnd = tempAddr + PageSize;
					++currPhysicalPageIndex;
				}

				// Determine the actual share state of the memory region, taking the number
				// of processes sharing the region into account.

				MemoryShare share = MemoryShare.Private;
				if((pageAttrib & MemShared) != 0)
				{
					uint shared_count = (pageAttrib & SharedCountMask) >> SharedCountShift;
					if(shared_count > 1)
						share = MemoryShare.Shared;
					else
						share = MemoryShare.PotentiallyShared;

				}
				
				regions.Add(new MemoryRegion(share, MemoryType.System, physAddr, physAddrEnd - physAddr, null, true));

				physAddr = physAddrEnd;
				if(physAddr >= endAddress ||  currPhysicalPageIndex >= nPhysicalPages)
					break;

				// Get next phys memory info
				physPageInfo = workingSetData[currPhysicalPageIndex];
				physAddr = physPageInfo & AddressMask;
				pageAttrib = physPageInfo & AttribMask;


			}
		}

		#endregion

		private void InitCommittedRegions()
		{
			// Regions are collected once, so later calls report the first snapshot.
			if(regions.Count>0)
				return;

			uint currAddress = StartVirtualAddress;
			bool queryRegions = true;
			uint lastPhysicalAddress = 0;
			MEMORY_BASIC_INFORMATION currMemInfo = new MEMORY_BASIC_INFORMATION();
			// A failed query skips 64 KB and sets queryRegions, so the next success re-anchors at
			// its allocation base.
			while(currAddress < MaxVirtualAddress)
			{
				if(VirtualQueryEx(processInfo.Handle, 
					currAddress,
					currMemInfo, 
					(uint) Marshal.SizeOf(typeof(MEMORY_BASIC_INFORMATION)) )!=0)
				{
					if(queryRegions)
					{
						// allocationBase may be less than addr, in which case we need
						// to get information about the allocation region we are currenctly in
						if(((int)currMemInfo.AllocationBase) != (int)currAddress)
						{
							currAddress = (uint) (int) currMemInfo.AllocationBase;
							if(VirtualQueryEx(processInfo.Handle, 
								currAddress,
								currMemInfo, 
								(uint) Marshal.SizeOf(typeof(MEMORY_BASIC_INFORMATION)) )==0)
							{
								throw new UnmanagedMemoryTrackerException("Failed to identify region");
							}
						}

						// This covers the span from the previous region's end, or from 0 at first,
						// up to here.
						AddSystemPhysicalMemory(lastPhysicalAddress, currAddress);
						queryRegions = false;
					}


					// Only committed regions are recorded. Reserved and free ones are skipped.
					if(currMemInfo.State == MEM_COMMIT)
					{
						AddRegion(currMemInfo);
					}

					currAddress += (uint) (int) currMemInfo.RegionSize;
					lastPhysicalAddress = currAddress;
				} else {

					currAddress += AllocMinSize;
					queryRegions = true;
				}
			}
			// This covers the span after the last queried region.
			AddSystemPhysicalMemory(lastPhysicalAddress, currAddress);
			

		}



		private MemoryEntry[] GetMemoryInfo(bool physical)
		{
			InitWorkingSet();
			InitCommittedRegions();


			// A single probe object is reused as the lookup key. A new entry is stored only when
			// no stored one matches.
			MemoryEntry findEntry = new MemoryEntry();
			Hashtable hashEntries = new Hashtable();

			for(int i=0;i<regions.Count;i++)
			{

				MemoryRegion r = (MemoryRegion) regions[i];
				// The physical view keeps only resident ranges, while the committed view keeps
				// them all.
				if(!physical || r.Physical)
				{
					findEntry.Init(r.Share, r.Type, r.FileName);

					MemoryEntry entry = (MemoryEntry) hashEntries[findEntry];
					if(entry==null)
					{
						entry = new MemoryEntry(r.Share, r.Type, r.FileName);
						hashEntries[entry] = entry;
					}

					entry.AddSize((int)r.Length);

				}
			}

			MemoryEntry[] result = new MemoryEntry[hashEntries.Values.Count];
			hashEntries.Values.CopyTo(result,0);
			return result;
		}

		public MemoryEntry[] GetCommittedMemoryInfo()
		{
			return GetMemoryInfo(false);
		}

		public MemoryEntry[] GetPhysicalMemoryInfo()
		{
			return GetMemoryInfo(true);
		}

	}
}
