/*
 * Kinds of profiling target: none, application, service, or IIS.
 */
namespace GaltaVan.NetMemProfiler
{
	public enum ProfilingType
	{
		None,
		Application,
		Service,
		IIS
	}
}
