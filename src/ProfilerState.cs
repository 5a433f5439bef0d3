/*
 * States of a profiling session, plus the handler signature for state-change notifications.
 */
namespace GaltaVan.NetMemProfiler
{
	public enum ProfilerState
	{
		StoppingService,
		StartingService,
		StartingApplication,
		WaitingForConnect,
		Running,
		Collecting,
		Stopping,
		Stopped
	}
	public delegate void ProfilerStateChangedEventHandler( object source, ProfilerStateChangedEventArgs e );
}
