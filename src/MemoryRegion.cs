using System;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// A single class that desribes a memory region that is used by unmanaged
	/// code.
	/// </summary>
	public sealed class MemoryRegion
	{
		/// <summary>
		/// All fields are set only in the constructor, so a region never changes after creation.
		/// </summary>
		MemoryType type;
		MemoryShare share;
		/// <summary>
		/// Address and length are 32-bit unsigned, so an end computed as StartAddress + Length
		/// wraps to a small value in unchecked arithmetic when a region ends at the top of the
		/// address space.
		/// </summary>
		uint startAddress;
		uint length;
		string fileName;
		bool physical;

		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryRegion"/> class.
		/// </summary>
		/// <param name="share">The memory share state.</param>
		/// <param name="type">The the <see cref="MemoryType"/></param>
		/// <param name="startAddress">Start virtual address.</param>
		/// <param name="length">The length in bytes.</param>
		/// <param name="fileName">The file name of the DLL or EXE that this memory belongs to. Null if the
		/// name can't be determined or if the memory belongs to the system.</param>
		/// <param name="physical">Whether the memory is physical or committed.</param>
		internal MemoryRegion(MemoryShare share, MemoryType type, uint startAddress, uint length, string fileName, bool physical)
		{
			// Values are stored unchecked; fileName may be null.
			this.share = share;
			this.type = type;
			this.startAddress = startAddress;
			this.length = length;
			this.fileName = fileName;
			this.physical = physical;
		}

        /// <summary>
        /// Gets the memory share state.
        /// </summary>
        /// <value>The share.</value>
        internal MemoryShare Share
		{
			// The constructor and all properties are internal, so code outside this assembly can
			// hold a region but neither build nor read one.
			get { return share; }
		}

        /// <summary>
        /// Gets the memory type.
        /// </summary>
        /// <value>The type.</value>
        internal MemoryType Type
		{
			get { return type; }
		}

        /// <summary>
        /// Gets the start virtual address.
        /// </summary>
        /// <value>The start address.</value>
        internal uint StartAddress
		{
			get { return startAddress; }
		}

        /// <summary>
        /// Gets the length of the region.
        /// </summary>
        /// <value>The length.</value>
        internal uint Length
		{
			get { return length; }
		}

        /// <summary>
        /// Gets the filename.
        /// </summary>
        /// <value>The name of file.</value>
        internal string FileName
		{
			get { return fileName; }
		}

		/// <summary>
		/// Whether the memory is physical or committed.
		/// </summary>
        internal bool Physical
		{
			get { return physical; }
		}
	}
}
