/*
 * Memory categories; values from Gen0Heap up index MemTypeNodeNames in the tree builder, so their
 * order matters.
 */
namespace GaltaVan.NetMemProfiler
{
	public enum MemoryType
	{
		Unknown = -1,
		Gen0Heap,
		Gen1Heap,
		Gen2Heap,
		LargeHeap,
		ManagedOverhead,
		ManagedExtra,
		Gen0Overhead,
		Gen1Overhead,
		Gen2Overhead,
		LargeOverhead,
		UnmanagedHeap,
		UnmanagedData,
		Code,
		System,
		ProfilerData
	}
}
