using System;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// The methods of an allocation call stack, the allocating method first.
	/// </summary>
	public class CallStack
	{
		/// <summary>
		/// The method ids, the allocating method first. Equality and the cached hash depend on this
		/// array never changing after Init.
		/// </summary>
		IntPtr[] functions;
		int hashCode;

		public CallStack( IntPtr[] functions )
		{
			Init( functions );
		}

		/// <summary>
		/// Creates the call stack of the first <paramref name="depth"/> methods of <paramref name="callStack"/>.
		/// </summary>
		public CallStack( CallStack callStack, int depth )
		{
			// The prefix keeps the original order, so the allocating method stays first.
			IntPtr[] functions = new IntPtr[GetLength( callStack, depth )];
			Array.Copy( callStack.functions, functions, functions.Length );
			Init( functions );
		}

		internal CallStack( BinaryReader reader )
		{
			// Layout is a 32-bit count followed by one 32-bit id per method, the same layout Write
			// produces.
			IntPtr[] functions = new IntPtr[reader.ReadInt32()];
			for( int i = 0; i < functions.Length; i++ )
				functions[i] = (IntPtr) reader.ReadInt32();
			Init( functions );
		}

		private void Init( IntPtr[] functions )
		{
			this.functions = functions;
			// The hash is seeded with the length and each id is folded in with 31, so stacks equal
			// under Equals(other, -1) hash alike. Overflow wraps in the default unchecked context.
			hashCode = functions.Length;
			foreach( IntPtr function in functions )
				hashCode = hashCode * 31 + function.GetHashCode();
		}

		private static int GetLength( CallStack callStack, int depth )
		{
			// A negative depth means the whole stack. A larger depth is clamped, so depth 5 on a
			// 3-method stack gives 3.
			return depth < 0 ? callStack.functions.Length : Math.Min( depth, callStack.functions.Length );
		}

		internal void Write( BinaryWriter writer )
		{
			writer.Write( functions.Length );
			foreach( IntPtr function in functions )
				writer.Write( (int) function );
		}

		/// <summary>
		/// This returns the stored array itself; changing its elements would leave the cached hash
		/// stale.
		/// </summary>
		public IntPtr[] GetFunctions()
		{
			return functions;
		}

		public bool Contains( IntPtr functionId )
		{
			return Array.IndexOf( functions, functionId ) >= 0;
		}

		/// <summary>
		/// Whether the first <paramref name="depth"/> methods of both call stacks are the same (all when depth is -1).
		/// </summary>
		public bool Equals( CallStack other, int depth )
		{
			int length = GetLength( this, depth );

			// Stacks shorter than depth are compared whole, so with depth 5, stacks of 3 and 4
			// methods never match.
			if( other == null || GetLength( other, depth ) != length )
				return false;

			for( int i = 0; i < length; i++ )
			{
				if( functions[i] != other.functions[i] )
					return false;
			}
			return true;
		}

		public override bool Equals( object other )
		{
			return other is CallStack && Equals( (CallStack) other, -1 );
		}

		public override int GetHashCode()
		{
			return hashCode;
		}
	}
}
