/*
 * Resizes and copies int, float, double, byte, bool and object arrays, and each helper returns a
 * new array without modifying its input. realloc copies the leading elements that fit in the new
 * size, and the one-argument form grows an array to twice its length plus five. Copies longer than
 * ARRAYCOPY_BREAKEVEN go through Array.Copy, and shorter ones use an element loop. The object
 * overloads can also fill the added slots through an IObjectCreator or through a type's
 * parameterless constructor.
 */
namespace GaltaVan.Util
{

	public class MemUtilities
	{
		public MemUtilities() {}

		/// <summary>
		/// Element count above which Array.Copy replaces the manual loop; at 100 or fewer elements
		/// the loop runs.
		/// </summary>
		public const int ARRAYCOPY_BREAKEVEN = 100;
		private const bool enableArrayCopy = true;

		#region Vector of int utils
		public static int[] realloc(int[] array, int newSize)
		{
			int [] newArray = new int[newSize];

			int minLength;
			// Copies min(newSize, old length) elements: growing 3 to 8 copies 3 and leaves 5
			// zeroed slots, while shrinking 8 to 3 copies only the first 3.
			if (newSize > array.Length)
				minLength = array.Length;
			else
				minLength = newSize;

			// The loop counts down from minLength - 1 to 0 and copies nothing when minLength is 0.
			if (minLength > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, minLength);
			else
				while(--minLength >= 0)
					newArray[minLength] = array[minLength];

			return newArray;
		}

		public static int [] realloc(int [] array)
		{
			// Uses the same twice-plus-five growth formula as IntVector; e.g. length 0 gives 5 and
			// length 10 gives 25.
			return realloc(array, (array.Length * 2 + 5));
		}

		public static int[] copy(int[] array)
		{
			int length = array.Length;
			int[] newArray = new int[length];

			// Applies the same breakeven choice as realloc to the whole length.
			if (length > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, length);
			else
				while(--length >= 0)
					newArray[length] = array[length];
			return newArray;
		}
		#endregion

		#region Vector of float utils
		/// <summary>
		/// The float, double, byte and bool overloads repeat the int versions with their own
		/// element type.
		/// </summary>
		public static float[] realloc(float[] array, int newSize)
		{
			float[] newArray = new float[newSize];

			int minLength;
			if (newSize > array.Length)
				minLength = array.Length;
			else
				minLength = newSize;

			if (minLength > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, minLength);
			else
				while(--minLength >= 0)
					newArray[minLength] = array[minLength];
			return newArray;
		}

		public static float[] realloc(float[] array)
		{
			return realloc(array, (array.Length * 2 + 5));
		}

		public static float[] copy(float[] array)
		{
			int length = array.Length;
			float[] newArray = new float[length];

			if (length > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, length);
			else
				while(--length >= 0)
					newArray[length] = array[length];
			return newArray;
		}
		#endregion

		#region Vector of double utils
		public static double[] realloc(double[] array, int newSize)
		{
			double[] newArray = new double[newSize];

			int minLength;
			if (newSize > array.Length)
				minLength = array.Length;
			else
				minLength = newSize;

			if (minLength > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, minLength);
			else
				while(--minLength >= 0)
					newArray[minLength] = array[minLength];
			return newArray;
		}

		public static double[] realloc(double[] array)
		{
			return realloc(array, (array.Length * 2 + 5));
		}

		public static double[] copy(double[] array)
		{
			int length = array.Length;
			double[] newArray = new double[length];

			if (length > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, length);
			else
				while(--length >= 0)
					newArray[length] = array[length];
			return newArray;
		}
		#endregion

		#region Vector of byte utils
		public static byte[] realloc(byte[] array, int newSize)
		{
			byte[] newArray = new byte[newSize];

			int minLength;
			if (newSize > array.Length)
				minLength = array.Length;
			else
				minLength = newSize;

			if (minLength > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, minLength);
			else
				while(--minLength >= 0)
					newArray[minLength] = array[minLength];
			return newArray;
		}

		public static byte[] realloc(byte[] array)
		{
			return realloc(array, (array.Length * 2 + 5));
		}

		public static byte[] copy(byte[] array)
		{
			int length = array.Length;
			byte[] newArray = new byte[length];

			if (length > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, length);
			else
				while(--length >= 0)
					newArray[length] = array[length];
			return newArray;
		}
		#endregion

		#region Vector of bool utils
		public static bool[] realloc(bool[] array, int newSize)
		{
			bool[] newArray = new bool[newSize];

			int minLength;
			if (newSize > array.Length)
				minLength = array.Length;
			else
				minLength = newSize;

			if (minLength > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, minLength);
			else
				while(--minLength >= 0)
					newArray[minLength] = array[minLength];
			return newArray;
		}

		public static bool[] realloc(bool[] array)
		{
			return realloc(array, (array.Length * 2 + 5));
		}

		public static bool[] copy(bool[] array)
		{
			int length = array.Length;
			bool[] newArray = new bool[length];

			if (length > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, length);
			else
				while(--length >= 0)
					newArray[length] = array[length];
			return newArray;
		}
		#endregion

		#region Vector of object utils
		public static object[] realloc(object[] array, int newSize)
		{
			// Creates the new array with the input's runtime element type, so a string[] passed in
			// comes back as a string[] and can be cast back by the caller.
			object [] newArray = (object[])System.Array.CreateInstance(array.GetType().GetElementType(), newSize);

			int minLength;
			if (newSize > array.Length)
				minLength = array.Length;
			else
				minLength = newSize;

			if (minLength > ARRAYCOPY_BREAKEVEN)
				System.Array.Copy(array, 0, newArray, 0, minLength);
			else
				while(--minLength >= 0)
					newArray[minLength] = array[minLength];
			return newArray;
		}

		public static object [] realloc(object [] array)
		{
			return realloc(array, (array.Length * 2 + 5));
		}

		public static object[] copy(object[] array)
		{
			// Copying is a realloc to the same length, which keeps the runtime element type.
			return realloc(array, array.Length);
		}

		/// <summary>
		/// Fills only the slots from the old length up to newSize with objects from objectCreator;
		/// when newSize is not larger, no objects are created.
		/// </summary>
		public static object[] realloc(object[] array, int newSize, IObjectCreator objectCreator)
		{
			object[] newArray = realloc(array, newSize);
			for (int i = array.Length; i < newSize; i++)
			{
				newArray[i] = objectCreator.newInstance();
			}
			return newArray;
		}

		public static object[] realloc(object[] array, int newSize, System.Type componentClass)
		{
			object[] newArray = realloc(array, newSize);
			for (int i = array.Length; i < newSize; i++)
			{
				// Looks up the type's public parameterless constructor on each iteration;
				// GetConstructor returns null for a type without one, and the Invoke call then
				// throws NullReferenceException.
				newArray[i] = componentClass.GetConstructor(System.Type.EmptyTypes).Invoke(null);
			}
			return newArray;
		}
		#endregion

	}
}
