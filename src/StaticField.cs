/*
 * Describes a static field that is read from and written to binary as its id, its class id and its
 * name, in that order. ClassInfo is not stored. Each get looks up the class id through the
 * provider kept from construction, so the result is whatever that provider holds at call time.
 */
using System;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// A static field, which can be an identified root.
	/// </summary>
	public class StaticField
	{
		IntPtr id;
		IntPtr classId;
		string name;
		IStaticProfilerDataProvider staticDataProvider;

		internal StaticField( BinaryReader reader, IStaticProfilerDataProvider staticDataProvider )
		{
			id = (IntPtr) reader.ReadInt32();
			classId = (IntPtr) reader.ReadInt32();
			name = reader.ReadString();
			this.staticDataProvider = staticDataProvider;
		}

		internal void Write( BinaryWriter writer )
		{
			writer.Write( (int) id );
			writer.Write( (int) classId );
			writer.Write( name );
		}

		public IntPtr Id
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public StaticClassInfo ClassInfo
		{
			get { return staticDataProvider.GetStaticClassInfo( classId ); }
		}
	}
}
