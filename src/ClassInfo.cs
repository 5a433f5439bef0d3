/*
 * Wraps a StaticClassInfo with the instance and size figures of two snapshots, and passes Id,
 * Name, NamespaceName and ToString through to the wrapped class. The figures comparing the
 * snapshots are fixed by the constructor. The allocation totals start at zero and grow only
 * through AddInstances.
 */
using System;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// A class in the comparison of two snapshots: its instances, sizes and allocations.
	/// </summary>
	public class ClassInfo
	{
		StaticClassInfo classInfo;
		int instancesCount;
		int newInstancesCount;
		int removedInstancesCount;
		/// <summary>
		/// Current and previous total sizes are kept side by side, so the growth between the
		/// snapshots is TotalSize minus PrevTotalSize.
		/// </summary>
		int totalSize;
		int prevTotalSize;
		int minSize;
		int maxSize;
		int allocatedInstancesCount;
		/// <summary>
		/// The byte total is a long so that summed allocations can go past the int range.
		/// </summary>
		long allocatedBytesCount;

		internal ClassInfo( StaticClassInfo classInfo, int instancesCount, int prevInstancesCount, int newInstancesCount, int removedInstancesCount,
			int totalSize, int prevTotalSize, int minSize, int maxSize )
		{
			this.classInfo = classInfo;
			this.instancesCount = instancesCount;
			this.newInstancesCount = newInstancesCount;
			this.removedInstancesCount = removedInstancesCount;
			this.totalSize = totalSize;
			this.prevTotalSize = prevTotalSize;
			this.minSize = minSize;
			this.maxSize = maxSize;
		}

		/// <summary>
		/// Sums allocations reported per call stack into the class total. For example, calls with
		/// (3, 120) and then (2, 80) leave 5 instances and 200 bytes.
		/// </summary>
		internal void AddInstances( int allocatedInstances, long allocatedBytes )
		{
			allocatedInstancesCount += allocatedInstances;
			allocatedBytesCount += allocatedBytes;
		}

		public IntPtr Id
		{
			get { return classInfo.Id; }
		}

		public string Name
		{
			get { return classInfo.Name; }
		}

		public string NamespaceName
		{
			get { return classInfo.NamespaceName; }
		}

		public int InstancesCount
		{
			get { return instancesCount; }
		}

		public int NewInstancesCount
		{
			get { return newInstancesCount; }
		}

		public int RemovedInstancesCount
		{
			get { return removedInstancesCount; }
		}

		public int TotalSize
		{
			get { return totalSize; }
		}

		public int PrevTotalSize
		{
			get { return prevTotalSize; }
		}

		public int MinSize
		{
			get { return minSize; }
		}

		public int MaxSize
		{
			get { return maxSize; }
		}

		public int AllocatedInstancesCount
		{
			get { return allocatedInstancesCount; }
		}

		public long AllocatedBytesCount
		{
			get { return allocatedBytesCount; }
		}

		public override string ToString()
		{
			return classInfo.ToString();
		}
	}
}
