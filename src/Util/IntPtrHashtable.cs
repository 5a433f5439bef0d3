using System;
using System.Collections;

namespace GaltaVan.Util
{
	/// <summary>
	/// A hashtable keyed by IntPtrs (class, method and call stack ids). The keys are
	/// held as <see cref="IntPtrObject"/>s.
	/// </summary>
	[Serializable]
	public class IntPtrHashtable : Hashtable
	{
		public IntPtrHashtable()
		{
		}

		public IntPtrHashtable( int capacity ) : base( capacity )
		{
		}

		/// <summary>
		/// Each access wraps the key in a new IntPtrObject. Lookups still match because Equals and
		/// GetHashCode compare only the wrapped value.
		/// </summary>
		public object this[IntPtr key]
		{
			get { return base[new IntPtrObject( key )]; }
			set { base[new IntPtrObject( key )] = value; }
		}

		[Serializable]
		public sealed class IntPtrObject
		{
			IntPtr value;

			internal IntPtrObject( IntPtr value )
			{
				this.value = value;
			}

			public IntPtr Value
			{
				get { return value; }
			}

			public override int GetHashCode()
			{
				return value.GetHashCode();
			}

			public override bool Equals( object other )
			{
				// A null or any other type is never equal, even a boxed IntPtr with the same
				// value.
				return other is IntPtrObject && ((IntPtrObject) other).value == value;
			}
		}
	}
}
