/*
 * Represents a root of an instance, stored in binary as two 32-bit ints: the kind, then the id.
 * The constructor resolves the id once through the static data provider. It resolves a static
 * field when the kind is StaticField, and a method for any other kind. The reference it does not
 * resolve stays null. RootType, ClassInfo and Text are derived from the kind and the resolved
 * reference, giving null or "?" where that reference is null.
 */
using System;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// An identified root of an instance: a static field, or an argument or local of a method.
	/// </summary>
	public class RootReferee
	{
		GaltaVan.NetMemProfiler.RootType kind;
		IntPtr id;
		StaticField staticField;
		MethodInfo method;

		internal RootReferee( GaltaVan.NetMemProfiler.RootType kind, IntPtr id, IStaticProfilerDataProvider staticDataProvider )
		{
			this.kind = kind;
			this.id = id;

			if( kind == GaltaVan.NetMemProfiler.RootType.StaticField )
				staticField = staticDataProvider.GetStaticField( id );
			else
				method = staticDataProvider.GetMethodInfo( id );
		}

		internal static RootReferee Read( BinaryReader reader, IStaticProfilerDataProvider staticDataProvider )
		{
			GaltaVan.NetMemProfiler.RootType kind = (GaltaVan.NetMemProfiler.RootType) reader.ReadInt32();
			// The id is read as an Int32 and widened to IntPtr, and Write narrows it back, so each
			// root takes eight bytes in both directions.
			return new RootReferee( kind, (IntPtr) reader.ReadInt32(), staticDataProvider );
		}

		internal void Write( BinaryWriter writer )
		{
			writer.Write( (int) kind );
			writer.Write( (int) id );
		}

		/// <summary>
		/// Static fields are held by handles, arguments and locals by the stack.
		/// </summary>
		public GCRootType RootType
		{
			get { return kind == GaltaVan.NetMemProfiler.RootType.StaticField ? GCRootType.RootHandle : GCRootType.RootStack; }
		}

		public StaticClassInfo ClassInfo
		{
			get
			{
				if( staticField != null )
					return staticField.ClassInfo;
				// Argument and local roots report the class of their method.
				return method != null ? method.ClassInfo : null;
			}
		}

		public string Text
		{
			get
			{
				switch( kind )
				{
					case GaltaVan.NetMemProfiler.RootType.StaticField:
						return "<static> " + (staticField != null ? staticField.Name : "?");
					case GaltaVan.NetMemProfiler.RootType.Argument:
						return "<argument> " + (method != null ? method.MethodName : "?");
					// Every kind other than StaticField and Argument is shown as a local.
					default:
						return "<local> " + (method != null ? method.MethodName : "?");
				}
			}
		}
	}
}
