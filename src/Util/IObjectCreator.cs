/*
 * Two ways to supply new objects: a delegate or an interface.
 */
namespace GaltaVan.Util
{
	public delegate object CreateObjectHandler();

	public interface IObjectCreator
	{
		object newInstance();
	}
}
