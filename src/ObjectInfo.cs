/*
 * Describes one heap object as read from a binary stream: its number, class, allocating call
 * stack, size, the GC count at allocation and the numbers of the objects it references. Write
 * emits the same fields in the order the reader consumes them, and Equals compares exactly those
 * fields. The incoming links (referees, the root count and identified roots) are neither read nor
 * written. They are filled in after loading through the Add methods, each of which grows a backing
 * array whose used length is kept in a separate count.
 */
using System;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// A live instance in a heap snapshot, with its references and the objects and roots that reference it.
	/// </summary>
	public class ObjectInfo
	{
		uint objectNo;
		IntPtr classId;
		IntPtr callStackId;
		int size;
		int allocGcCount;
		uint[] references;

		/// <summary>
		/// Starts empty and is grown by AddReferee. Only the first refereesCount entries are valid,
		/// so readers of InternalGetReferees must stop at RefereesCount.
		/// </summary>
		uint[] referees = new uint[0];
		int refereesCount;
		int rootRefereesCount;
		RootReferee[] identifiedRootReferees = new RootReferee[0];
		int identifiedRootRefereesCount;
		bool isNew;

		internal ObjectInfo( BinaryReader reader )
		{
			objectNo = reader.ReadUInt32();
			classId = (IntPtr) reader.ReadInt32();
			callStackId = (IntPtr) reader.ReadInt32();
			size = reader.ReadInt32();
			allocGcCount = reader.ReadInt32();
			references = new uint[reader.ReadInt32()];
			for( int i = 0; i < references.Length; i++ )
				references[i] = reader.ReadUInt32();
		}

		/// <summary>
		/// Copies what is written of <paramref name="other"/>.
		/// </summary>
		internal ObjectInfo( ObjectInfo other )
		{
			// The references array is shared with the source rather than duplicated. Referees,
			// root counts and the new flag are not carried over.
			objectNo = other.objectNo;
			classId = other.classId;
			callStackId = other.callStackId;
			size = other.size;
			allocGcCount = other.allocGcCount;
			references = other.references;
		}

		internal void Write( BinaryWriter writer )
		{
			writer.Write( objectNo );
			writer.Write( (int) classId );
			writer.Write( (int) callStackId );
			writer.Write( size );
			writer.Write( allocGcCount );
			writer.Write( references.Length );
			foreach( uint reference in references )
				writer.Write( reference );
		}

		/// <summary>
		/// Whether everything that is written of the two objects is the same.
		/// </summary>
		public override bool Equals( object other )
		{
			ObjectInfo obj = other as ObjectInfo;

			if( obj == null || obj.objectNo != objectNo || obj.classId != classId || obj.callStackId != callStackId ||
				obj.size != size || obj.allocGcCount != allocGcCount || obj.references.Length != references.Length )
				return false;

			for( int i = 0; i < references.Length; i++ )
			{
				if( obj.references[i] != references[i] )
					return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			// Hashes by object number alone; objects that are Equal have the same number, so this
			// stays consistent with Equals.
			return (int) objectNo;
		}

		public override string ToString()
		{
			return "#" + objectNo.ToString( "N0", System.Globalization.CultureInfo.InvariantCulture );
		}

		public uint ObjectNo
		{
			get { return objectNo; }
		}

		public IntPtr ClassId
		{
			get { return classId; }
		}

		public IntPtr CallStackId
		{
			get { return callStackId; }
		}

		public int Size
		{
			get { return size; }
		}

		/// <summary>
		/// The number of garbage collections the instance has survived.
		/// </summary>
		public int GetAge( int gcCount )
		{
			// For example, an object allocated at GC count 3 and asked at GC count 8 gives 5.
			return gcCount - allocGcCount;
		}

		public bool IsNew
		{
			get { return isNew; }
		}

		internal void SetNewInstance( bool isNew )
		{
			this.isNew = isNew;
		}

		public int ReferencesCount
		{
			get { return references.Length; }
		}

		internal uint[] InternalGetReferences()
		{
			return references;
		}

		internal void AddReferee( uint objectNo )
		{
			// Grows to twice the length plus two, so the first add on the empty array makes 2
			// slots, then 6, 14 and so on.
			if( refereesCount == referees.Length )
				Array.Resize( ref referees, referees.Length * 2 + 2 );
			referees[refereesCount++] = objectNo;
		}

		public int RefereesCount
		{
			get { return refereesCount; }
		}

		internal uint[] InternalGetReferees()
		{
			return referees;
		}

		public uint[] GetReferees()
		{
			// Returns a trimmed copy of the used entries, so callers can change it without
			// touching the internal array.
			uint[] result = new uint[refereesCount];
			Array.Copy( referees, result, refereesCount );
			return result;
		}

		internal void AddRootReferee()
		{
			rootRefereesCount++;
		}

		public int RootRefereesCount
		{
			get { return rootRefereesCount; }
		}

		internal void AddIdentifiedRootReferee( RootReferee referee )
		{
			if( identifiedRootRefereesCount == identifiedRootReferees.Length )
				Array.Resize( ref identifiedRootReferees, identifiedRootReferees.Length * 2 + 2 );
			identifiedRootReferees[identifiedRootRefereesCount++] = referee;
		}

		public int IdentifiedRootRefereesCount
		{
			get { return identifiedRootRefereesCount; }
		}

		internal RootReferee[] InternalGetIdentifiedRootReferees()
		{
			return identifiedRootReferees;
		}

		public RootReferee[] GetIdentifiedRootReferees()
		{
			RootReferee[] result = new RootReferee[identifiedRootRefereesCount];
			Array.Copy( identifiedRootReferees, result, identifiedRootRefereesCount );
			return result;
		}
	}
}
