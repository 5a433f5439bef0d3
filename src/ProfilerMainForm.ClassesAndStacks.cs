/*
 * Refreshes the profiler's main form from a pair of snapshots, the current one and the one it is
 * compared with. UpdateSnapShots is the main path: it has profilerSession compare the two
 * snapshots into currentClasses, then rebuilds the snapshot combos, the class list with its totals
 * and detail combos, the methods or call-stacks page, and the unmanaged page. CollectFinished
 * feeds that path by copying the client's latest snapshots and live objects into
 * currentSnapShotData, previousSnapShotData and currentObjects. The stack pages cache their query
 * result in currentCallStacks, keyed by currentCallStacksDepth and currentIncludeChildAllocs, and
 * filter it into currentFilteredCallStacks. When showPerSec is set, counts become rates: each is
 * divided by the runtime difference between the two snapshots.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using GaltaVan.NetMemProfiler.Dialogs;

namespace GaltaVan.NetMemProfiler
{
    public partial class ProfilerMainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Rebuilds the classes list and its summary labels from currentClasses, after applying the
        /// class filter. When updateDetails is true, it also refills the two class combos and keeps
        /// their previous selections if those classes survive the filter.
        /// </summary>
        private void UpdateClassList(bool updateDetails)
        {
            // With no comparison result yet, every summary label is blanked, the status panels
            // show zero, and both detail views are cleared before returning early.
            if (currentClasses == null)
            {
                classesListView.Items.Clear();
                sumTotalInstancesLabel.Text = string.Empty;
                sumNewInstancesLabel.Text = string.Empty;
                sumRemovedInstancesLabel.Text = string.Empty;
                sumDeltaInstancesLabel.Text = string.Empty;
                sumTotalSizeLabel.Text = string.Empty;
                sumDeltaSizeLabel.Text = string.Empty;
                sumAllocsLabel.Text = string.Empty;
                sumBytesLabel.Text = string.Empty;

                numInstancesPanel.Text = "Number of instances: 0 (+0)";
                totalSizePanel.Text = "Bytes allocated: 0 (+0)";

                this.ClearClassDetails();
                this.ClearInstanceDetails();
                return;
            }

            // Filters into an ArrayList and then copies into a typed array, so the result can be
            // sorted with ClassesComparer and handed to both combos through AddRange.
            ArrayList filteredClasses = new ArrayList();
            for (int i = 0; i < currentClasses.Length; i++)
            {
                if (this.FilterClass(currentClasses[i], this.classFilterSetting))
                    filteredClasses.Add(currentClasses[i]);
            }
            ClassInfo[] classes = new ClassInfo[filteredClasses.Count];
            filteredClasses.CopyTo(classes);
            Array.Sort(classes, new ClassesComparer());

            // The running totals are longs so that sums over many classes have room to grow; they
            // feed the summary labels below the list.
            long total = 0;
            long newObjects = 0;
            long removed = 0;
            long delta = 0;
            long totalSize = 0;
            long deltaSize = 0;
            long allocs = 0;
            long bytes = 0;

            // This is the time span between the two snapshots and the divisor for every per-second
            // rate. The division is done in double, so a zero span gives an infinite or NaN rate
            // instead of an exception.
            TimeSpan executedTime = currentSnapShotData.AccumulatedRuntime - previousSnapShotData.AccumulatedRuntime;

            // BeginUpdate holds back repainting until EndUpdate, so clearing the list and adding
            // every row produces one redraw instead of one per item.
            this.classesListView.BeginUpdate();

            this.classesListView.Items.Clear();
            // All rows are built into an array first and then added with one AddRange call, which
            // is cheaper than adding them one at a time.
            ListViewItem[] items = new ListViewItem[classes.Length];
            for (int i = 0; i < classes.Length; i++)
            {
                ClassInfo classInfo = classes[i];

                string allocsStr;
                string bytesStr;
                // Per-second mode shows allocated instances with two decimals and allocated bytes
                // with one. Otherwise both are whole counts with group separators.
                if (this.showPerSec)
                {
                    allocsStr = ((double)classInfo.AllocatedInstancesCount / executedTime.TotalSeconds).ToString("N2", CultureInfo.InvariantCulture);
                    bytesStr = ((double)classInfo.AllocatedBytesCount / executedTime.TotalSeconds).ToString("N1", CultureInfo.InvariantCulture);
                }
                else
                {
                    allocsStr = classInfo.AllocatedInstancesCount.ToString("N0", CultureInfo.InvariantCulture);
                    bytesStr = classInfo.AllocatedBytesCount.ToString("N0", CultureInfo.InvariantCulture);
                }

                // The column order must match the list's columns. The instance delta is new minus
                // removed, so 40 new and 55 removed shows -15. Both sizes are cast to long before
                // they are subtracted, so the size delta can go negative: 1,000 now against 1,500
                // before shows -500.
                ListViewItem lvi = new ListViewItem(
                    new string[] { 
					                     classInfo.NamespaceName, 
					                     classInfo.Name,
					                     classInfo.InstancesCount.ToString("N0", CultureInfo.InvariantCulture),
					                     classInfo.NewInstancesCount.ToString("N0", CultureInfo.InvariantCulture),
					                     classInfo.RemovedInstancesCount.ToString("N0", CultureInfo.InvariantCulture),
					                     (classInfo.NewInstancesCount - classInfo.RemovedInstancesCount).ToString("N0", CultureInfo.InvariantCulture),
					                     classInfo.TotalSize.ToString("N0", CultureInfo.InvariantCulture),
					                     classInfo.MaxSize.ToString("N0", CultureInfo.InvariantCulture),
					                     classInfo.MinSize.ToString("N0", CultureInfo.InvariantCulture),
					                     ((long) classInfo.TotalSize - (long) classInfo.PrevTotalSize).ToString("N0", CultureInfo.InvariantCulture),
                                         allocsStr,
                                         bytesStr,
                                });
                // The ClassInfo is kept in Tag so that handlers working on a selected row can get
                // back to the class it came from.
                lvi.Tag = classInfo;
                items[i] = lvi;

                // Each total adds the same values that the row shows, so the summary labels always
                // match the sum of the visible, filtered rows.
                total += classInfo.InstancesCount;
                newObjects += classInfo.NewInstancesCount;
                removed += classInfo.RemovedInstancesCount;
                delta += (classInfo.NewInstancesCount - classInfo.RemovedInstancesCount);
                totalSize += classInfo.TotalSize;
                deltaSize += (long)classInfo.TotalSize - (long)classInfo.PrevTotalSize;
                allocs += classInfo.AllocatedInstancesCount;
                bytes += classInfo.AllocatedBytesCount;
            }

            this.classesListView.Items.AddRange(items);

            // The sorter is set after the rows are added, so the list is put in the user's chosen
            // column order instead of the ClassesComparer order used for the combos.
            this.classesListView.ListViewItemSorter = classesItemComparer;

            this.classesListView.EndUpdate();

            this.sumTotalInstancesLabel.Text = total.ToString("N0", CultureInfo.InvariantCulture);
            this.sumNewInstancesLabel.Text = newObjects.ToString("N0", CultureInfo.InvariantCulture);
            this.sumRemovedInstancesLabel.Text = removed.ToString("N0", CultureInfo.InvariantCulture);
            this.sumDeltaInstancesLabel.Text = delta.ToString("N0", CultureInfo.InvariantCulture);

            this.sumTotalSizeLabel.Text = totalSize.ToString("N0", CultureInfo.InvariantCulture);
            this.sumDeltaSizeLabel.Text = deltaSize.ToString("N0", CultureInfo.InvariantCulture);

            // The summary rates use formats that differ from the row rates: one decimal for
            // allocations and none for bytes.
            if (this.showPerSec)
            {
                this.sumAllocsLabel.Text = ((double)allocs / executedTime.TotalSeconds).ToString("N1", CultureInfo.InvariantCulture);
                this.sumBytesLabel.Text = ((double)bytes / executedTime.TotalSeconds).ToString("N0", CultureInfo.InvariantCulture);
            }
            else
            {
                this.sumAllocsLabel.Text = allocs.ToString("N0", CultureInfo.InvariantCulture);
                this.sumBytesLabel.Text = bytes.ToString("N0", CultureInfo.InvariantCulture);
            }


            // The saved detail classes are looked up again by Id, so the current snapshot's
            // ClassInfo is used and not the old object. If a lookup throws ProfilerException, the
            // error is shown, that selection stays null, and its view is cleared below.
            if (updateDetails)
            {
                ClassInfo selectedDetailsClass = null;
                ClassInfo selectedInstanceClass = null;
                try
                {
                    selectedDetailsClass = currentClassDetailsClass != null ? GetClassInfo(currentClassDetailsClass.Id) : null;
                    selectedInstanceClass = currentInstanceDetailsClass != null ? GetClassInfo(currentInstanceDetailsClass.Id) : null;
                }
                catch (ProfilerException e)
                {
                    ShowProfilerError(e);
                }

                // The old detail references are dropped here. Each one is then either chosen again
                // from the rebuilt combo or cleared.
                this.currentClassDetailsClass = null;
                this.currentInstanceDetailsInstance = null;
                this.currentInstanceDetailsClass = null;

                this.detailsClassComboBox.BeginUpdate();

                this.detailsClassComboBox.Items.Clear();
                this.detailsClassComboBox.Items.AddRange(classes);

                this.detailsClassComboBox.EndUpdate();


                // The old class is selected again only if it is among the filtered classes. A
                // class the filter removed has its details cleared instead.
                if (selectedDetailsClass != null && detailsClassComboBox.Items.Contains(selectedDetailsClass))
                    this.detailsClassComboBox.SelectedItem = selectedDetailsClass;
                else
                    this.ClearClassDetails();


                this.instanceClassComboBox.BeginUpdate();

                this.instanceClassComboBox.Items.Clear();
                this.instanceClassComboBox.Items.AddRange(classes);

                this.instanceClassComboBox.EndUpdate();

                if (selectedInstanceClass != null && instanceClassComboBox.Items.Contains(selectedInstanceClass))
                    this.instanceClassComboBox.SelectedItem = selectedInstanceClass;
                else
                    this.ClearInstanceDetails();


            }

            // In the custom format, the first section handles positive numbers and zero with a
            // plus sign and the second handles negatives. For example, 1,250 instances now against
            // 1,000 before shows "Number of instances: 1,250 (+250)", and no change shows "(+0)".
            this.numInstancesPanel.Text = string.Format(CultureInfo.InvariantCulture, "Number of instances: {0:N0} ({1:+#,0;-#,0})", currentSnapShotData.TotalInstancesCount,
                    currentSnapShotData.TotalInstancesCount - previousSnapShotData.TotalInstancesCount);

            this.totalSizePanel.Text = string.Format(CultureInfo.InvariantCulture, "Bytes allocated: {0:N0} ({1:+#,0;-#,0})", currentSnapShotData.TotalBytesAllocated,
                    currentSnapShotData.TotalBytesAllocated - previousSnapShotData.TotalBytesAllocated);



            // Runs only after all lists and labels are filled, so whatever UpdateUI reads reflects
            // the new snapshot pair.
            UpdateUI();
        }

        /// <summary>
        /// Fills a per-class allocation list with namespace, class, live instances, allocations and
        /// bytes. It is shared by the call-stack details list and the method details list. A null
        /// array leaves the list empty, but the sorter is still assigned.
        /// </summary>
        void UpdateCallStackDetails(ListView detailsList, StackClassInfo[] classInfos)
        {
            TimeSpan executedTime = currentSnapShotData.AccumulatedRuntime - previousSnapShotData.AccumulatedRuntime;


            detailsList.BeginUpdate();

            detailsList.Items.Clear();
            if (classInfos != null)
            {
                ListViewItem[] items = new ListViewItem[classInfos.Length];
                for (int i = 0; i < classInfos.Length; i++)
                {
                    StackClassInfo stackClassInfo = classInfos[i];

                    string allocsStr;
                    string bytesStr;

                    if (this.showPerSec)
                    {
                        allocsStr = ((double)stackClassInfo.AllocatedInstancesCount / executedTime.TotalSeconds).ToString("N2", CultureInfo.InvariantCulture);
                        bytesStr = ((double)stackClassInfo.AllocatedBytesCount / executedTime.TotalSeconds).ToString("N1", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        allocsStr = stackClassInfo.AllocatedInstancesCount.ToString("N0", CultureInfo.InvariantCulture);
                        bytesStr = stackClassInfo.AllocatedBytesCount.ToString("N0", CultureInfo.InvariantCulture);
                    }

                    ListViewItem lvi = new ListViewItem(
                        new string[] {stackClassInfo.NamespaceName, 
						                             stackClassInfo.ClassName,
						                             stackClassInfo.LiveInstancesCount.ToString("N0", CultureInfo.InvariantCulture),
                                                     allocsStr,
                                                     bytesStr,
                                    });
                    // Row tags hold the StackClassInfo, which the ItemActivate handlers below read
                    // to open class details and to select matching instances.
                    lvi.Tag = stackClassInfo;
                    items[i] = lvi;

                }

                detailsList.Items.AddRange(items);
            }

            detailsList.ListViewItemSorter = stackDetailsComparer;

            detailsList.EndUpdate();
        }

        /// <summary>
        /// Shows one filtered call stack: its totals, its function names and its per-class
        /// breakdown at the depth the cache was built with. The index is zero-based into
        /// currentFilteredCallStacks, and callers must keep it in range.
        /// </summary>
        void SetCallStack(int index)
        {
            TimeSpan executedTime = currentSnapShotData.AccumulatedRuntime - previousSnapShotData.AccumulatedRuntime;

            CallStack callStack = currentFilteredCallStacks[index].CallStack;

            StackClassInfo[] stackClassInfos = this.profilerSession.GetCallStackDetails(callStack, currentCallStacksDepth, currentSnapShotData, previousSnapShotData);

            if (this.showPerSec)
            {
                this.allStackAllocsLabel.Text = string.Format(CultureInfo.InvariantCulture, "Allocs/sec: {0:N2}", ((double)currentFilteredCallStacks[index].AllocatedInstancesCount / executedTime.TotalSeconds));
                this.allStackBytesLabel.Text = string.Format(CultureInfo.InvariantCulture, "Bytes/sec: {0:N1}", ((double)currentFilteredCallStacks[index].AllocatedBytesCount / executedTime.TotalSeconds));
            }
            else
            {

                this.allStackAllocsLabel.Text = string.Format(CultureInfo.InvariantCulture, "Allocs: {0:N0}", currentFilteredCallStacks[index].AllocatedInstancesCount);
                this.allStackBytesLabel.Text = string.Format(CultureInfo.InvariantCulture, "Bytes: {0:N0}", currentFilteredCallStacks[index].AllocatedBytesCount);
            }
            this.allStacksLiveLabel.Text = string.Format(CultureInfo.InvariantCulture, "Number of live instances: {0:N0}", currentFilteredCallStacks[index].LiveInstancesCount);

            this.allCallStackListBox.Items.Clear();
            this.allCallStackListBox.Items.AddRange(profilerSession.GetFunctionNames(callStack));

            UpdateCallStackDetails(this.callStackDetails, stackClassInfos);
        }


        /// <summary>
        /// Resets the three call-stack labels to bare captions with no values, using the per-second
        /// or absolute wording that matches the current mode.
        /// </summary>
        void ClearCallStack()
        {
            if (this.showPerSec)
            {
                this.allStackAllocsLabel.Text = "Allocs/sec:";
                this.allStackBytesLabel.Text = "Bytes/sec:";
            }
            else
            {
                this.allStackAllocsLabel.Text = "Allocs:";
                this.allStackBytesLabel.Text = "Bytes:";
            }
            this.allStacksLiveLabel.Text = "Number of live instances:";
        }


        /// <summary>
        /// Reads the depth from the combo. Typed or displayed text that parses as an integer wins;
        /// for example, "5" gives 5. If the text does not parse, the StackDepths entry at the
        /// selected index is used. If nothing is selected either, the method returns -1.
        /// </summary>
        int GetStackDepth(ComboBox stackDepthCombo)
        {
            int stackDepth = -1;
            bool parseOk = false;
            try
            {
                stackDepth = int.Parse(stackDepthCombo.Text);
                parseOk = true;
            }
            catch (System.FormatException)
            {
            }
            catch (OverflowException)
            {
            }

            // The fallback covers selected entries whose text is not a number, and it maps them
            // through StackDepths by position.
            if (!parseOk && stackDepthCombo.SelectedIndex >= 0)
            {
                stackDepth = StackDepths[stackDepthCombo.SelectedIndex];
            }

            return stackDepth;
        }

        /// <summary>
        /// Fills the method details list for the selected method row. A null row, or a tag that is
        /// not a ClassCallStack, empties the list.
        /// </summary>
        void UpdateSelectedMethod(ListViewItem lvi)
        {
            StackClassInfo[] classInfos = null;
            ClassCallStack classCallStack = null;
            if (lvi != null)
                classCallStack = lvi.Tag as ClassCallStack;

            if (classCallStack != null)
            {
                CallStack callStack = classCallStack.CallStack;
                // With child allocations, the details cover everything allocated under the method,
                // which is the first function of its one-frame stack. Without them, the call-stack
                // details are queried at depth 1.
                if (this.includeChildCheckbox.Checked)
                    classInfos = this.profilerSession.GetMethodDetailsWithChildren(callStack.GetFunctions()[0], currentSnapShotData, previousSnapShotData);
                else
                    classInfos = this.profilerSession.GetCallStackDetails(callStack, 1, currentSnapShotData, previousSnapShotData);
            }

            UpdateCallStackDetails(this.methodDetailsList, classInfos);
        }

        /// <summary>
        /// Shows the methods page, which is the depth-1 view of the call-stacks tab. Each row is a
        /// method with the allocations attributed to it, optionally including those made by methods
        /// it calls.
        /// </summary>
        void UpdateMethods()
        {
            stackPanel.Visible = false;
            methodPanel.Visible = true;
            includeChildCheckbox.Enabled = true;

            // Without a current snapshot there is nothing to query. The panels are already
            // switched, but the list keeps its old contents.
            if (this.currentSnapShotData == SnapShotData.Empty)
                return;

            // The cached stacks are reused only when they were built at depth 1 with the same
            // child-allocations setting. Otherwise they are fetched again, and the key values are
            // recorded with them.
            if (currentCallStacksDepth != 1
                || this.currentIncludeChildAllocs != includeChildCheckbox.Checked
                || this.currentCallStacks == null)
            {
                currentCallStacks = profilerSession.GetAllMethods(includeChildCheckbox.Checked, currentSnapShotData, previousSnapShotData, currentObjects);
                currentCallStacksDepth = 1;
                this.currentIncludeChildAllocs = includeChildCheckbox.Checked;
            }


            if (currentCallStacks != null)
            {
                // Sorting is passed -1 here, unlike the stacks page, which passes the sort combo's
                // index.
                currentFilteredCallStacks = this.FilterAndSortCallStacks(currentCallStacks, this.allShowAllocsCombo.SelectedIndex, -1);
            }
            else
            {
                currentFilteredCallStacks = null;
            }


            TimeSpan executedTime = currentSnapShotData.AccumulatedRuntime - previousSnapShotData.AccumulatedRuntime;


            methodList.BeginUpdate();

            methodList.Items.Clear();
            if (currentFilteredCallStacks != null)
            {

                ArrayList items = new ArrayList();
                for (int i = 0; i < currentFilteredCallStacks.Length; i++)
                {
                    ClassCallStack classCallStack = currentFilteredCallStacks[i];


                    IntPtr[] functions = classCallStack.CallStack.GetFunctions();
                    // Only one-frame stacks become method rows; any stack with more frames is
                    // skipped. This is why the item count can be smaller than
                    // currentFilteredCallStacks.Length.
                    if (functions.Length == 1)
                    {
                        IntPtr functionInfo = functions[0];

                        MethodInfo methodInfo = profilerSession.GetMethodInfo(functionInfo);
                        StaticClassInfo classInfo = methodInfo.ClassInfo;


                        string allocsStr;
                        string bytesStr;
                        if (this.showPerSec)
                        {
                            allocsStr = ((double)classCallStack.AllocatedInstancesCount / executedTime.TotalSeconds).ToString("N2", CultureInfo.InvariantCulture);
                            bytesStr = ((double)classCallStack.AllocatedBytesCount / executedTime.TotalSeconds).ToString("N1", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            allocsStr = classCallStack.AllocatedInstancesCount.ToString("N0", CultureInfo.InvariantCulture);
                            bytesStr = classCallStack.AllocatedBytesCount.ToString("N0", CultureInfo.InvariantCulture);
                        }

                        // A method whose class info is null gets empty namespace and class
                        // columns, but its method name is still shown.
                        ListViewItem lvi = new ListViewItem(
                            new string[] { 
                            classInfo != null ? classInfo.NamespaceName : "", 
                            classInfo != null ? classInfo.Name : "",
                            methodInfo.MethodName,
                            classCallStack.LiveInstancesCount.ToString("N0", CultureInfo.InvariantCulture),
                            allocsStr,
                            bytesStr,
                        });
                        lvi.Tag = classCallStack;

                        items.Add(lvi);
                    }
                }

                ListViewItem[] listViewItems = new ListViewItem[items.Count];
                items.CopyTo(listViewItems);


                this.methodList.Items.AddRange(listViewItems);
            }
            else
            {
                this.ClearCallStacks();
            }

            methodList.ListViewItemSorter = this.methodItemComparer;

            methodList.EndUpdate();

            // The first row is selected when one exists. With no rows, the method details are
            // emptied directly through UpdateSelectedMethod(null).
            if (this.methodList.Items.Count >= 1)
                this.methodList.Items[0].Selected = true;
            else
                this.UpdateSelectedMethod(null);
        }

        /// <summary>
        /// Shows the call-stacks page for the depth chosen in the combo. Depth 1 is handed to
        /// UpdateMethods, so both pages share the same cache fields.
        /// </summary>
        void UpdateCallStacks()
        {
            int stackDepth = GetStackDepth(this.allStackDepthCombo);

            if (stackDepth == 1)
            {
                UpdateMethods();
                return;
            }

            stackPanel.Visible = true;
            methodPanel.Visible = false;
            includeChildCheckbox.Enabled = false;

            if (this.currentSnapShotData == SnapShotData.Empty)
                return;

            // The cache is keyed only on depth here. After the methods page has run,
            // currentCallStacksDepth is 1, so any deeper depth forces a new fetch.
            if (stackDepth != currentCallStacksDepth || currentCallStacks == null)
            {
                currentCallStacks = profilerSession.GetAllCallStacks(stackDepth, currentSnapShotData, previousSnapShotData, currentObjects);
                currentCallStacksDepth = stackDepth;
            }

            if (currentCallStacks != null)
            {
                currentFilteredCallStacks = this.FilterAndSortCallStacks(currentCallStacks, this.allShowAllocsCombo.SelectedIndex, this.allSortStacksCombo.SelectedIndex);
            }
            else
            {
                currentFilteredCallStacks = null;
            }

            if (currentFilteredCallStacks != null && currentFilteredCallStacks.Length > 0)
            {
                this.allCallStacksUpDown.Enabled = true;
                this.allCallStackListBox.Enabled = true;

                // Shows the total count next to the 1-based stack selector; for example, 7 stacks
                // show "of 7", and selector values 1..7 map to indices 0..6.
                this.allCallStackCountLabel.Text = string.Format("of {0}", currentFilteredCallStacks.Length.ToString());
                this.allCallStackCountLabel.Visible = true;
                // Setting an up-down's Value raises ValueChanged only when the value changes. So
                // when it is already 1, the first stack is shown directly; otherwise the value is
                // moved to 1.
                if (this.allCallStacksUpDown.Value == 1)
                    SetCallStack(0);
                else
                    this.allCallStacksUpDown.Value = 1;
                // The maximum is set to the stack count, which limits the selector to valid
                // indices once they are converted to zero-based form.
                this.allCallStacksUpDown.Maximum = currentFilteredCallStacks.Length;
            }
            else
            {
                ClearCallStacks();
            }
        }

        /// <summary>
        /// Empties both the methods page and the call-stacks page, and disables the stack selector
        /// and its function list until new stacks arrive.
        /// </summary>
        void ClearCallStacks()
        {
            ClearCallStack();

            methodList.Items.Clear();

            this.methodDetailsList.Items.Clear();

            this.callStackDetails.Items.Clear();
            this.allCallStackListBox.Items.Clear();
            this.allCallStacksUpDown.Enabled = false;
            this.allCallStacksUpDown.Value = 1;
            this.allCallStackCountLabel.Visible = false;
            this.allCallStackListBox.Enabled = false;
            this.allCallStackListBox.Items.Clear();


        }


        /// <summary>
        /// Dropping the cache forces UpdateCallStacks, or UpdateMethods through it, to query the
        /// session again, because the snapshot pair has changed.
        /// </summary>
        void UpdateStacksPage()
        {
            this.currentCallStacks = null;
            UpdateCallStacks();
        }



        /// <summary>
        /// Rebuilds the two snapshot pickers. The first lists every snapshot that can be shown; the
        /// second lists only older snapshots plus the empty one, and each keeps its current choice
        /// when that choice is still listed. updatingSnapShotCombos is true for the duration of the
        /// rebuild.
        /// </summary>
        void UpdateSnapShotCombos()
        {
            this.updatingSnapShotCombos = true;

            this.compareSnapShotCombo.BeginUpdate();
            this.compareWithCombo.BeginUpdate();

            this.compareSnapShotCombo.Items.Clear();
            this.compareWithCombo.Items.Clear();

            if (this.profilerSessionFile != null)
            {
                SnapShotHeader[] snapShotHeaders = this.profilerSessionFile.GetSnapShotHeaders();

                int selectIndex = -1;

                // Snapshots held by a connected client are listed first, followed by those stored
                // in the file.
                if (this.profilerClient != null)
                {
                    // The current snapshot from the profiled client
					
                    this.compareSnapShotCombo.Items.Add(new SnapShotComboItem(this, this.profilerClient.CurrentSnapShot));

                    if (this.profilerClient.CurrentSnapShot == currentSnapShotData)
                        selectIndex = this.compareSnapShotCombo.Items.Count - 1;

                    // The previous snapshot from the profiled client

                    if (this.profilerClient.PreviousSnapShot != SnapShotData.Empty)
                    {
                        this.compareSnapShotCombo.Items.Add(new SnapShotComboItem(this, this.profilerClient.PreviousSnapShot));

                        if (this.profilerClient.PreviousSnapShot == currentSnapShotData)
                            selectIndex = this.compareSnapShotCombo.Items.Count - 1;
                    }
                }

                // Now all the snapshots stored in the file...
                for (int i = snapShotHeaders.Length; --i >= 0; )
                {
                    int snNumber = snapShotHeaders[i].SnapShotNumber;

                    // File snapshots whose number matches the client's current or previous
                    // snapshot are skipped, so that no snapshot appears twice.
                    if ((this.profilerClient == null)
                        || ((snNumber != this.profilerClient.CurrentSnapShot.SnapShotNumber) && (snNumber != this.profilerClient.PreviousSnapShot.SnapShotNumber)))
                    {
                        this.compareSnapShotCombo.Items.Add(new SnapShotComboItem(this, snapShotHeaders[i]));

                        if (snNumber == currentSnapShotData.SnapShotNumber)
                            selectIndex = this.compareSnapShotCombo.Items.Count - 1;
                    }
                }

                // If nothing matched and the list has items, the first entry is chosen and loaded.
                // When the list is empty, SelectedIndex is set to -1, which means no selection.
                if ((selectIndex < 0) && (this.compareSnapShotCombo.Items.Count > 0))
                {
                    // Nothing matched, so select the first snapshot
                    selectIndex = 0;

                    this.compareSnapShotCombo.SelectedIndex = selectIndex;
                    // The current snapshot is loaded here, before the compare-with list is built,
                    // because that list is filtered by currentSnapShotData.SnapShotNumber.
                    this.currentSnapShotData = RetrieveSnapShotData(compareSnapShotCombo, null, true);
                }
                else
                {
                    this.compareSnapShotCombo.SelectedIndex = selectIndex;
                }

                selectIndex = -1;

                if (this.profilerClient != null)
                {

                    // The client's previous snapshot is offered only if it is older than the
                    // current one or is Empty.
                    if ((this.profilerClient.PreviousSnapShot.SnapShotNumber < currentSnapShotData.SnapShotNumber)
                        || (this.profilerClient.PreviousSnapShot == SnapShotData.Empty))
                    {
                        this.compareWithCombo.Items.Add(new SnapShotComboItem(this, this.profilerClient.PreviousSnapShot));

                        if (this.profilerClient.PreviousSnapShot == previousSnapShotData)
                            selectIndex = this.compareWithCombo.Items.Count - 1;
                    }
                }

                for (int i = snapShotHeaders.Length; --i >= 0; )
                {
                    int snNumber = snapShotHeaders[i].SnapShotNumber;

                    // Only snapshots numbered below the current one are listed, again skipping the
                    // client's previous snapshot, which has already been handled.
                    if ((this.profilerClient == null)
                        || (snNumber != this.profilerClient.PreviousSnapShot.SnapShotNumber)
                        )
                        if (snNumber < currentSnapShotData.SnapShotNumber)
                        {
                            this.compareWithCombo.Items.Add(new SnapShotComboItem(this, snapShotHeaders[i]));

                            if (snNumber == previousSnapShotData.SnapShotNumber)
                                selectIndex = this.compareWithCombo.Items.Count - 1;
                        }
                }

                // The Empty entry is added here unless the client's previous snapshot, which is
                // Empty, was already added above. In both cases Empty appears once, so this combo
                // is never empty and index 0 is always valid.
                if ((this.profilerClient == null)
                    || (this.profilerClient.PreviousSnapShot != SnapShotData.Empty))
                {
                    this.compareWithCombo.Items.Add(new SnapShotComboItem(this, SnapShotData.Empty));

                    if (previousSnapShotData == SnapShotData.Empty)
                        selectIndex = this.compareWithCombo.Items.Count - 1;
                }

                if (selectIndex < 0)
                {
                    // Nothing matched, so select the first entry
                    selectIndex = 0;
                }

                this.compareWithCombo.SelectedIndex = selectIndex;
            }
            else
            {
                // Without a session file, both pickers contain only the empty snapshot, and it is
                // selected in each.
                this.compareSnapShotCombo.Items.Add(new SnapShotComboItem(this, SnapShotData.Empty));
                this.compareWithCombo.Items.Add(new SnapShotComboItem(this, SnapShotData.Empty));

                this.compareSnapShotCombo.SelectedIndex = 0;
                this.compareWithCombo.SelectedIndex = 0;
            }

            this.compareSnapShotCombo.EndUpdate();
            this.compareWithCombo.EndUpdate();

            this.updatingSnapShotCombos = false;
        }

        /// <summary>
        /// Recomputes the class comparison and refreshes every page while a wait form is shown over
        /// the main form. The wait form is disposed when the using block ends.
        /// </summary>
        void UpdateSnapShots()
        {
            using (ProfilerWaitForm waitForm = new ProfilerWaitForm())
            {
                waitForm.Message = "Comparing snapshots and updating classes list...";
                waitForm.Owner = this;
                waitForm.StartPosition = FormStartPosition.Manual;
                // Centres the wait form on the main form; for example, Left 100, Width 800 and a
                // wait width of 300 give 100 + 250 = 350.
                waitForm.Left = this.Left + ((this.Width - waitForm.Width) / 2);
                waitForm.Top = this.Top + ((this.Height - waitForm.Height) / 2);

                waitForm.AllowCancel = false;
                waitForm.Show();
                // Update paints the wait form at once, because the work below runs on the UI
                // thread and would otherwise block the paint.
                waitForm.Update();

                // currentClasses has to be set before UpdateClassList runs, because that method
                // reads it.
                currentClasses = profilerSession.CompareSnapshots(currentSnapShotData, previousSnapShotData, currentObjects);

                this.UpdateSnapShotCombos();

                this.UpdateClassList(true);

                this.UpdateStacksPage();

                this.UpdateUnmanagedPage();
            }
        }

        /// <summary>
        /// Handles the end of a heap collection. If the client is still running, its snapshots and
        /// objects become the current data and the form is refreshed, and any exception is shown as
        /// a message. Otherwise, the user is told, the current wait form is disposed and cleared,
        /// and the profiler is reset.
        /// </summary>
        void CollectFinished()
        {
            if (this.profilerClient.IsStarted)
            {
                try
                {
                    currentSnapShotData = this.profilerClient.CurrentSnapShot;
                    previousSnapShotData = this.profilerClient.PreviousSnapShot;
                    this.currentObjects = this.profilerClient.CurrentObjects;

                    this.UpdateSnapShots();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
            else
            {
                MessageBox.Show("Failed to collect heap snapshot, possibly because the profiled application has been terminated.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                currentWaitForm.Dispose();
                this.currentWaitForm = null;

                this.ResetProfiler();

            }
        }

        /// <summary>
        /// Selects the rows of the instances list whose allocation call stack matches the given
        /// stack; every other row is deselected. A null stack deselects every row.
        /// </summary>
        void SelectInstances(CallStack callStack, int stackDepth, bool includeChildAllocs)
        {
            foreach (ListViewItem lvi in classInstancesListView.Items)
            {
                if (callStack != null)
                {
                    // Each row's tag is cast straight to ObjectInfo, and its stored call-stack id
                    // is turned back into a CallStack through the session.
                    CallStack objectCallStack = this.profilerSession.GetCallStack(((ObjectInfo)lvi.Tag).CallStackId);

                    if (!includeChildAllocs)
                    {
                        // Without child allocations, the row matches when the object's stack
                        // equals the given stack at the given depth, through the two-argument
                        // Equals overload.
                        lvi.Selected = objectCallStack.Equals(callStack, stackDepth);
                    }
                    else
                    {
                        // With child allocations, the row matches when the object's stack contains
                        // the first function of the given stack. A stack with no functions matches
                        // nothing.
                        if (callStack.GetFunctions().Length > 0)
                            lvi.Selected = objectCallStack.Contains(callStack.GetFunctions()[0]);
                        else
                            lvi.Selected = false;
                    }
                }
                else
                {
                    lvi.Selected = false;
                }
            }
        }

        /// <summary>
        /// Opening one method-detail row shows that class's details and selects its instances.
        /// Depth is 1, and the child setting used is the one the method list was built with, which
        /// can differ from the checkbox's present state.
        /// </summary>
        private void methodDetailsList_ItemActivate(object sender, EventArgs e)
        {
            if (this.methodDetailsList.SelectedItems.Count == 1)
            {
                StackClassInfo stackClassInfo = this.methodDetailsList.SelectedItems[0].Tag as StackClassInfo;
                if (stackClassInfo != null)
                {
                    this.ShowClassDetails(this.GetClassInfo(stackClassInfo.ClassId), true, true, false);
                    SelectInstances(stackClassInfo.CallStack, 1, currentIncludeChildAllocs);
                }
            }
        }

        /// <summary>
        /// Opening one call-stack-detail row does the same, using the depth now chosen in the combo
        /// and never including child allocations.
        /// </summary>
        private void callStackDetails_ItemActivate(object sender, EventArgs e)
        {
            if (this.callStackDetails.SelectedItems.Count == 1)
            {
                StackClassInfo stackClassInfo = this.callStackDetails.SelectedItems[0].Tag as StackClassInfo;
                if (stackClassInfo != null)
                {
                    this.ShowClassDetails(this.GetClassInfo(stackClassInfo.ClassId), true, true, false);

                    int stackDepth = this.GetStackDepth(this.allStackDepthCombo);
                    SelectInstances(stackClassInfo.CallStack, stackDepth, false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list of unmanaged processes on request.
        /// </summary>
        private void processRefreshButton_Click(object sender, System.EventArgs e)
        {
            this.UpdateUnmanagedProcessList();
        }

    }

}
