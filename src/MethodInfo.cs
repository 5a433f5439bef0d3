using System;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// A method that appears in allocation call stacks.
	/// </summary>
	public class MethodInfo
	{
		IntPtr id;
		IntPtr classId;
		string methodName;
		IStaticProfilerDataProvider staticDataProvider;

		internal MethodInfo( BinaryReader reader, IStaticProfilerDataProvider staticDataProvider )
		{
			// Fields are read in the order Write puts them: id, class id, name. Ids travel as
			// 32-bit ints.
			id = (IntPtr) reader.ReadInt32();
			classId = (IntPtr) reader.ReadInt32();
			methodName = reader.ReadString();
			this.staticDataProvider = staticDataProvider;
		}

		internal void Write( BinaryWriter writer )
		{
			writer.Write( (int) id );
			writer.Write( (int) classId );
			writer.Write( methodName );
		}

		public IntPtr Id
		{
			get { return id; }
		}

		public string MethodName
		{
			get { return methodName; }
		}

		/// <summary>
		/// The class the method belongs to, or null for a global method.
		/// </summary>
		public StaticClassInfo ClassInfo
		{
			// The class is looked up through the provider on every access rather than being cached
			// here.
			get { return staticDataProvider.GetStaticClassInfo( classId ); }
		}
	}
}
