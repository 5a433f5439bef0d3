/*
 * Holds one profiler snapshot: allocation totals per class and call stack, live instance counts,
 * per-class info and two memory entry arrays. A snapshot is built from the previous one. It copies
 * the previous call stack table, and AddClassCallStack adds to the counts in that copy, while live
 * instances and class infos start empty and are filled by AddInstance. Write stores the header,
 * then only the call stacks stamped after the last written snapshot, then the memory entries. The
 * reading constructor expects the same order and lays the stacks it reads over a copy of the
 * previous snapshot's table.
 */
using System;
using System.Collections;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// Each snapshot corresponds to one of these items.
	/// </summary>
	public class SnapShotData
	{
		/// <summary>
		/// Has snapshot number 0 and empty tables, so it can act as the previous of the first real
		/// snapshot, which then gets number 1.
		/// </summary>
		public readonly static SnapShotData Empty = new SnapShotData();

		static int nSnapShots;

		string name = "";
		string comment = "";
		TimeSpan accumulatedRuntime;
		DateTime snapShotTime;
		int snapShotNo;

		int gcCount;

		// All the classes call stacks, keyed by class id (MethodTable*) and stack id.
		Hashtable classCallStacks;

		// Live instances
		Hashtable classCallStackLiveInstances;

		/// <summary>
		/// Keyed by class id and filled only by AddInstance.
		/// </summary>
		GaltaVan.Util.IntPtrHashtable snapShotClassInfos;

		/// <summary>
		/// One key object shared by all instances and reused for lookups to avoid allocating; Init
		/// changes it, so it must never be stored as a table key.
		/// </summary>
		static ClassCallStackKey workKey = new ClassCallStackKey();

		MemoryEntry[] physicalMemoryEntries;
		MemoryEntry[] committedMemoryEntries;

		int totalInstanceCount;
		long totalBytesAllocated;

		/// <summary>
		/// Leaves the snapshot number at 0 and the memory arrays null; the memory getters turn null
		/// into empty arrays.
		/// </summary>
		private SnapShotData()
		{
			classCallStacks = new Hashtable();
			classCallStackLiveInstances = new Hashtable();
			this.snapShotClassInfos = new GaltaVan.Util.IntPtrHashtable();

			name = "Empty";
		}

		internal SnapShotData( SnapShotData previous )
		{
			// The copy is shallow, but AddClassCallStack puts a new entry in place instead of
			// changing a shared one, so the previous snapshot keeps its counts.
			this.classCallStacks = (Hashtable) previous.classCallStacks.Clone();
			// The previous counts are only capacity hints; live instances and class infos start
			// empty.
			this.classCallStackLiveInstances = new Hashtable( previous.classCallStackLiveInstances.Count );
			this.snapShotClassInfos = new GaltaVan.Util.IntPtrHashtable( previous.snapShotClassInfos.Count );

			this.snapShotNo = previous.SnapShotNumber + 1;
			snapShotTime = DateTime.Now;

			// For example, snapshot 3 gets "Snapshot 3 at " followed by the current culture's
			// short date and short time.
			name = String.Format( "Snapshot {0} at {1:d} {2:t}", snapShotNo, snapShotTime, snapShotTime );
		}

		/// <summary>
		/// Reads a snapshot written by <see cref="Write"/>. The call stacks written are those changed since the
		/// previously written snapshot, so they are added to the stacks of <paramref name="previous"/>. The instances
		/// are added by the caller. When <paramref name="onlyCallStacks"/> is set, the rest is not read.
		/// </summary>
		internal SnapShotData( BinaryReader reader, SnapShotData previous, bool onlyCallStacks )
		{
			// With no previous snapshot the table starts empty, so only the stacks read here are
			// present.
			this.classCallStacks = previous != null ? (Hashtable) previous.classCallStacks.Clone() : new Hashtable();
			this.classCallStackLiveInstances = new Hashtable();
			this.snapShotClassInfos = new GaltaVan.Util.IntPtrHashtable();

			name = reader.ReadString();
			comment = reader.ReadString();

			accumulatedRuntime = new TimeSpan( reader.ReadInt64() );
			snapShotTime = new DateTime( reader.ReadInt64() );

			snapShotNo = reader.ReadInt32();
			gcCount = reader.ReadInt32();

			// The totals are counted again as the instances are added.
			reader.ReadInt32();
			reader.ReadInt64();

			// Each stack read replaces any cloned entry with the same class and stack id, since
			// only changed stacks were written.
			int stackCount = reader.ReadInt32();
			for( int i = 0; i < stackCount; i++ )
			{
				SnapShotClassCallStack snapShotStack = new SnapShotClassCallStack( reader );
				classCallStacks[new ClassCallStackKey( snapShotStack.ClassId, snapShotStack.StackId )] = snapShotStack;
			}

			// After an early return the memory arrays stay null and the reader is left just after
			// the stacks.
			if( onlyCallStacks )
				return;

			physicalMemoryEntries = new MemoryEntry[reader.ReadInt32()];
			for( int i = 0; i < physicalMemoryEntries.Length; i++ )
				physicalMemoryEntries[i] = new MemoryEntry( reader );

			committedMemoryEntries = new MemoryEntry[reader.ReadInt32()];
			for( int i = 0; i < committedMemoryEntries.Length; i++ )
				committedMemoryEntries[i] = new MemoryEntry( reader );
		}

		/// <summary>
		/// Called once per surviving object. It updates the class info, the live count for its
		/// class and stack pair, and both totals.
		/// </summary>
		internal void AddInstance( ObjectInfo objInfo )
		{
			IntPtr typeId = objInfo.ClassId;

			SnapShotClassInfo classInfo = (SnapShotClassInfo) snapShotClassInfos[typeId];

			if( classInfo == null )
			{
				classInfo = new SnapShotClassInfo();
				this.snapShotClassInfos[typeId] = classInfo;
			}

			classInfo.AddInstance( objInfo );

			IntPtr stackId = objInfo.CallStackId;

			workKey.Init( typeId, stackId );

			// The lookup uses the shared work key; a fresh key is made only when a new entry has
			// to be stored.
			ClassCallStackLiveInstances liveStackCount = (ClassCallStackLiveInstances) classCallStackLiveInstances[workKey];

			if( liveStackCount == null )
			{
				liveStackCount = new ClassCallStackLiveInstances();
				ClassCallStackKey key = new ClassCallStackKey( typeId, stackId );
				this.classCallStackLiveInstances[key] = liveStackCount;
			}

			liveStackCount.AddInstance();

			totalInstanceCount++;
			totalBytesAllocated += (long) objInfo.Size;
		}

		/// <summary>
		/// Adds to the running totals and stamps the entry with this snapshot's number so the next
		/// Write includes it. For example, an entry with 5 instances and 200 bytes plus 2 and 80
		/// becomes 7 and 280.
		/// </summary>
		internal void AddClassCallStack( IntPtr classId, IntPtr stackId, int nAllocatedInstances, long nAllocatedBytes )
		{
			// This local shadows the static work key, because this key may be stored in the table.
			ClassCallStackKey workKey = new ClassCallStackKey( classId, stackId );

			SnapShotClassCallStack snapShotStack = (SnapShotClassCallStack) classCallStacks[workKey];

			if( snapShotStack == null )
				classCallStacks[workKey] = new SnapShotClassCallStack( this.snapShotNo, classId, stackId, nAllocatedInstances, nAllocatedBytes );
			else
				classCallStacks[workKey] = new SnapShotClassCallStack( this.snapShotNo, classId, stackId, snapShotStack.AllocatedInstancesCount + nAllocatedInstances,
					snapShotStack.AllocatedBytesCount + nAllocatedBytes  );
		}

		/// <summary>
		/// Returns null when no entry exists for the pair.
		/// </summary>
		internal SnapShotClassCallStack GetSnapShotClassCallStack( IntPtr classId, IntPtr stackId )
		{
			workKey.Init( classId, stackId );
			return (SnapShotClassCallStack) classCallStacks[workKey];
		}

		/// <summary>
		/// Returns 0 when no live instance was added for the pair.
		/// </summary>
		internal int GetLiveInstancesCount( IntPtr classId, IntPtr stackId )
		{
			workKey.Init( classId, stackId );
			ClassCallStackLiveInstances stackLiveInstanceCount = (ClassCallStackLiveInstances) classCallStackLiveInstances[workKey];

			if( stackLiveInstanceCount != null )
				return stackLiveInstanceCount.LiveInstancesCount;
			else
				return 0;
		}

		private sealed class ClassCallStackLiveInstances
		{
			int nLiveInstances;

			internal void AddInstance()
			{
				nLiveInstances++;
			}

			internal int LiveInstancesCount
			{
				get { return nLiveInstances; }
			}
		}

		private sealed class ClassCallStackKey
		{
			IntPtr clsId;
			IntPtr stackId;
			int hashCode;

			internal ClassCallStackKey()
			{
			}

			internal ClassCallStackKey( IntPtr clsId, IntPtr stackId )
			{
				this.clsId = clsId;
				this.stackId = stackId;

				// The hash is the sum of both ids' hashes; Equals still compares both ids, so
				// pairs with equal sums only share a bucket.
				hashCode = clsId.GetHashCode() + stackId.GetHashCode();
			}

			internal void Init( IntPtr clsId, IntPtr stackId )
			{
				this.clsId = clsId;
				this.stackId = stackId;

				hashCode = clsId.GetHashCode() + stackId.GetHashCode();
			}

			public override int GetHashCode()
			{
				return hashCode;
			}

			public override bool Equals( object other )
			{
				// Matches only the exact key type with both ids equal.
				return other.GetType() == typeof( ClassCallStackKey ) &&
					((ClassCallStackKey) other).clsId == clsId &&
					((ClassCallStackKey) other).stackId == stackId;
			}
		}

		internal GaltaVan.Util.IntPtrHashtable SnapShotClassInfos
		{
			get { return snapShotClassInfos; }
		}

		internal ICollection SnapShotClassCallStacks
		{
			// Gives the table's own values collection, not a copy.
			get { return classCallStacks.Values; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		public int SnapShotNumber
		{
			get { return snapShotNo; }
		}

		public TimeSpan AccumulatedRuntime
		{
			get { return accumulatedRuntime; }
		}

		internal void SetAccumulatedRuntime( TimeSpan value )
		{
			accumulatedRuntime = value;
		}

		public int TotalInstancesCount
		{
			get { return totalInstanceCount; }
		}

		public long TotalBytesAllocated
		{
			get { return totalBytesAllocated; }
		}

		internal void SetGcCount( int value )
		{
			gcCount = value;
		}

		public int GcCount
		{
			get { return gcCount; }
		}

		internal void SetPhysicalMemoryEntries( MemoryEntry[] memEntries )
		{
			physicalMemoryEntries = memEntries;
		}

		/// <summary>
		/// Returns a copy so callers cannot change the stored array; null becomes an empty array.
		/// </summary>
		public MemoryEntry[] GetPhysicalMemoryEntries()
		{
			if( physicalMemoryEntries == null )
				return new MemoryEntry[0];

			MemoryEntry[] tmpEntries = new MemoryEntry[physicalMemoryEntries.Length];
			physicalMemoryEntries.CopyTo( tmpEntries, 0 );

			return tmpEntries;
		}

		internal void SetCommittedMemoryEntries( MemoryEntry[] memEntries )
		{
			committedMemoryEntries = memEntries;
		}

		public MemoryEntry[] GetCommittedMemoryEntries()
		{
			if( committedMemoryEntries == null )
				return new MemoryEntry[0];

			MemoryEntry[] tmpEntries = new MemoryEntry[committedMemoryEntries.Length];
			committedMemoryEntries.CopyTo( tmpEntries, 0 );

			return tmpEntries;
		}

		/// <summary>
		/// Writes only stacks stamped after lastWrittenSnapshotNo. With 2, a stack stamped 3 is
		/// written and one stamped 2 is skipped. The reader must supply the earlier stacks through
		/// its previous snapshot.
		/// </summary>
		public void Write( BinaryWriter writer, int lastWrittenSnapshotNo )
		{
			writer.Write( name );
			writer.Write( comment );

			writer.Write( accumulatedRuntime.Ticks );
			writer.Write( snapShotTime.Ticks );

			writer.Write( snapShotNo );
			writer.Write( gcCount );

			writer.Write( totalInstanceCount );
			writer.Write( totalBytesAllocated );

			// The count is taken in a first pass because the reader reads the count before the
			// records; both passes must use the same filter.
			int stackCount = 0;

			foreach( SnapShotClassCallStack snapShotStack in classCallStacks.Values )
			{
				if( snapShotStack.SnapShotNumber > lastWrittenSnapshotNo )
					stackCount++;
			}

			writer.Write( stackCount );

			foreach( SnapShotClassCallStack snapShotStack in classCallStacks.Values )
			{
				if( snapShotStack.SnapShotNumber > lastWrittenSnapshotNo )
					snapShotStack.Write( writer );
			}

			int nEntries;

			// A null array is written as count 0 and read back as an empty array, not null.
			nEntries = (physicalMemoryEntries != null) ? physicalMemoryEntries.Length : 0;
			writer.Write( nEntries );
			for( int i=0; i<nEntries; i++ )
			{
				MemoryEntry entry = physicalMemoryEntries[i];
				entry.Write( writer );
			}

			nEntries = (committedMemoryEntries != null) ? committedMemoryEntries.Length : 0;
			writer.Write( nEntries );
			for( int i=0; i<nEntries; i++ )
			{
				MemoryEntry entry = committedMemoryEntries[i];
				entry.Write( writer );
			}

		}

	}
}
