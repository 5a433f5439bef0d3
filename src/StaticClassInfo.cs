using System;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// The static information of a class (its id and name), as reported by the profiler.
	/// </summary>
	public class StaticClassInfo
	{
		IntPtr id;
		string fullName;

		internal StaticClassInfo( BinaryReader reader )
		{
			id = (IntPtr) reader.ReadInt32();
			fullName = reader.ReadString();
		}

		internal void Write( BinaryWriter writer )
		{
			writer.Write( (int) id );
			writer.Write( fullName );
		}

		public IntPtr Id
		{
			get { return id; }
		}

		public string Name
		{
			// Text after the last dot. With no dot, LastIndexOf gives -1 and the whole name is
			// returned, so "A.B.C" gives "C" and "C" gives "C".
			get { return fullName.Substring( fullName.LastIndexOf( '.' ) + 1 ); }
		}

		public string NamespaceName
		{
			get
			{
				int index = fullName.LastIndexOf( '.' );
				// A name without a dot has an empty namespace.
				return index >= 0 ? fullName.Substring( 0, index ) : "";
			}
		}

		public override string ToString()
		{
			return fullName;
		}
	}
}
