using System;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// The instances and bytes allocated of one class from one call stack, counted from the start of
	/// profiling up to a snapshot. The snapshot number tells when the counts last changed.
	/// </summary>
	internal sealed class SnapShotClassCallStack
	{
		/// <summary>
		/// SnapShotData.Write compares this with the last written snapshot number, so only stacks
		/// changed since then are saved.
		/// </summary>
		int snapShotNo;
		IntPtr classId;
		IntPtr stackId;
		int allocatedInstances;
		long allocatedBytes;

		internal SnapShotClassCallStack( int snapShotNo, IntPtr classId, IntPtr stackId, int allocatedInstances, long allocatedBytes )
		{
			this.snapShotNo = snapShotNo;
			this.classId = classId;
			this.stackId = stackId;
			this.allocatedInstances = allocatedInstances;
			this.allocatedBytes = allocatedBytes;
		}

		/// <summary>
		/// Same order as Write. The ids take four bytes each and the byte count takes eight.
		/// </summary>
		internal SnapShotClassCallStack( BinaryReader reader )
		{
			snapShotNo = reader.ReadInt32();
			classId = (IntPtr) reader.ReadInt32();
			stackId = (IntPtr) reader.ReadInt32();
			allocatedInstances = reader.ReadInt32();
			allocatedBytes = reader.ReadInt64();
		}

		internal void Write( BinaryWriter writer )
		{
			writer.Write( snapShotNo );
			writer.Write( (int) classId );
			writer.Write( (int) stackId );
			writer.Write( allocatedInstances );
			writer.Write( allocatedBytes );
		}

		internal int SnapShotNumber
		{
			get { return snapShotNo; }
		}

		internal IntPtr ClassId
		{
			get { return classId; }
		}

		internal IntPtr StackId
		{
			get { return stackId; }
		}

		internal int AllocatedInstancesCount
		{
			get { return allocatedInstances; }
		}

		internal long AllocatedBytesCount
		{
			get { return allocatedBytes; }
		}
	}
}
