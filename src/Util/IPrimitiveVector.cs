/*
 * Contract for growable vectors: count, clearing, and settable capacity.
 */
namespace GaltaVan.Util
{
	public interface IPrimitiveVector
	{
		int Count
		{
			get;
		}

		void Clear();

		int Capacity
		{
			get;
			set;
		}
	}
}
