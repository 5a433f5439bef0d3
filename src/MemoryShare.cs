/*
 * Sharing categories; the value indexes ShareNodeNames, so the order matters.
 */
namespace GaltaVan.NetMemProfiler
{
	public enum MemoryShare
	{
		Private,
		PotentiallyShared,
		Shared
	}
}
