/*
 * Keeps a growable list of unboxed ints in a backing array whose first nElements slots hold the
 * values, and regrows that array through MemUtilities.realloc when an add or insert would overflow
 * it. The typed members do the work, and the non-generic IList, ICollection and IEnumerable
 * members unbox their object arguments and forward to them. Removals leave old values in the slots
 * past the count, so setSize zero-fills any of those slots it brings back into use.
 */
using System;
namespace GaltaVan.Util
{

	/// <summary>
	/// A vector of ints. This is more or less an exact rip of java.util.Vector turned to deal
	/// with primitive ints to avoid boxing.
	/// </summary>
	[Serializable]
	public class IntVector : IPrimitiveVector, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
	{
		private const int DEFAULT_INITIAL_CAPACITY = 10;

		/// <summary>
		/// Backing storage: only indexes below nElements hold list values, and its length is the
		/// capacity.
		/// </summary>
		protected int[] elements;

		protected int nElements;

		public IntVector()
			: this(DEFAULT_INITIAL_CAPACITY) {}

		public IntVector(int initialCapacity)
		{
			elements = new int[initialCapacity];
			nElements = 0;
		}

		/// <summary>
		/// Allocates exactly the source's count, so the copy starts with no spare capacity and its
		/// first Add regrows the array.
		/// </summary>
		public IntVector(IntVector src)
		{
			nElements = src.nElements;
			elements = new int[nElements];

			Array.Copy(src.elements, 0, elements, 0, nElements);
		}

		/// <summary>
		/// Grows to twice the requested size plus five rather than to the exact size, so repeated
		/// adds seldom reallocate; e.g. a full 10-slot array asked for 11 becomes 27 slots.
		/// </summary>
		private void ensureCapacity(int capacity)
		{
			if (elements.Length < capacity)
				elements = MemUtilities.realloc(elements, capacity * 2 + 5);
		}

		public int Count
		{
			get { return nElements; }
		}

		public int Capacity
		{
			get { return elements.Length; }
			// Resizes to exactly the given length, copying what fits; shrinking below the count
			// drops the values past it.
			set
			{
				elements = MemUtilities.realloc(elements, value);
				if (nElements > value)
					nElements = value;
			}
		}

		public void Clear()
		{
			nElements = 0;
		}

		/// <summary>
		/// Zero-fills each slot between the old count and the new size, since cleared or removed
		/// values still sit there; growing past capacity reallocates to exactly size, and shrinking
		/// only lowers the count.
		/// </summary>
		public void setSize(int size)
		{
			if (size > nElements)
			{
				if (size <= elements.Length)
					while (nElements < size)
						elements[nElements++] = 0;
				else
				{
					elements = MemUtilities.realloc(elements, size);
					while (nElements < size)
						elements[nElements++] = 0;
				}
			}

			nElements = size;
		}

		public int Add(int value)
		{
			ensureCapacity(nElements + 1);

			elements[nElements++] = value;
			return nElements - 1;
		}

		public void Insert(int index, int value)
		{
			ensureCapacity(nElements + 1);

			// Shifts from the end backward so no value is overwritten before it moves; e.g.
			// [1,2,3] with Insert(1, 9) becomes [1,9,2,3].
			for (int i = nElements; --i >= index;)
				elements[i + 1] = elements[i];

			elements[index] = value;
			nElements++;
		}

		public int this[int index]
		{
			get
			{
				if (index < 0 || index >= nElements)
					throw new System.IndexOutOfRangeException();

				return elements[index];
			}
			set
			{
				if (index < 0 || index >= nElements)
					throw new System.IndexOutOfRangeException();

				elements[index] = value;
			}
		}

		public void removeAllElements()
		{
			setSize(0);
		}

		public void RemoveAt(int index)
		{
			for (int i = index + 1; i < nElements; i++)
				elements[i - 1] = elements[i];

			nElements--;
		}

		/// <summary>
		/// Removes only the first match and does nothing when the value is absent.
		/// </summary>
		public void Remove(int value)
		{
			for (int index = 0; index < nElements; index++)
			{
				if (elements[index] == value)
				{
					RemoveAt(index);
					return;
				}
			}
		}

		/// <summary>
		/// Moves the tail after the removed range down to index; e.g. [a,b,c,d,e] with (1, 2) gives
		/// upperBound 3 and stopBound 2, copies d and e into slots 1 and 2, and leaves a count of
		/// 3.
		/// </summary>
		public void removeElements(int index, int nRemovedElements)
		{
			int upperBound = index + nRemovedElements;

			if (upperBound > nElements)
				throw new System.IndexOutOfRangeException();

			int stopBound = nElements - upperBound;
			for (int i = 0; i < stopBound; i++)
			{
				int value = elements[upperBound + i];
				elements[index + i] = value;
			}

			nElements -= nRemovedElements;
		}

		public bool Contains(int value)
		{
			for (int i = 0; i < nElements; i++)
			{
				if (elements[i] == value)
					return true;
			}

			return false;
		}

		public int IndexOf(int value)
		{
			for (int i = 0; i < nElements; i++)
			{
				if (elements[i] == value)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Returns the live backing array, not a copy; its length is the capacity rather than the
		/// count, and a later regrow replaces it.
		/// </summary>
		public int[] getElementArray()
		{
			return elements;
		}

		/// <summary>
		/// Sizes this vector to the source's count first so every index can be written, then copies
		/// through the source's bounds-checked indexer.
		/// </summary>
		public void Set(IntVector source)
		{
			int size = source.Count;
			setSize(size);

			for (int i = size; --i >= 0;)
				elements[i] = source[i];
		}

		public int[] shrinkToFit()
		{
			elements = MemUtilities.realloc(elements, nElements);
			return elements;
		}

		public void CopyTo(int[] dest, int index)
		{
			Array.Copy(elements, 0, dest, index, nElements);
		}

		public void CopyTo(int[] dest)
		{
			Array.Copy(elements, 0, dest, 0, nElements);
		}

		#region ICollection Members

		/// <summary>
		/// Implemented in the same way as java.util.Vector, i.e. returns the Vector
		/// itself.
		/// </summary>
		public object SyncRoot
		{
			get { return this; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		#endregion

		#region IList Members

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new Enumerator(this);
		}

		#endregion

		#region IList Members

		/// <summary>
		/// Unboxes the argument, so a boxed value that is not an int throws InvalidCastException.
		/// </summary>
		int System.Collections.IList.Add(object value)
		{
			return Add((int) value);
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			Insert(index, (int) value);
		}

		void System.Collections.IList.Remove(object value)
		{
			Remove((int) value);
		}

		int System.Collections.IList.IndexOf(object value)
		{
			return IndexOf((int) value);
		}

		bool System.Collections.IList.Contains(object value)
		{
			return Contains((int) value);
		}

		object System.Collections.IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (int) value; }
		}

		#endregion

		#region ICollection Members

		void System.Collections.ICollection.CopyTo(System.Array dest, int index)
		{
			Array.Copy(elements, 0, dest, index, nElements);
		}

		#endregion

		/// <summary>
		/// Reads the owner's count and array on each call, so it sees changes made during
		/// enumeration.
		/// </summary>
		private sealed class Enumerator : System.Collections.IEnumerator
		{
			private IntVector owner;
			private int index;

			internal Enumerator(IntVector owner)
			{
				this.owner = owner;
				index = -1;
			}

			#region IEnumerator Members

			public void Reset()
			{
				index = -1;
			}

			public bool MoveNext()
			{
				index++;
				return index < owner.nElements;
			}

			public object Current
			{
				get { return owner.elements[index]; }
			}

			#endregion
		}
	}
}
