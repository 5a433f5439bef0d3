/*
 * Fills a WinForms TreeView with a breakdown of memory entries, grouped first by sharing category
 * and then by memory type and file name. Build is the entry point: it creates a GDI font handle
 * and a screen Graphics, then adds one top-level node per sharing category through the share-level
 * CreateUnmanagedMemoryNode. That overload calls the type-level overloads and, for private memory
 * of the profiled process, CreateManagedHeapsNode. Every label comes from GetUnmanagedNodeString,
 * which pads the name with spaces so the size lands near the tree's right edge. That padding
 * relies on workGraphics, hFont and spaceWidth, which are set only inside Build, so the helpers
 * work only during a Build call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GaltaVan.NetMemProfiler
{
    public partial class UnmanagedMemoryTreeBuilder
    {
        const string WIN32_GDI_LIB = "Gdi32";
        /// <summary>
        /// Measures the pixel extent of a string in the font selected into the device context; SIZE
        /// is a class, so it is passed as a pointer the call writes into.
        /// </summary>
        [DllImport( WIN32_GDI_LIB, CharSet=CharSet.Auto )]
        static extern bool GetTextExtentPoint32( IntPtr hdc, [MarshalAs( UnmanagedType.LPTStr )]
            string lpString, int cbString, SIZE lpSize );
        [DllImport( WIN32_GDI_LIB)]
        static extern bool DeleteObject( IntPtr hObject );
        [DllImport( WIN32_GDI_LIB)]
        static extern IntPtr SelectObject( IntPtr hDC, IntPtr hObject );

        /// <summary>
        /// Used with the non-generic Array.Sort so that the named children of a type node appear in
        /// file-name order.
        /// </summary>
        class MemEntryComparer : IComparer
        {
            public int Compare( object x, object y )
            {
                return String.Compare( ((MemoryEntry)x).FileName, ((MemoryEntry)y).FileName );
            }
        }

        /// <summary>
        /// Indexed by (int)MemoryShare, so it must stay in enum order.
        /// </summary>
        private static readonly string[] ShareNodeNames = new string[] { "Private", "Potentially shared", "Shared" };

        /// <summary>
        /// Indexed by (int)MemoryType: entries 0 to 2 (generation heaps) all read "Data", 6 to 8
        /// (their overheads) all read "Holes", and the last entry is ProfilerData at 14.
        /// </summary>
        private static readonly string[] MemTypeNodeNames = new string[]
			{
                "Data", "Data", "Data",
                "Large heap",
                "Other",
                "Extra",
                "\"Holes\"", "\"Holes\"", "\"Holes\"",
                "Large heap overhead",
                "Win32 heaps",
                "Other data",
                "Code", 
                "System",
                "Profiler data"
            };
        /// <summary>
        /// Each row pairs a heap type with its overhead type; rows 0 to 2 are generations 0 to 2,
        /// row 3 is the large heap and row 4 is extra plus general overhead, and
        /// CreateManagedHeapsNode picks them by position.
        /// </summary>
        private static readonly MemoryType[][] ManagedHeapTypes = new MemoryType[][] 
            {
                new MemoryType[] { MemoryType.Gen0Heap, MemoryType.Gen0Overhead },
                new MemoryType[] { MemoryType.Gen1Heap, MemoryType.Gen1Overhead },
                new MemoryType[] { MemoryType.Gen2Heap, MemoryType.Gen2Overhead },
                new MemoryType[] { MemoryType.LargeHeap, MemoryType.LargeOverhead },
                new MemoryType[] { MemoryType.ManagedExtra, MemoryType.ManagedOverhead }
            };
        private TreeView treeView;
        private MemoryEntry[] memEntries;
        /// <summary>
        /// When true, private memory gets a managed heaps subtree and unmanaged data is split into
        /// Win32 heaps and other data; otherwise it is a single "Data" node.
        /// </summary>
        private bool isProfiledProcess;

        public UnmanagedMemoryTreeBuilder( TreeView treeView, MemoryEntry[] memEntries, bool isProfiledProcess )
        {
            this.treeView = treeView;
            this.memEntries = memEntries;
            this.isProfiledProcess = isProfiledProcess;
        }

        /// <summary>
        /// Valid only while Build runs, which creates these and releases them at its end.
        /// </summary>
        Graphics workGraphics = null;
        IntPtr hFont = IntPtr.Zero;
        int spaceWidth;

        /// <summary>
        /// Returns the pixel width of text in the tree's font, taking and releasing the HDC and
        /// selecting hFont into it on every call.
        /// </summary>
        int GetTextLength( string text )
        {
            IntPtr hdc = workGraphics.GetHdc();
            SelectObject( hdc, hFont );
            SIZE size = new SIZE();
            GetTextExtentPoint32( hdc, text, text.Length, size );
            workGraphics.ReleaseHdc( hdc );
            return size.cx;
        }

        /// <summary>
        /// Rounds size to the nearest KB ((1536 + 512) / 1024 = 2, so "2KB") and fills the gap with
        /// spaces. Example: tree width 400, scroll bar 17, indent 19, depth 1 gives 400 - 34 - 38 =
        /// 328 px; a 100 px name, a 28 px size and 4 px spaces give 200 / 4 = 50 spaces. Max keeps
        /// the count at zero when the text does not fit.
        /// </summary>
        String GetUnmanagedNodeString( String name, int size, int depth)
        {
            int nameWidth = GetTextLength( name );
            String sizeText = ((size + 512) / 1024).ToString() + "KB";
            int sizeWidth = GetTextLength( sizeText );

            int availableWidth = treeView.Width - 2 * SystemInformation.VerticalScrollBarWidth - treeView.Indent*(depth+1);

            int numSpaces = Math.Max(0,(int)((availableWidth - nameWidth - sizeWidth) / spaceWidth + 0.5));

            return name + new string( ' ', numSpaces ) + sizeText;
        }

        /// <summary>
        /// Generation nodes sit under "Normal heap", one level deeper than the large heap and
        /// overhead nodes, so they are padded for depth + 2. Sizes come back through the out
        /// parameters, so the totals still add up when a node is null, and "Normal heap" is added
        /// even when it has no children.
        /// </summary>
        TreeNode CreateManagedHeapsNode( int depth )
        {
            int gen0Size;
            int gen1Size;
            int gen2Size;
            int largeHeapSize;
            int overheadSize;

            TreeNode gen0Node = CreateManagedHeapNode( "Generation #0", ManagedHeapTypes[0], depth + 2, out gen0Size );
            TreeNode gen1Node = CreateManagedHeapNode( "Generation #1", ManagedHeapTypes[1], depth + 2, out gen1Size );
            TreeNode gen2Node = CreateManagedHeapNode( "Generation #2", ManagedHeapTypes[2], depth + 2, out gen2Size );
            TreeNode largeHeapNode = CreateManagedHeapNode( "Large heap", ManagedHeapTypes[3], depth + 1, out largeHeapSize );
            TreeNode overheadNode = CreateManagedHeapNode( "Overhead", ManagedHeapTypes[4], depth + 1, out overheadSize );

            int normalHeapSize = gen0Size + gen1Size + gen2Size;

            TreeNode normalHeapNode = new TreeNode( GetUnmanagedNodeString( "Normal heap", normalHeapSize, depth + 1 ) );
            if ( gen0Node != null )
                normalHeapNode.Nodes.Add( gen0Node );
            if ( gen1Node != null )
                normalHeapNode.Nodes.Add( gen1Node );
            if ( gen2Node != null )
                normalHeapNode.Nodes.Add( gen2Node );

            int totalSize = normalHeapSize + largeHeapSize + overheadSize;

            TreeNode managedHeapsNode = new TreeNode( GetUnmanagedNodeString( "Managed heaps", totalSize, depth ) );
            managedHeapsNode.Nodes.Add( normalHeapNode );
            if ( largeHeapNode != null )
                managedHeapsNode.Nodes.Add( largeHeapNode );
            if ( overheadNode != null )
                managedHeapsNode.Nodes.Add( overheadNode );

            return managedHeapsNode;
        }

        /// <summary>
        /// Sums every entry that matches both share and type. Named entries become sorted children,
        /// and unnamed ones (empty FileName) merge into one "&lt;Other&gt;" child. Example: a.dll
        /// 4096, b.dll 2048 and two unnamed 1024s give children 4KB, 2KB and &lt;Other&gt; 2KB
        /// under an 8KB parent. With only unnamed entries it returns a leaf if their total is
        /// positive, and otherwise null.
        /// </summary>
        private TreeNode CreateUnmanagedMemoryNode( MemoryShare memShare, MemoryType memType, String nodeName, int depth )
        {
            // Sized for the case where every entry matches; only the first entriesCount slots are
            // filled, hence the ranged sort.
            MemoryEntry[] memTypeEntries = new MemoryEntry[memEntries.Length];
            int entriesCount = 0;
            int totalSize = 0;
            int otherSize = 0;
            for ( int i = 0; i < memEntries.Length; i++ )
            {
                MemoryEntry me = memEntries[i];
                if ( me.Share == memShare && me.Type == memType )
                {
                    totalSize += me.Size;
                    if ( me.FileName.Length > 0 )
                        memTypeEntries[entriesCount++] = me;
                    else
                        otherSize += me.Size;
                }
            }

            if ( entriesCount > 0 )
            {
                Array.Sort( memTypeEntries, 0, entriesCount, new MemEntryComparer() );
                int nodeCount = entriesCount;
                // One extra slot for "<Other>", placed after the sorted named entries.
                if ( otherSize != 0 )
                {
                    nodeCount = entriesCount + 1;
                }
                TreeNode[] nodes = new TreeNode[nodeCount];
                for ( int i = 0; i < entriesCount; i++ )
                {
                    nodes[i] = new TreeNode( GetUnmanagedNodeString( memTypeEntries[i].FileName, memTypeEntries[i].Size, depth + 1 ) );
                }
                if ( otherSize != 0 )
                {
                    nodes[entriesCount] = new TreeNode( GetUnmanagedNodeString( "<Other>", otherSize, depth + 1 ) );
                }

                return new TreeNode( GetUnmanagedNodeString( nodeName, totalSize, depth ), nodes );
            }
            else if ( totalSize > 0 )
            {
                return new TreeNode( GetUnmanagedNodeString( nodeName, totalSize, depth ) );
            }

            return null;
        }

        private TreeNode CreateUnmanagedMemoryNode( MemoryShare memShare, MemoryType memType, int depth )
        {
            // Uses the default label for the type from MemTypeNodeNames.
            return CreateUnmanagedMemoryNode( memShare, memType, MemTypeNodeNames[(int)memType], depth );
        }

        /// <summary>
        /// The label total counts every entry of this share except ProfilerData, including types
        /// that get no child here, so the children need not add up to it. Children are added in a
        /// fixed order and null ones are skipped; they use depth 1 because this node is always a
        /// root.
        /// </summary>
        private TreeNode CreateUnmanagedMemoryNode( MemoryShare share, int depth )
        {
            int totalSize = 0;
            int i;
            for ( i = 0; i < memEntries.Length; i++ )
            {
                if ( memEntries[i].Share == share && memEntries[i].Type != MemoryType.ProfilerData )
                    totalSize += memEntries[i].Size;
            }
            TreeNode ret = new TreeNode( GetUnmanagedNodeString(
                    ShareNodeNames[(int)share], totalSize, depth ) );

            if ( isProfiledProcess && share == MemoryShare.Private )
            {
                ret.Nodes.Add( CreateManagedHeapsNode( 1 ) );
            }

            TreeNode node = CreateUnmanagedMemoryNode( share, MemoryType.Code, 1 );

            if ( node != null )
                ret.Nodes.Add( node );

            if ( isProfiledProcess )
            {
                node = CreateUnmanagedMemoryNode( share, MemoryType.UnmanagedHeap, 1 );
                if ( node != null )
                    ret.Nodes.Add( node );
                node = CreateUnmanagedMemoryNode( share, MemoryType.UnmanagedData, 1 );
                if ( node != null )
                    ret.Nodes.Add( node );
            }
            else
            {
                node = CreateUnmanagedMemoryNode( share, MemoryType.UnmanagedData, "Data", 1 );
                if ( node != null )
                    ret.Nodes.Add( node );
            }

            node = CreateUnmanagedMemoryNode( share, MemoryType.System, "System", 1 );
            if ( node != null )
                ret.Nodes.Add( node );

            return ret;
        }

        /// <summary>
        /// Matches the layout of the Win32 SIZE structure so GetTextExtentPoint32 can write the
        /// width into cx.
        /// </summary>
        [StructLayout( LayoutKind.Sequential )]
        private class SIZE
        {
            public int cx = 0;
            public int cy = 0;
        }
        /// <summary>
        /// Clears and refills the tree with Private, Shared and Potentially shared roots, in that
        /// order. spaceWidth must be measured before any label is built. BeginUpdate and EndUpdate
        /// hold off redraw while the nodes are added. The Graphics is disposed in finally, and the
        /// font handle from ToHfont belongs to the caller, so it is deleted with DeleteObject.
        /// </summary>
        public void Build()
        {
            hFont = treeView.Font.ToHfont();

            Graphics g = workGraphics = Graphics.FromHwnd( IntPtr.Zero );
            try
            {
                spaceWidth = GetTextLength( " " );

                treeView.Nodes.Clear();
                treeView.BeginUpdate();
                TreeNode privateNode = CreateUnmanagedMemoryNode( MemoryShare.Private, 0 );
                treeView.Nodes.Add( privateNode );
                TreeNode sharedNode = CreateUnmanagedMemoryNode( MemoryShare.Shared, 0 );
                treeView.Nodes.Add( sharedNode );
                TreeNode potentiallySharedNode = CreateUnmanagedMemoryNode( MemoryShare.PotentiallyShared, 0 );
                treeView.Nodes.Add( potentiallySharedNode );
                treeView.EndUpdate();
            }
            finally
            {
                if ( g != null )
                    g.Dispose();
            }
            DeleteObject( hFont );
        }

    }

}
