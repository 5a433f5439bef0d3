using System;
using System.Collections;
using System.Windows.Forms;

namespace GaltaVan.NetMemProfiler
{
    public partial class UnmanagedMemoryTreeBuilder
    {
        /// <summary>
        /// Creates the node of a managed heap, with a node for each of its memory types (heap data and
        /// overhead), or null when the heap has no memory. The managed heaps are private memory.
        /// </summary>
        TreeNode CreateManagedHeapNode( String name, MemoryType[] memTypes, int depth, out int size )
        {
            size = 0;
            ArrayList nodes = new ArrayList();
            foreach ( MemoryType memType in memTypes )
            {
                int typeSize = 0;
                // Only private entries are counted. A type summing to zero gets no child node, and
                // a heap with zero total returns null, so the caller must check for it.
                foreach ( MemoryEntry me in memEntries )
                {
                    if ( me.Share == MemoryShare.Private && me.Type == memType )
                        typeSize += me.Size;
                }
                if ( typeSize != 0 )
                    nodes.Add( new TreeNode( GetUnmanagedNodeString( MemTypeNodeNames[(int)memType], typeSize, depth + 1 ) ) );
                size += typeSize;
            }

            if ( size == 0 )
                return null;

            return new TreeNode( GetUnmanagedNodeString( name, size, depth ), (TreeNode[])nodes.ToArray( typeof( TreeNode ) ) );
        }
    }
}
