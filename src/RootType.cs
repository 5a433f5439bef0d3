/*
 * Kinds of root reference: static field, argument, or local.
 */
namespace GaltaVan.NetMemProfiler
{
	public enum RootType
	{
		StaticField,
		Argument,
		Local
	}
}
