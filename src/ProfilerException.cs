using System;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// Thrown when the communication with the profiled process fails.
	/// </summary>
	public class ProfilerException : Exception
	{
		public ProfilerException( string message ) : base( message )
		{
		}

		/// <summary>
		/// Keeps the underlying failure as InnerException so the original cause stays available.
		/// </summary>
		public ProfilerException( string message, Exception innerException ) : base( message, innerException )
		{
		}
	}
}
