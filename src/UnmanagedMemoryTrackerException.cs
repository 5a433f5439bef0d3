using System;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// Thrown when the memory of a process cannot be read.
	/// </summary>
	public class UnmanagedMemoryTrackerException : Exception
	{
		/// <summary>
		/// Thrown when the working set or a memory region of the process cannot be read.
		/// </summary>
		public UnmanagedMemoryTrackerException( string message ) : base( message )
		{
		}

		public UnmanagedMemoryTrackerException( string message, Exception innerException ) : base( message, innerException )
		{
		}
	}
}
