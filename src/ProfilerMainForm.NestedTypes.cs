/*
 * Defines the main form's nested helper types: list-view sorters for the class, instance,
 * call-stack, method and process lists, a class filter enum, a navigation entry and a snapshot
 * combo-box item, plus a few menu event handlers. Each sorter implements the non-generic IComparer
 * and reads typed profiling data, either from ListViewItem.Tag or from the compared object itself.
 * Sorters that expose a Column property rely on the form setting that column before a sort runs.
 * Count and size columns sort largest first, while instance numbers and ages sort smallest first.
 * ClassDetailsItemComparer and SnapShotComboItem read the owning form's fields, so their results
 * follow the form's current snapshot and profiler client.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GaltaVan.NetMemProfiler
{
    public partial class ProfilerMainForm : Form
    {
        #region Nested Types

        /// <summary>
        /// Each member has an explicit value from 0 to 4, so the filter can be stored or compared
        /// as an int without depending on declaration order.
        /// </summary>
        private enum ClassFilter
        {
            None              = 0,
            NewOrRemoved      = 1,
            Allocated         = 2,
            Live              = 3,
            LiveOrAllocated   = 4
        }

        /// <summary>
        /// Sequential layout keeps x before y in memory, giving the class a fixed two-int shape
        /// when it is marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private sealed class POINT
        {
            private int x;
            private int y;
        }

        /// <summary>
        /// Sorts rows of the classes list by the column held in Column; each row's Tag must be a
        /// ClassInfo, or the casts below throw InvalidCastException.
        /// </summary>
        private sealed class ClassesItemComparer : IComparer
        {
            /// <summary>
            /// Holds one of the ClassesCol constants; any other value falls through to the default
            /// branch.
            /// </summary>
            private int column;

            internal int Column
            {
                get { return column; }
                set { column = value; }
            }

            public int Compare(object first, object second)
            {
                ClassInfo classInfo1 = (ClassInfo) ((ListViewItem) first).Tag;
                ClassInfo classInfo2 = (ClassInfo) ((ListViewItem) second).Tag;

                // Name columns sort ascending through string CompareTo, while every numeric column
                // below is ordered largest first.
                switch (column)
                {
                    // Namespace
                    case ClassesColNamespace:
                        return classInfo1.NamespaceName.CompareTo(classInfo2.NamespaceName);

                    // Class name
                    case ClassesColName:
                        return classInfo1.Name.CompareTo(classInfo2.Name);

                    // Instances
                    case ClassesColTotalInstances:
                        // The larger count comes first: with 10 and 4 instances, 10 <= 4 is false,
                        // so -1 is returned and the first row sorts ahead.
                        return classInfo1.InstancesCount <= classInfo2.InstancesCount ? 1 : -1;

                    // New
                    case ClassesColNewInstances:
                        return classInfo1.NewInstancesCount <= classInfo2.NewInstancesCount ? 1 : -1;

                    // Removed
                    case ClassesColRemovedInstances:
                        return classInfo1.RemovedInstancesCount <= classInfo2.RemovedInstancesCount ? 1 : -1;

                    // Diff
                    case ClassesColDeltaInstances:
                        // The delta is computed per class on the fly; a class with 7 new and 2
                        // removed instances has a delta of 5 and sorts ahead of one with a delta
                        // of 3.
                        int diff1 = classInfo1.NewInstancesCount - classInfo1.RemovedInstancesCount;
                        int diff2 = classInfo2.NewInstancesCount - classInfo2.RemovedInstancesCount;
                        return diff1 <= diff2 ? 1 : -1;

                    // Total size
                    case ClassesColTotalSize:
                        return classInfo1.TotalSize <= classInfo2.TotalSize ? 1 : -1;

                    // Max Size
                    case ClassesColMaxSize:
                        return classInfo1.MaxSize <= classInfo2.MaxSize ? 1 : -1;

                    // Min Size
                    case ClassesColMinSize:
                        return classInfo1.MinSize <= classInfo2.MinSize ? 1 : -1;

                    // Size diff
                    case ClassesColDeltaSize:
                        // Size growth since the previous snapshot; a class going from 800 to 1200
                        // bytes has a delta of 400, and shrinking classes give negative deltas
                        // that sort last.
                        int diffSize1 = classInfo1.TotalSize - classInfo1.PrevTotalSize;
                        int diffSize2 = classInfo2.TotalSize - classInfo2.PrevTotalSize;
                        return diffSize1 <= diffSize2 ? 1 : -1;

                    // Created
                    case ClassesColAllocsPerSec:
                        // The per-second columns are ordered by the raw allocated counts, not by a
                        // computed rate.
                        return classInfo1.AllocatedInstancesCount <= classInfo2.AllocatedInstancesCount ? 1 : -1;

                    // Created bytes
                    case ClassesColBytesPerSec:
                        return classInfo1.AllocatedBytesCount <= classInfo2.AllocatedBytesCount ? 1 : -1;

                    // An unrecognised column gives -1 for every pair.
                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Orders ClassInfo objects directly, not list rows, by comparing their ToString text, so
        /// the ordering depends on whatever ClassInfo.ToString produces.
        /// </summary>
        private class ClassesComparer : IComparer
        {
            public int Compare(object first, object second)
            {
                return ((ClassInfo) first).ToString().CompareTo(((ClassInfo) second).ToString());
            }
        }

        /// <summary>
        /// Orders ClassCallStack objects largest first on the metric chosen at construction:
        /// allocation count, allocated bytes or live instances.
        /// </summary>
        private class CallStackComparer : IComparer
        {
            private int sortIndex;

            /// <summary>
            /// The sort key is fixed for the comparer's lifetime; a different key needs a new
            /// instance.
            /// </summary>
            internal CallStackComparer(int sortIndex)
            {
                this.sortIndex = sortIndex;
            }

            public int Compare(object first, object second)
            {
                long firstValue = 0;
                long secondValue = 0;

                // If sortIndex matches none of the StackSort constants, both values stay 0 and
                // every pair compares equal.
                switch (sortIndex)
                {
                    case StackSortAllocs:
                        firstValue = ((ClassCallStack) first).AllocatedInstancesCount;
                        secondValue = ((ClassCallStack) second).AllocatedInstancesCount;
                        break;

                    case StackSortBytes:
                        firstValue = ((ClassCallStack) first).AllocatedBytesCount;
                        secondValue = ((ClassCallStack) second).AllocatedBytesCount;
                        break;

                    case StackSortInstances:
                        firstValue = ((ClassCallStack) first).LiveInstancesCount;
                        secondValue = ((ClassCallStack) second).LiveInstancesCount;
                        break;
                }

                // Equal values return 0, so ties compare consistently instead of being forced to
                // one side.
                if (firstValue < secondValue)
                {
                    return 1;
                }
                if (firstValue > secondValue)
                {
                    return -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Sorts rows of the class-details list, whose Tags are ObjectInfo instances, by the column
        /// in Column.
        /// </summary>
        private sealed class ClassDetailsItemComparer : IComparer
        {
            /// <summary>
            /// Kept so the Age column can read the GC count of the form's current snapshot when
            /// each comparison runs.
            /// </summary>
            private ProfilerMainForm owner;
            private int column;

            internal ClassDetailsItemComparer(ProfilerMainForm owner)
            {
                this.owner = owner;
            }

            internal int Column
            {
                get { return column; }
                set { column = value; }
            }

            public int Compare(object first, object second)
            {
                ObjectInfo objectInfo1 = (ObjectInfo) ((ListViewItem) first).Tag;
                ObjectInfo objectInfo2 = (ObjectInfo) ((ListViewItem) second).Tag;

                switch (column)
                {
                    // ID
                    case ClassDetailsColInstance:
                        // Instance numbers sort ascending, the reverse of the count columns.
                        return objectInfo1.ObjectNo >= objectInfo2.ObjectNo ? 1 : -1;

                    // Ref.
                    case ClassDetailsColReferencedCount:
                        // The Ref. column totals plain referees, identified root referees and root
                        // referees; for example 3 + 1 + 0 gives 4.
                        int referees1 = objectInfo1.RefereesCount +
                                        objectInfo1.IdentifiedRootRefereesCount +
                                        objectInfo1.RootRefereesCount;
                        int referees2 = objectInfo2.RefereesCount +
                                        objectInfo2.IdentifiedRootRefereesCount +
                                        objectInfo2.RootRefereesCount;
                        return referees1 <= referees2 ? 1 : -1;

                    // Size
                    case ClassDetailsColSize:
                        if (objectInfo1.Size <= objectInfo2.Size)
                            return 1;
                        return -1;

                    // Age
                    case ClassDetailsColAge:
                        // Age is measured against the current snapshot's GcCount, so the order can
                        // change when another snapshot is selected; younger objects sort first.
                        if (objectInfo1.GetAge(owner.currentSnapShotData.GcCount) >=
                            objectInfo2.GetAge(owner.currentSnapShotData.GcCount))
                            return 1;
                        return -1;

                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Sorts rows of the instance-details list; a row's Tag may or may not be an ObjectInfo.
        /// </summary>
        private sealed class InstanceDetailsItemComparer : IComparer
        {
            private int column;

            internal int Column
            {
                get { return column; }
                set { column = value; }
            }

            public int Compare(object first, object second)
            {
                ListViewItem itemFirst = (ListViewItem) first;
                ListViewItem itemSecond = (ListViewItem) second;
                // The as casts give null for rows whose Tag is not an ObjectInfo, and the address
                // column handles those cases separately.
                ObjectInfo objectInfoFirst = itemFirst.Tag as ObjectInfo;
                ObjectInfo objectInfoSecond = itemSecond.Tag as ObjectInfo;

                switch (column)
                {
                    // Mode
                    case InstanceDetailsColNamespace:
                        // The text columns compare the ToString results of the sub-items with
                        // String.Compare.
                        return String.Compare(itemFirst.SubItems[InstanceDetailsColNamespace].ToString(), itemSecond.SubItems[InstanceDetailsColNamespace].ToString());

                    // Description
                    case InstanceDetailsColName:
                        return String.Compare(itemFirst.SubItems[InstanceDetailsColName].ToString(), itemSecond.SubItems[InstanceDetailsColName].ToString());

                    // Address
                    case InstanceDetailsColInstanceField:

                        // Match on actual IDs if possible
                        if (objectInfoFirst != null)
                        {
                            // Second not null?
                            if (objectInfoSecond != null)
                            {
                                // When both rows carry objects, they are ordered ascending by
                                // ObjectNo.
                                return objectInfoFirst.ObjectNo >= objectInfoSecond.ObjectNo ? 1 : -1;
                            }

                            // A row that has an object sorts after a row without one, and the
                            // mirrored case returns -1, so rows without objects group first.
                            return 1;
                        }
                        if (objectInfoSecond != null)
                        {
                            return -1;
                        }

                        // Fallback on address text sorting
                        return String.Compare(itemFirst.SubItems[InstanceDetailsColInstanceField].ToString(), itemSecond.SubItems[InstanceDetailsColInstanceField].ToString());

                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Pairs a class with an optional instance; the one-argument constructor leaves
        /// detailsInstance null, which marks an entry for a class alone.
        /// </summary>
        private class DetailsEntry
        {
            internal ClassInfo detailsClass;
            internal ObjectInfo detailsInstance;

            internal DetailsEntry(ClassInfo detailsClass)
            {
                this.detailsClass = detailsClass;
            }

            internal DetailsEntry(ClassInfo detailsClass, ObjectInfo detailsInstance)
            {
                this.detailsClass = detailsClass;
                this.detailsInstance = detailsInstance;
            }
        }

        /// <summary>
        /// Orders processes into three groups: the profiled process first, then .NET processes,
        /// then all others, with names sorted alphabetically inside the last two groups.
        /// </summary>
        private sealed class ProcessComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                ProcessInfo process1 = (ProcessInfo) x;
                ProcessInfo process2 = (ProcessInfo) y;

                // Two profiled processes compare equal, so their names are not consulted.
                if (process1.IsProfiledProcess)
                {
                    if (!process2.IsProfiledProcess)
                    {
                        return -1;
                    }
                    return 0;
                }
                if (process2.IsProfiledProcess)
                    return 1;

                // This check runs only when neither process is profiled.
                if (process1.IsDotNetProcess && !process2.IsDotNetProcess)
                    return -1;
                if (process2.IsDotNetProcess && !process1.IsDotNetProcess)
                    return 1;

                // Reached when both processes are .NET or neither is.
                return String.Compare(process1.Name, process2.Name);
            }
        }

        /// <summary>
        /// Sorts rows of the call-stack details list; each Tag is expected to be a StackClassInfo,
        /// and it is dereferenced without a null check.
        /// </summary>
        private sealed class CallStackDetailsItemComparer : IComparer
        {
            private int column;

            internal int Column
            {
                get { return column; }
                set { column = value; }
            }

            public int Compare(object first, object second)
            {
                ListViewItem itemFirst = (ListViewItem) first;
                ListViewItem itemSecond = (ListViewItem) second;
                StackClassInfo callStackFirst = itemFirst.Tag as StackClassInfo;
                StackClassInfo callStackSecond = itemSecond.Tag as StackClassInfo;

                switch (column)
                {
                    // Namespace
                    case StackDetailsColNamespace:
                        return String.Compare(callStackFirst.NamespaceName, callStackSecond.NamespaceName);

                    // Class
                    case StackDetailsColName:
                        return String.Compare(callStackFirst.ClassName, callStackSecond.ClassName);

                    // Live
                    case StackDetailsColLive:
                        // Live, allocation and byte columns sort largest first and return 0 on
                        // ties.
                        if (callStackFirst.LiveInstancesCount > callStackSecond.LiveInstancesCount)
                            return -1;
                        if (callStackFirst.LiveInstancesCount < callStackSecond.LiveInstancesCount)
                            return 1;
                        return 0;

                    // Allocated
                    case StackDetailsColAllocs:
                        if (callStackFirst.AllocatedInstancesCount > callStackSecond.AllocatedInstancesCount)
                            return -1;
                        if (callStackFirst.AllocatedInstancesCount < callStackSecond.AllocatedInstancesCount)
                            return 1;
                        return 0;

                    // Bytes
                    case StackDetailsColBytes:
                        if (callStackFirst.AllocatedBytesCount > callStackSecond.AllocatedBytesCount)
                            return -1;
                        if (callStackFirst.AllocatedBytesCount < callStackSecond.AllocatedBytesCount)
                            return 1;
                        return 0;

                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Sorts rows of the methods list by Column; rows whose Tag is not a ClassCallStack are
        /// handled before the switch.
        /// </summary>
        private sealed class MethodItemComparer : IComparer
        {
            private int column;

            internal int Column
            {
                get { return column; }
                set { column = value; }
            }

            public int Compare(object first, object second)
            {
                ListViewItem itemFirst = (ListViewItem) first;
                ListViewItem itemSecond = (ListViewItem) second;
                ClassCallStack callStackFirst = itemFirst.Tag as ClassCallStack;
                ClassCallStack callStackSecond = itemSecond.Tag as ClassCallStack;

                // Rows without a call stack sort after those that have one, and two such rows
                // compare equal.
                if (callStackFirst == null)
                {
                    if (callStackSecond != null)
                        return 1;
                    return 0;
                }
                if (callStackSecond == null)
                    return -1;

                switch (column)
                {
                    case MethodColNamespace:
                    case MethodColClassName:
                    case MethodColName:
                        // The column value is used directly as the sub-item index, so the three
                        // MethodCol text constants must match the positions of their sub-items.
                        return String.Compare(itemFirst.SubItems[column].ToString(), itemSecond.SubItems[column].ToString());

                    // Live
                    case MethodColLive:
                        if (callStackFirst.LiveInstancesCount > callStackSecond.LiveInstancesCount)
                            return -1;
                        if (callStackFirst.LiveInstancesCount < callStackSecond.LiveInstancesCount)
                            return 1;
                        return 0;

                    // Allocated
                    case MethodColAllocs:
                        if (callStackFirst.AllocatedInstancesCount > callStackSecond.AllocatedInstancesCount)
                            return -1;
                        if (callStackFirst.AllocatedInstancesCount < callStackSecond.AllocatedInstancesCount)
                            return 1;
                        return 0;

                    // Bytes
                    case MethodColBytes:
                        if (callStackFirst.AllocatedBytesCount > callStackSecond.AllocatedBytesCount)
                            return -1;
                        if (callStackFirst.AllocatedBytesCount < callStackSecond.AllocatedBytesCount)
                            return 1;
                        return 0;

                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Wraps either a loaded SnapShotData or a SnapShotHeader for display in a combo box; each
        /// constructor sets exactly one of the two, and ToString decides which one to read.
        /// </summary>
        private class SnapShotComboItem
        {
            private ProfilerMainForm owner;
            private SnapShotData snapShotData;
            private SnapShotHeader snapShotHeader;

            internal SnapShotComboItem(ProfilerMainForm owner, SnapShotData snapShotData)
            {
                this.owner = owner;
                this.snapShotData = snapShotData;
            }

            internal SnapShotComboItem(ProfilerMainForm owner, SnapShotHeader snapShotHeader)
            {
                this.owner = owner;
                this.snapShotHeader = snapShotHeader;
            }

            /// <summary>
            /// Builds the display text from a format string: a snapshot named A that is the
            /// client's current snapshot and is not saved shows as "Latest [A]*".
            /// </summary>
            public override String ToString()
            {
                String str = "{0}";

                // With no profiler client, the format stays "{0}" and only the name is shown.
                if (owner.profilerClient != null)
                {
                    // The snapshot number comes from whichever of the data or the header was
                    // supplied.
                    int n = snapShotData != null ? snapShotData.SnapShotNumber : snapShotHeader.SnapShotNumber;
                    if (n == owner.profilerClient.CurrentSnapShot.SnapShotNumber)
                    {
                        // The asterisk is left off when the session file already holds the
                        // snapshot, or when the snapshot is SnapShotData.Empty.
                        if (owner.profilerSessionFile.IsSnapShotSaved(owner.profilerClient.CurrentSnapShot) ||
                            owner.profilerClient.CurrentSnapShot == SnapShotData.Empty)
                            str = "Latest [{0}]";
                        else
                            str = "Latest [{0}]*";
                    }
                    else if (n == owner.profilerClient.PreviousSnapShot.SnapShotNumber)
                    {
                        if (owner.profilerSessionFile.IsSnapShotSaved(
                                owner.profilerClient.PreviousSnapShot) ||
                            owner.profilerClient.PreviousSnapShot == SnapShotData.Empty)
                            str = "Previous [{0}]";
                        else
                            str = "Previous [{0}]*";
                    }
                }

                // The name is taken from the same source that provided the snapshot number.
                if (snapShotData != null)
                {
                    return String.Format(str, snapShotData.Name);
                }
                return String.Format(str, snapShotHeader.Name);
            }

            public SnapShotData SnapShotData
            {
                get { return snapShotData; }
            }

            public SnapShotHeader SnapShotHeader
            {
                get { return snapShotHeader; }
            }
        }
        #endregion

        private void tabPage2_Click(object sender, EventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void ProfilerMainForm_Load(object sender, EventArgs e)
        {

        }

        private void profileAppMenuItem_Click(object sender, EventArgs e)
        {
            // Each menu handler passes the request on to the matching form method.
            BrowseApplication();
        }

        private void startProfilerMenuItem_Click(object sender, EventArgs e)
        {
            StartProfiler();
        }

        private void collectMenuItem_Click(object sender, EventArgs e)
        {
            CollectHeapSnapshot();
        }

        private void CollectFinished(object sender, EventArgs e)
        {
            // Control.Invoke runs the parameterless CollectFinished overload on the thread that
            // owns the form's handle and blocks until it returns, because the completion event may
            // arrive on another thread.
            Invoke(new MethodInvoker(CollectFinished));
        }
    }
}
