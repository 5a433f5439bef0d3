using System;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// An entry class for memory that describes a single aggregation of memory from
	/// a module combined with type and file name
	/// </summary>
	public class MemoryEntry
	{
		MemoryShare share;
		MemoryType type;
		string fileName;
		/// <summary>
		/// The hash is computed in Init from share, type and file name only, never from size.
		/// </summary>
		int hashCode;
		int size;


		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryEntry"/> class.
		/// </summary>
		/// <param name="share">The memory share state.</param>
		/// <param name="type">The type.</param>
		internal MemoryEntry(MemoryShare share, MemoryType type)
		{
			Init(share, type, null);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryEntry"/> class.
		/// </summary>
		/// <param name="share">The memory share state.</param>
		/// <param name="type">The memory type.</param>
		/// <param name="fileName">Filename.</param>
		internal MemoryEntry(MemoryShare share, MemoryType type, string fileName)
		{
			Init(share, type, fileName);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryEntry"/> class.
		/// </summary>
		/// <param name="share">Share state.</param>
		/// <param name="type">Memory type.</param>
		/// <param name="fileName">File name.</param>
		/// <param name="size">The size in bytes.</param>
		internal MemoryEntry(MemoryShare share, MemoryType type, string fileName, int size)
		{
			Init(share, type, fileName);
			// Init leaves size alone, so size is set after it.
			this.size = size;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryEntry"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        internal MemoryEntry(BinaryReader reader)
		{
			// Fields are read in the order Write puts them: share, type, file name, size.
			share = (MemoryShare) reader.ReadInt32();
			type = (MemoryType) reader.ReadInt32();
			fileName = reader.ReadString();
			size = reader.ReadInt32();
			Init(share, type, fileName);
		}
		
		/// <summary>
		/// Creates an empty memory entry.
		/// </summary>
		internal MemoryEntry()
		{
			// Share and type keep their zero defaults and the hash stays 0 until Init is called.
			// Because Init recomputes the hash, it must not be called while the entry is a key in
			// a hash table.
			fileName = "";
		}

		/// <summary>
		/// Inits the specified memory entry.
		/// </summary>
		/// <param name="share">The share state.</param>
		/// <param name="type">The type.</param>
		/// <param name="fileName">Name of the file.</param>
		internal void Init(MemoryShare share, MemoryType type, string fileName)
		{
			this.share = share;
			this.type = type;
			// A null file name is stored as "", so the hash never calls through null. An entry
			// built with null also equals one built with "", and Write never gets a null string.
			this.fileName = fileName!=null ? fileName : "";
			// The type is weighted by 73 so that share and type values do not cancel out in the
			// sum. Because size is left out, entries that differ only in size hash and compare
			// alike. That lets an entry serve as the key under which sizes are summed.
			this.hashCode = (int) share + (int) type*73 + this.fileName.GetHashCode();
		}

        /// <summary>
        /// Adds the given size to this memory entry.
        /// </summary>
        /// <param name="size">The size in bytes.</param>
        internal void AddSize(int size)
		{
			// Size is outside both the hash and Equals, so it may change while the entry is a key.
			this.size += size;
		}

		/// <summary>
		/// Returns a hashcode for this instance.
		/// </summary>
		/// <returns>
		/// A hashcode for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			return hashCode;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="other">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>. </param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		/// <exception cref="T:System.NullReferenceException">
		/// The <paramref name="other"/> parameter is null.
		/// </exception>
		public override bool Equals(object other)
		{
			// An exact type match is required, so an instance of a derived class never equals a
			// MemoryEntry.
			if(other.GetType() == typeof(MemoryEntry))
			{
				MemoryEntry entry = (MemoryEntry) other;
				return entry.share == share && entry.type == type &&
					entry.fileName == fileName;
			}
			return false;
		}

		/// <summary>
		/// Gets the total size in bytes for this entry.
		/// </summary>
		public int Size
		{
			get { return size; }
		}

        /// <summary>
        /// Gets the memory type.
        /// </summary>
        /// <value>The type.</value>
        public MemoryType Type
		{
			get { return type; }
		}

        /// <summary>
        /// Gets the share state.
        /// </summary>
        /// <value>The share.</value>
        public MemoryShare Share
		{
			get { return share; }
		}

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
		{
			get { return fileName; }
		}

        /// <summary>
        /// Writes this instance to a binary stream.
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal void Write(BinaryWriter writer)
		{
			writer.Write((int)share);
			writer.Write((int)type);
			// The string is length-prefixed by BinaryWriter and read back with ReadString.
			writer.Write(fileName);
			writer.Write(size);
		}
	}
}
