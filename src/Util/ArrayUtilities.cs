namespace GaltaVan.Util
{
	public class ArrayUtilities
	{
		private ArrayUtilities() {}

		/// <summary>
		/// Returns a copy of the array, of the same element type, with the value added last.
		/// </summary>
		public static object[] Add(object[] array, object value)
		{
			object[] newArray = MemUtilities.realloc(array, array.Length + 1);
			newArray[array.Length] = value;
			return newArray;
		}
	}
}
