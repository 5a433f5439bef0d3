/*
 * Keeps running totals of allocated instances, allocated bytes and live instances for one call
 * stack. The constructor sets the starting totals, and AddInstances adds further amounts to them.
 */
using System;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// The allocations and live instances of a call stack (or of a method) between two snapshots.
	/// </summary>
	public class ClassCallStack
	{
		int allocatedInstances;
		long allocatedBytes;
		int liveInstances;
		CallStack callStack;

		internal ClassCallStack( int allocatedInstances, long allocatedBytes, int liveInstances, CallStack callStack )
		{
			this.allocatedInstances = allocatedInstances;
			this.allocatedBytes = allocatedBytes;
			this.liveInstances = liveInstances;
			this.callStack = callStack;
		}

		/// <summary>
		/// Adds the given amounts to the three totals in place, so several reports for the same
		/// call stack sum up. A negative argument would lower a total.
		/// </summary>
		internal void AddInstances( int allocatedInstances, long allocatedBytes, int liveInstances )
		{
			this.allocatedInstances += allocatedInstances;
			this.allocatedBytes += allocatedBytes;
			this.liveInstances += liveInstances;
		}

		public int AllocatedInstancesCount
		{
			get { return allocatedInstances; }
		}

		public long AllocatedBytesCount
		{
			get { return allocatedBytes; }
		}

		public int LiveInstancesCount
		{
			get { return liveInstances; }
		}

		public CallStack CallStack
		{
			get { return callStack; }
		}
	}
}
