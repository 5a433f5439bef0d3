using System;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// The allocations and live instances of one class from a call stack or method.
	/// </summary>
	public class StackClassInfo : ClassCallStack
	{
		StaticClassInfo classInfo;

		internal StackClassInfo( StaticClassInfo classInfo, CallStack callStack, int allocatedInstances, long allocatedBytes, int liveInstances )
			: base( allocatedInstances, allocatedBytes, liveInstances, callStack )
		{
			this.classInfo = classInfo;
		}

		/// <summary>
		/// Name and namespace come from the shared static class info, so they follow its split of
		/// the full name at the last dot.
		/// </summary>
		public IntPtr ClassId
		{
			get { return classInfo.Id; }
		}

		public string ClassName
		{
			get { return classInfo.Name; }
		}

		public string NamespaceName
		{
			get { return classInfo.NamespaceName; }
		}
	}
}
