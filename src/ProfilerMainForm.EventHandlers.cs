/*
 * Handles the main form's menu commands, snapshot selection, process and memory views, and detail
 * navigation, and keeps shared state in step: the selected snapshot (currentSnapShotData), the
 * snapshot it is compared with (previousSnapShotData) and the object table of the selected
 * snapshot (currentObjects). Snapshots are taken from the live profiler client when a combo item
 * holds them in memory, and otherwise read from profilerSessionFile. Processes are listed by
 * joining the managed PIDs from the CLR publish COM interface with Process.GetProcesses, and their
 * memory is shown in two trees. Stopping asks about saving the session, then about ending the
 * target, before calling profilerClient.Stop.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Corpub=CorpubProcessLib;

using GaltaVan.Util;
using GaltaVan.NetMemProfiler;
using DevComponents.DotNetBar;
using GaltaVan.NetMemProfiler.Dialogs;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// Main profiler form.
	/// </summary>
	public partial class ProfilerMainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Picks the action by the clicked item's Name string, so renaming an item in the designer
        /// silently disconnects it, and names with no case do nothing.
        /// </summary>
        private void dotNetBarManager_ItemClick(object sender, EventArgs e)
        {
            // The cast assumes every item routed here is a DotNetBar BaseItem; any other sender
            // throws InvalidCastException.
            BaseItem item = (BaseItem)sender;

            switch (item.Name)
            {
                case "itemProfileApplication":
                    BrowseApplication();
                    break;
                case "itemProgramArguments":
                    using (ArgumentsForm argumentsForm = new ArgumentsForm())
                    {
                        // The dialog starts from the current arguments, and only OK copies the
                        // edited value back, so Cancel keeps the old arguments.
                        argumentsForm.Arguments = programArguments;
                        if (argumentsForm.ShowDialog(this) == DialogResult.OK)
                            programArguments = argumentsForm.Arguments;
                    }
                    break;
                case "itemProfileASP":
                    // Unlike the application and service choices, no browse dialog is shown; the
                    // type and display name are set before ResetProfiler is called.
                    profilingType = ProfilingType.IIS;
                    profilingDisplayName = "ASP.NET"; 
                    ResetProfiler();
                    break;
                case "itemProfileService":
                    BrowseService();
                    break;
                case "itemStart":
                    StartProfiler();
                    break;
                case "itemStop":
                    StopProfiler();
                    break;
                case "itemBack":
                    DetailsBack();
                    break;
                case "itemForward":
                    DetailsForward();
                    break;
                case "itemCollect":
                    CollectHeapSnapshot();
                    break;
                case "itemContents":
                    ShowHelpContents();
                    break;
                case "itemManual":
                    ShowManual();
                    break;
                case "itemSaveSnapshot":
                    // Saves the snapshot selected in the compare combo together with the values of
                    // its object table.
                    SaveSnapShot(currentSnapShotData, currentObjects.Values);
                    break;
                case "itemOpenSession":
                    OpenSession();
                    break;
                case "itemPerSec":
                    // Flips between total and per-second figures; UpdatePerSec then refreshes
                    // every view and column header that shows allocation numbers.
                    showPerSec = !showPerSec;
                    UpdatePerSec();
                    break;
                case "itemExit":
                    this.Close();
                    break;
                case "itemAbout":
                    using (AboutForm aboutForm = new AboutForm())
                        aboutForm.ShowDialog(this);
                    break;
                case "itemNoFilter":
                    // Each filter case does the same three steps: store the filter, rebuild the
                    // class list, then refresh the UI state.
                    classFilterSetting = ClassFilter.None;
                    UpdateClassList(true);
                    UpdateUI();
                    break;
                case "itemNewOrRemoved":
                    classFilterSetting = ClassFilter.NewOrRemoved;
                    UpdateClassList(true);
                    UpdateUI();
                    break;
                case "itemLiveOrAllocated":
                    classFilterSetting = ClassFilter.LiveOrAllocated;
                    UpdateClassList(true);
                    UpdateUI();
                    break;
                case "itemLive":
                    classFilterSetting = ClassFilter.Live;
                    UpdateClassList(true);
                    UpdateUI();
                    break;
                case "itemAllocated":
                    classFilterSetting = ClassFilter.Allocated;
                    UpdateClassList(true);
                    UpdateUI();
                    break;
                case "itemSettings":
                    using (SettingsForm settingsForm = new SettingsForm())
                        settingsForm.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Returns the snapshot for the combo's current item and, when updateObjects is true,
        /// replaces currentObjects with that snapshot's object table. There are three paths: an
        /// item holding in-memory data returns it directly; an item with only a header is read from
        /// the session file; and in every other case defSnapShotData comes back unchanged. Callers
        /// detect "no change" by reference equality with the default they passed in.
        /// </summary>
        private SnapShotData RetrieveSnapShotData(ComboBox snapShotCombo,
            SnapShotData defSnapShotData, Boolean updateObjects)
        {
            ProfilerMainForm.SnapShotComboItem comboItem;

            comboItem = (ProfilerMainForm.SnapShotComboItem) snapShotCombo.SelectedItem;
            // With no selected item the default is returned untouched.
            if (comboItem != null)
            {
                if (comboItem.SnapShotData != null)
                {
                    // In-memory items must be the empty snapshot or the client's current or
                    // previous snapshot, so their object table can be matched by reference; any
                    // other instance throws ApplicationException.
                    if (updateObjects)
                    {
                        // When selecting from a log running do some extra checking.
                        if (comboItem.SnapShotData == SnapShotData.Empty)
                            currentObjects = new IntHashtable();
                        else if (comboItem.SnapShotData == profilerClient.CurrentSnapShot)
                            currentObjects = profilerClient.CurrentObjects;
                        else if (comboItem.SnapShotData == profilerClient.PreviousSnapShot)
                            currentObjects = profilerClient.PreviousObjects;
                        else
                            throw new ApplicationException("Internal application exception.");
                    }
                    return comboItem.SnapShotData;
                }
                try
                {
                    // Skips the file read when the default already holds the same snapshot number.
                    // For example, if snapshot 3 is shown and item 3 is picked again, no read
                    // happens and defSnapShotData is returned, so the caller sees no change.
                    if ((defSnapShotData == null) || (defSnapShotData.SnapShotNumber != comboItem.SnapShotHeader.SnapShotNumber))
                    {
                        // The capacity hint is the current object count, or 10000 when there is no
                        // table yet. When objects are not wanted, null is passed, so the read
                        // fills no table.
                        IntHashtable objects = updateObjects ? new IntHashtable((currentObjects != null) ? currentObjects.Count : 10000) : null;

                        SnapShotData snapShotData = profilerSessionFile.ReadSnapShot(comboItem.SnapShotHeader,
                            objects, profilerSession);
                        // currentObjects is replaced only after ReadSnapShot returns, so an
                        // IOException leaves the old table in place.
                        if (updateObjects)
                            currentObjects = objects;
                        return snapShotData;
                    }
                }
                catch (IOException)
                {
                    // After the message, control falls through and returns the default, so the
                    // caller treats the failed selection as no change.
                    MessageBox.Show(this, "Failed to retrieve selected snapshot.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return defSnapShotData;
        }

        /// <summary>
        /// Does nothing while updatingSnapShotCombos is set, so refilling the combos from code does
        /// not trigger snapshot loads.
        /// </summary>
        private void compareSnapShotCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!updatingSnapShotCombos)
            {
                // Only this combo passes updateObjects as true, so currentObjects always belongs
                // to the selected snapshot, never to the one it is compared with.
                SnapShotData snapShotData = RetrieveSnapShotData(compareSnapShotCombo, currentSnapShotData, true);
                
                // If snap shot data was updated...
                if (snapShotData != currentSnapShotData)
                {
                    // The order matters: store the new snapshot, rebuild the combos, re-read the
                    // compare-with choice against the rebuilt list, and only then call
                    // UpdateSnapShots once with both values final.
                    currentSnapShotData = snapShotData;

                    UpdateSnapShotCombos();
                    
                    // Retrieve alternative snapshot.
                    previousSnapShotData = RetrieveSnapShotData(compareWithCombo, previousSnapShotData, false);

                    UpdateSnapShots();
                }
            }
        }

        private void compareWithCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!updatingSnapShotCombos)
            {
                // Passes false so the compared snapshot is loaded without touching currentObjects.
                SnapShotData snapShotData = RetrieveSnapShotData(compareWithCombo, previousSnapShotData, false);

                // If compare snap shot data was updated...
                if (snapShotData != previousSnapShotData)
                {
                    previousSnapShotData = snapShotData;
                    UpdateSnapShots();
                }
            }
        }

		/// <summary>
		/// Any change to the include-child option rebuilds the call stack view.
		/// </summary>
		private void includeChildCheckbox_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateCallStacks();
		}

		private void methodList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListViewItem  item=null;
			// Zero or several selected rows both pass null, which UpdateSelectedMethod receives as
			// "no single method".
			if (methodList.SelectedItems.Count == 1)
				item = methodList.SelectedItems[0];

			UpdateSelectedMethod(item);
		}

		private void methodList_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// The shared comparer takes the clicked column before Sort, so the list re-sorts by
			// that column.
			methodItemComparer.Column = e.Column;			
			methodList.Sort();
		}


		private void callStackDetails_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Sorts through the sender rather than a named field, so any list view using
			// stackDetailsComparer can share this handler.
			stackDetailsComparer.Column = e.Column;
			((ListView)sender).Sort();
		}

		private void allShowAllocsCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateCallStacks();
		}

		/// <summary>
		/// Both typed text and a picked entry refresh the stacks, so a depth entered by hand takes
		/// effect as well.
		/// </summary>
		private void allStackDepthCombo_TextChanged(object sender, System.EventArgs e)
		{
			UpdateCallStacks();
		}

		private void allStackDepthCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateCallStacks();
		}

		private void allSortStacksCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateCallStacks();
		}

		/// <summary>
		/// Reacts only after call stacks have been computed.
		/// </summary>
		private void allCallStacksUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			// The up-down is 1-based and SetCallStack takes a 0-based index; for example, a value
			// of 1 shows stack 0.
			if (currentCallStacks != null)
				SetCallStack((int) allCallStacksUpDown.Value-1);
		}

		private void ShowMemory_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires for both the radio button being cleared and the one being set;
			// acting only on the checked one gives a single refresh per switch.
			if (((RadioButton)sender).Checked)
				UpdateUnmanagedPage();
		}

		/// <summary>
		/// Builds the process list shown on the unmanaged page. Managed PIDs come from ICorPublish,
		/// limited to managed processes. Each OS process is then marked as managed if its PID is in
		/// that set, and as profiled if it is the client's target. When onlyManaged is true,
		/// unmanaged processes are left out. Any failure shows a message and returns an empty array
		/// instead of throwing.
		/// </summary>
		private ProcessInfo[] GetProcesses(Boolean onlyManaged)
        {
            Corpub.CorpubPublish corPublish;
            Corpub.ICorPublish publish;
            Corpub.ICorPublishProcessEnum processEnum = null;
            uint fetched=0;
            int[] pids;
            uint i;
            Corpub.ICorPublishProcess corPublishProcess=null;
            uint pid=0, cnt=0;
            
            try
            {
                corPublish = new Corpub.CorpubPublishClass();
                publish = (Corpub.ICorPublish) corPublish;

                publish.EnumProcesses(Corpub.COR_PUB_ENUMPROCESS.COR_PUB_MANAGEDONLY, out processEnum);
                // The PID array is sized from GetCount, and Next is then called once per slot,
                // fetching one process at a time.
                processEnum.GetCount(out fetched);

                pids = new int[fetched];
                for(i=0; i<fetched; i++)
				{
					processEnum.Next(1, out corPublishProcess, out cnt);
					corPublishProcess.GetProcessID(out pid);
					// The COM PID is a uint; it is cast to int so it can be compared with
					// Process.Id.
					pids[i] = (int) pid;
				}

                ArrayList procList = new ArrayList();
                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                for (int j=0; j < processes.Length; j++)
				{
					int processId = processes[j].Id;
					Boolean isManaged = false;
					// A linear scan of the managed PIDs for each OS process, which is enough for
					// typical process counts.
					for (int k=0; k < pids.Length; k++)
					{
						if (pids[k] == processId)
						{
							isManaged = true;
							break;
						}
					}

					Boolean isProfiledProcess = false;
					// Profiling is tested first, so ProfiledProcess is read only while a session
					// is live.
					if (Profiling && profilerClient.ProfiledProcess.Id == processId)
						isProfiledProcess = true;

					// Creating a ProcessInfo reads from the process, which throws
					// InvalidOperationException if the process ended after GetProcesses; such a
					// process is simply dropped.
					try
					{
						if (isManaged || !onlyManaged)
							procList.Add(new ProcessInfo(processes[j], isProfiledProcess, isManaged));
					}
					catch (InvalidOperationException)
					{
						// Ignore, the process has exited since it was listed
					}
				}
                // The list is sorted with ProcessComparer and copied into a typed array, so
                // callers can pass it straight to Items.AddRange.
                procList.Sort(new ProcessComparer());
                ProcessInfo[] procArray = new ProcessInfo[procList.Count];
                procList.CopyTo(procArray);
                return procArray;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Failed to list the processes: " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new ProcessInfo[0];
            }
		}

		/// <summary>
		/// Fills one memory tree and its total label. Null or empty entries give a single
		/// placeholder node and "N/A". Otherwise the builder fills the tree, and the sizes are
		/// summed into profiler-owned bytes (MemoryType.ProfilerData) and all other bytes.
		/// </summary>
		private void UpdateMemoryTree(TreeView treeView, Label totalMemLabel, MemoryEntry[] memEntries, Boolean isProfiledProcess)
		{
			if (memEntries == null || memEntries.Length == 0)
			{
				treeView.Nodes.Clear();
				treeView.Nodes.Add("No memory data available");
				totalMemLabel.Text = "N/A";
			}
			else
			{
				UnmanagedMemoryTreeBuilder builder = new UnmanagedMemoryTreeBuilder(treeView, memEntries, isProfiledProcess);
				builder.Build();

				int profiledSize = 0;
				int processSize = 0;
				for (int i=0; i < memEntries.Length; i++)
				{
					if (memEntries[i].Type == MemoryType.ProfilerData)
						profiledSize += memEntries[i].Size;
					else
						processSize += memEntries[i].Size;
				}

				string text;
				// Only the profiled process shows a second figure that includes the profiler's own
				// data; other processes show their own size only.
				if (isProfiledProcess)
					text = String.Format("{0}KB ({1}KB with profiler data)", (processSize+512)/1024, (processSize+profiledSize+512)/1024);
				else
					text = String.Format("{0}KB", (processSize+512)/1024);		

				totalMemLabel.Text = text;
			}		
		}

		/// <summary>
		/// Refreshes both memory trees for the selected process, but only in live-process mode with
		/// a selection. Memory regions come from the profiler client only for the profiled process;
		/// every other process gets an empty region array. Physical memory is read before committed
		/// memory.
		/// </summary>
		private void UpdateSelectedProcess()
		{
			if (showProcessMemoryButton.Checked)
			{
				ProcessInfo proc = (ProcessInfo) unmanagedProcessList.SelectedItem;
				if (proc != null)
				{
					MemoryRegion[] memRegions;

					if (proc.IsProfiledProcess)
						memRegions = profilerClient.GetMemoryRegions();
					else
						memRegions = new MemoryRegion[0];

					try
					{
						UnmanagedMemoryTracker memTracker = new UnmanagedMemoryTracker(proc, memRegions);
						MemoryEntry[] memEntries;

						memEntries = memTracker.GetPhysicalMemoryInfo();
						UpdateMemoryTree(physicalMemTreeView, totalPhysicalMemoryLabel, memEntries, proc.IsProfiledProcess);

						memEntries = memTracker.GetCommittedMemoryInfo();
						UpdateMemoryTree(committedMemTreeView, totalCommittedMemLabel, memEntries, proc.IsProfiledProcess);
					}
					catch (UnmanagedMemoryTrackerException ex)
					{
						// On a tracker failure both trees are cleared to their placeholders before
						// the warning, so no data from an earlier process stays on screen.
						UpdateMemoryTree(physicalMemTreeView, totalPhysicalMemoryLabel, new MemoryEntry[0], proc.IsProfiledProcess);
						UpdateMemoryTree(committedMemTreeView, totalCommittedMemLabel, new MemoryEntry[0], proc.IsProfiledProcess);

						string text = ex.Message;
						// The inner exception's message is appended because the outer message may
						// not carry the system-level cause.
						if (ex.InnerException != null)
							text += "\nDetails: " + ex.InnerException.Message;

						MessageBox.Show(this, text, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the process list while trying to keep the selection. The selected PID is copied
		/// before the old items are disposed. The selection is then restored by PID, falling back
		/// to the first process when that PID is gone or nothing was selected.
		/// </summary>
		private void UpdateUnmanagedProcessList()
		{
			Boolean hasSelectedPid = false;
			Int32 selectedPid = 0;
			ProcessInfo selectedProcessInfo = (ProcessInfo) unmanagedProcessList.SelectedItem;

			if (selectedProcessInfo != null)
			{
				hasSelectedPid = true;
				selectedPid = selectedProcessInfo.Pid;
			}

			ProcessInfo[] procList = GetProcesses(false);

			// The old ProcessInfo items are disposed before the list is cleared, so replaced
			// entries release what they hold; the selected item is among them, which is why its
			// Pid was copied first.
			foreach (ProcessInfo procInfo in unmanagedProcessList.Items)
			{
				procInfo.Dispose();
			}

			unmanagedProcessList.Items.Clear();
			unmanagedProcessList.Items.AddRange(procList);

			if (hasSelectedPid && procList.Length > 0)
			{
				// index starts at 0, so a vanished PID selects the first process instead of
				// leaving no selection.
				int index = 0;
				for (int i=0; i < procList.Length; i++)
				{
					try
					{
						// Reading Pid can throw InvalidOperationException for a process that ended
						// during the loop; that entry is skipped.
						if (procList[i].Pid == selectedPid)
							index = i;
					}
					catch (InvalidOperationException)
					{
						// Ignore, this may happen if process died while we were iterating
					}
				}

                unmanagedProcessList.SelectedIndex = index;
			}
			else if (procList.Length > 0)
			{
                unmanagedProcessList.SelectedIndex = 0;
			}	
		}

		/// <summary>
		/// Does nothing unless the unmanaged tab is showing, because process queries are costly.
		/// One of three radio buttons picks the mode: memory of the selected snapshot, its
		/// difference from the compared snapshot, or the live process list. The refresh, list and
		/// trim controls are enabled only in live mode.
		/// </summary>
		private void UpdateUnmanagedPage()
		{
			if (tabControl.SelectedTab != unmanagedPage)
				return;

			Boolean updateProcessList = false;
			if (showSnapshotMemoryButton.Checked)
			{
				UpdateMemoryTree(physicalMemTreeView, totalPhysicalMemoryLabel,
					(currentSnapShotData != null) ? currentSnapShotData.GetPhysicalMemoryEntries() : null, true);

				UpdateMemoryTree(committedMemTreeView, totalCommittedMemLabel,
					(currentSnapShotData != null) ? currentSnapShotData.GetCommittedMemoryEntries() : null, true);
			}
			else if (showSnapshotMemDiffButton.Checked)
			{
				if (currentSnapShotData != null)
				{
					MemoryEntry[] memEntries;
					// The current entries go first and the previous ones second; with no compared
					// snapshot, null is passed as the previous side.
					memEntries = UnmanagedMemoryTracker.GetMemDifference(currentSnapShotData.GetCommittedMemoryEntries(),
						(previousSnapShotData != null) ? previousSnapShotData.GetCommittedMemoryEntries() : null);

					UpdateMemoryTree(committedMemTreeView, totalCommittedMemLabel, memEntries, true);

					memEntries = UnmanagedMemoryTracker.GetMemDifference(currentSnapShotData.GetPhysicalMemoryEntries(),
						(previousSnapShotData != null) ? previousSnapShotData.GetPhysicalMemoryEntries() : null);

					UpdateMemoryTree(physicalMemTreeView, totalPhysicalMemoryLabel, memEntries, true);
				}
				else
				{
					// Without a selected snapshot, both trees show the placeholder.
					UpdateMemoryTree(committedMemTreeView, totalCommittedMemLabel, null, true);
					UpdateMemoryTree(physicalMemTreeView, totalPhysicalMemoryLabel, null, true);
				}
			}
			else
			{
				updateProcessList = true;
				UpdateUnmanagedProcessList();
			}

			processRefreshButton.Enabled = updateProcessList;
			unmanagedProcessList.Enabled = updateProcessList;
			trimWsButton.Enabled = updateProcessList;
		}
		/// <summary>
		/// Trims the selected process's working set and then refreshes its memory trees.
		/// </summary>
		private void trimWsButton_Click(object sender, System.EventArgs e)
		{
			ProcessInfo proc = (ProcessInfo) unmanagedProcessList.SelectedItem;
			if (proc != null)
			{
				// Passing -1 as both minimum and maximum to SetProcessWorkingSetSize asks Windows
				// to remove as many pages as possible from the process's working set; the refresh
				// that follows shows the lower physical memory.
				SetProcessWorkingSetSize(proc.Handle, (IntPtr) (-1), (IntPtr) (-1));
				UpdateSelectedProcess();
			}
		}

		/// <summary>
		/// Each text change rebuilds the class call stacks; the KeyPress handler below limits
		/// typing to digits.
		/// </summary>
		private void classCallStackCombo_TextChanged(object sender, System.EventArgs e)
		{
			UpdateClassCallStacks(true);
		}

		private void classCallStackCombo_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
            // Only allow digits or control characters.
            if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
                e.Handled = true;		
		}
		
		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The unmanaged page is refreshed only on switching to it, because UpdateUnmanagedPage
			// returns early for any other tab.
			if (tabControl.SelectedTab == unmanagedPage)
				UpdateUnmanagedPage();
		}

        private void unmanagedProcessList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateSelectedProcess();
        }

        /// <summary>
        /// Opens the compiled help file from the folder of the running executable.
        /// </summary>
        private void ShowHelpContents()
        {
            string fileName =
                Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            fileName += "\\MemProfiler.chm";

            Help.ShowHelp(this, fileName, HelpNavigator.TableOfContents);
        }

        private void ShowManual()
        {
            string fileName =
                Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            fileName += "\\NET Memory Profiler.pdf";
            // UseShellExecute lets Windows open the PDF in its associated viewer instead of
            // running it as a program.
            ProcessStartInfo startInfo = new ProcessStartInfo( fileName, "");
            startInfo.UseShellExecute = true;
            try
            {
                Process.Start( startInfo );
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // A Win32Exception, for example when the file or a PDF viewer is missing, is
                // reported instead of thrown.
                MessageBox.Show(this, "Failed to open the manual: " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true once the stop has gone ahead, and false when nothing is being profiled or
        /// the user cancels. The user may first be asked to save the session and its last unsaved
        /// snapshot, and then whether to end the target. A Cancel at any prompt, including the
        /// save-file dialog, aborts before profilerClient.Stop is called.
        /// </summary>
        private Boolean StopProfiler()
        {
            if (!Profiling)
                return false;

            // Starts as Yes, so when there is nothing to save the save prompts are skipped and the
            // stop goes ahead.
            DialogResult saveSession = DialogResult.Yes;

            // The save question is asked only when some snapshot is already saved or the current
            // snapshot can still be written.
            if (profilerSessionFile.HasSavedSnapShot ||
                profilerSessionFile.CanWriteSnapShot(profilerClient.CurrentSnapShot))
            {
                saveSession = MessageBox.Show(this, "Do you want to save profiler session?", 
                    ApplicationName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);				

                if (saveSession == DialogResult.Yes)
                {
                    if (profilerSessionFile.CanWriteSnapShot(profilerClient.CurrentSnapShot))
                    {
                        saveSession = MessageBox.Show(this, "The last snapshot has not been saved. Do you want to save it?", 
                            ApplicationName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);				

                        // No skips the unsaved snapshot but still goes on to save the session;
                        // only Cancel aborts.
                        if (saveSession == DialogResult.Yes)
                        {
                            SaveSnapShot(profilerClient.CurrentSnapShot, profilerClient.CurrentObjects.Values);
                        }
                        else if (saveSession == DialogResult.Cancel)
                        {
                            return false;
                        }
                    }

                    // This is checked after the snapshot save, so saving the last snapshot can
                    // make a session savable that had no saved snapshot before.
                    if (!profilerSessionFile.HasSavedSnapShot)
                    {
                        MessageBox.Show(this, "There exists no snapshots to save.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Save current session.
                        using (SaveFileDialog dialog = new SaveFileDialog())
                        {
                            dialog.Filter = "Profiler session files (*.prfsession)|*.prfsession";
                            dialog.InitialDirectory = ProfilerSettings.LastSessionFileFolder;
                            // The file dialog's result is stored in saveSession, so cancelling the
                            // file dialog also aborts the stop at the check below.
                            saveSession = dialog.ShowDialog(this);
                            if (saveSession == DialogResult.OK)
                            {
                                try
                                {
                                    profilerSessionFile.WriteSession(profilerSession, dialog.FileName );			
                                    // The folder is remembered only after a successful write.
                                    ProfilerSettings.LastSessionFileFolder = Path.GetDirectoryName(dialog.FileName);
                                }
                                catch (Exception ex)
                                {
                                    // A failed write is reported but does not block the stop,
                                    // because saveSession is still OK.
                                    MessageBox.Show(this, String.Format("Failed to save session file: {0}", ex.Message), 
                                        ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);					
                                }
                            }
                        }
                    }
                }
            }

            if (saveSession != DialogResult.Cancel)
            {
                String msg;
                switch (profilingType)
                {
                    case ProfilingType.Service:
                    case ProfilingType.IIS:
                        // For services and IIS the question is about restarting services; for
                        // other targets it is about terminating the process.
                        msg = "Do you want to restart previously running services?";
                        break;
                    default:
                        msg = "Do you want to terminate the profiled application?";
                        break;
                }
           
                // saveSession is reused to hold this Yes/No answer, which is passed to Stop below.
                saveSession = MessageBox.Show(this, msg,
                    ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Information);			

                // currentWaitForm exposes the wait form through a field while the stop runs, and
                // it is cleared after the form is disposed.
                using (ProfilerWaitForm waitForm = currentWaitForm = new ProfilerWaitForm())
                {
                    profilerClient.Stop( saveSession == DialogResult.Yes );
                    // Only show wait form if profiler client have some stuff to
                    // do before quitting.
                    if (profilerClient.IsStopping)
                    {
                        currentWaitForm.ShowDialog();
                    }
                }
                currentWaitForm = null;

                // The unmanaged page and UI are refreshed so the controls match the stopped state.
                UpdateUnmanagedPage();
                UpdateUI();

                return true;
            }

            return false;
        }


        /// <summary>
        /// Load a session file.
        /// </summary>
        /// <param name="fileName">Name of session file</param>
        public void OpenSessionFile(String fileName)
        {
            profilingType = ProfilingType.None;
            profilingDisplayName = String.Format("Session: {0}", Path.GetFileNameWithoutExtension(fileName));

            ResetProfiler();

            try
            {
                profilerSessionFile = new ProfilerSessionFile(fileName);
                profilerSession = profilerSessionFile.ReadSession();

                UpdateSnapShotCombos();
                // Null defaults force both snapshots to be read. The current one is read first,
                // with updateObjects true, so currentObjects matches it before UpdateSnapShots
                // runs.
                currentSnapShotData = RetrieveSnapShotData(compareSnapShotCombo, null, true);
                previousSnapShotData = RetrieveSnapShotData(compareWithCombo, null, false);
                UpdateSnapShots();
            }
            catch (Exception ex)
            {
                profilingDisplayName = null;
                ResetProfiler();

                MessageBox.Show(this, 
                    String.Format("Failed to open session file: {0}", ex.Message),
                    ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void OpenSession()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Profiler session files (*.prfsession)|*.prfsession";
                dialog.InitialDirectory = ProfilerSettings.LastSessionFileFolder;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenSessionFile(dialog.FileName);
                    // OpenSessionFile reports its own errors, so the folder is remembered even
                    // when the file failed to load.
                    ProfilerSettings.LastSessionFileFolder = Path.GetDirectoryName(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Swaps the combo between per-second and total entries while keeping the same selected
        /// position, so the two entry lists must match by position. BeginUpdate and EndUpdate avoid
        /// repainting during the swap.
        /// </summary>
        private void UpdateSortStackCombo(ComboBox comboBox)
        {
            comboBox.BeginUpdate();
            int index = comboBox.SelectedIndex;
            comboBox.Items.Clear();
            comboBox.Items.AddRange(showPerSec ? SortStacksPerSecEntries : SortStacksEntries);
            comboBox.SelectedIndex = index;
            comboBox.EndUpdate();
        }

        /// <summary>
        /// Redraws every view that shows allocation counts: class list, class and instance details,
        /// call stacks, sort combos and the allocation column headers.
        /// </summary>
        private void UpdatePerSec()
        {
            UpdateClassList(false);
            ShowClassDetails(currentClassDetailsClass, false, false, true);
            ShowInstanceDetails(currentInstanceDetailsInstance, false, false, true);

            // With no computed call stacks, the stack view is cleared instead of being
            // re-selected.
            if (currentCallStacks != null)
                SetCallStack((int) allCallStacksUpDown.Value-1);
            else
                ClearCallStack();

            UpdateSortStackCombo(allSortStacksCombo);
            UpdateSortStackCombo(sortStackByCombo);

            // Every column in allocsColumns and bytesColumns is relabelled to match the mode.
            String s = showPerSec ? "Allocs/sec" : "Allocs";
            for (int i=0; i < allocsColumns.Length; i++)
                allocsColumns[i].Text = s;

            s = showPerSec ? "Bytes/sec" : "Bytes";
            for (int i=0; i < bytesColumns.Length; i++)
                bytesColumns[i].Text = s;

            UpdateUI();
        }

        private void sortStackByCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateClassCallStacks(false);
        }

        /// <summary>
        /// Moves back one entry in the details history; an entry with no instance refers to a
        /// class, and its class details are shown instead.
        /// </summary>
        private void DetailsBack()
        {
            DetailsEntry entry = GetDetailsBackEntry();
            if (entry != null) 
			{
				if (entry.detailsInstance == null)
                    ShowClassDetails(entry.detailsClass, true, false, false);
                else
                    ShowInstanceDetails(entry.detailsInstance, true, false, false);

                UpdateUI();
			}
		}

		/// <summary>
		/// The mirror of DetailsBack, stepping forward through the same history.
		/// </summary>
		private void DetailsForward()
		{
			DetailsEntry entry = GetDetailsForwardEntry();
			if (entry != null) 
			{
				if (entry.detailsInstance == null)
                    ShowClassDetails(entry.detailsClass, true, false, false);
                else
                    ShowInstanceDetails(entry.detailsInstance, true, false, false);

				UpdateUI();
			}
		}

		private void selectInstancesButton_Click(object sender, System.EventArgs e)
		{
			// The up-down is 1-based. When it points past the filtered stacks (for example, value
			// 1 with an empty array), SelectInstances receives a null stack and depth 0.
			int i = (int) callStacksUpDown.Value-1;
            if (i < currentFilteredClassCallStacks.Length)
			{
                int depth = GetStackDepth(classCallStackCombo);
                CallStack callStack = currentFilteredClassCallStacks[i].CallStack;
				SelectInstances(callStack, depth, false);
			}
			else
			{
				SelectInstances(null, 0, false);
			}
		}

		/// <summary>
		/// Any change to the new-instances option rebuilds the class instance list.
		/// </summary>
		private void onlyNewInstancesCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateClassInstances();
		}

		private void refereeListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			instanceRefereesComparer.Column = e.Column;			
			refereeListView.Sort();		
		}

		private void classInstancesListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			classDetailsItemComparer.Column = e.Column;			
			classInstancesListView.Sort();		
		}

		private void classesPage_Click(object sender, System.EventArgs e)
		{		
		}

		private void rootPathList_ItemActivate(object sender, System.EventArgs e)
		{
			// Activation works only with a single selected row whose Tag is an ObjectInfo;
			// anything else is ignored.
			if (rootPathList.SelectedItems.Count == 1) 
			{
				ObjectInfo obj = rootPathList.SelectedItems[0].Tag as ObjectInfo;
				if (obj != null)
					ShowInstanceDetails(obj, true, true, false);
			}
		}

		private void label9_Click(object sender, System.EventArgs e)
		{
		
		}
		
		private void refereeListView_ItemActivate(object sender, System.EventArgs e)
		{
			if (refereeListView.SelectedItems.Count == 1) 
			{
				ObjectInfo obj = refereeListView.SelectedItems[0].Tag as ObjectInfo;
				if (obj != null)
					ShowInstanceDetails(obj, true, true, false);
			}
		}

		private void onlyIncludeStaticRootsCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Recomputes root paths with or without the static-roots-only option. A
			// ProfilerException sets them to null and shows the error, and UpdateRootPaths runs
			// either way so the view never shows stale paths.
			if (currentInstanceDetailsInstance != null) 
			{
                try
                {
                    currentRootPaths = profilerSession.GetRootPaths(currentObjects,
                        currentInstanceDetailsInstance, onlyIncludeStaticRootsCheckBox.Checked);
                }
                catch (ProfilerException ex)
                {
                    currentRootPaths = null;
                    ShowProfilerError(ex);
                }
				UpdateRootPaths();
			}
		}

        /// <summary>
        /// The combo is cleared before the query, so a ProfilerException leaves it empty;
        /// BeginUpdate and EndUpdate still pair up because the catch sits inside them.
        /// </summary>
        private void UpdateInstanceComboBox(ClassInfo clsInfo)
        {
            instanceComboBox.BeginUpdate();
            instanceComboBox.Items.Clear();
            try
            {
                ObjectInfo[] objs = profilerSession.GetClassInstances(clsInfo, currentObjects);
                instanceComboBox.Items.AddRange(objs);
            }
            catch (ProfilerException ex)
            {
                ShowProfilerError(ex);
            }
            instanceComboBox.EndUpdate();
        }
        
        private void instanceComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{            
            // Opens the details of whichever instance is now selected.
            ShowInstanceDetails((ObjectInfo) instanceComboBox.SelectedItem, false, true, false);
		}

		private void instanceClassComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Reselecting the class already shown returns early, so its instance list is not
			// reloaded.
			ClassInfo cls = (ClassInfo) instanceClassComboBox.SelectedItem;
			if (currentInstanceDetailsClass == cls)
				return;

			// The previous object is captured before the list is refilled, so an object with the
			// same ObjectNo can be selected again in the new list.
			ObjectInfo previousObject = (ObjectInfo) instanceComboBox.SelectedItem;

            UpdateInstanceComboBox(cls);
			try
			{
                ObjectInfo[] objs = profilerSession.GetClassInstances(cls, currentObjects);
				// The fallback is the first instance, or -1 when the class has no instances.
				int index = (objs.Length > 0) ? 0 : -1;
				if (previousObject != null)
				{
					for (int i=0; i < objs.Length; i++)
					{
						if (objs[i].ObjectNo == previousObject.ObjectNo)
						{
							index = i;
							break;
						}
					}
				}

				// Setting SelectedIndex to its current value raises no SelectedIndexChanged, so in
				// that case the details are refreshed here directly. For example, the old and new
				// match are both at index 0.
				if (instanceComboBox.SelectedIndex != index)
				{
					instanceComboBox.SelectedIndex = index;
				}
				else
				{
                    ShowInstanceDetails((ObjectInfo) instanceComboBox.SelectedItem, false, true, false);
				}
			}
			catch (ProfilerException ex)
			{
				// On a query failure the selection is cleared before the error is shown.
				instanceComboBox.SelectedIndex = -1;
				ShowProfilerError(ex);
			}
		}

        private void rootPathUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            // The up-down is 1-based and SetRootPath takes a 0-based index.
            SetRootPath((int) rootPathUpDown.Value-1);
        }

        private void classInstancesListView_ItemActivate(object sender, System.EventArgs e)
        {
            // Single selection only; the Tag must hold an ObjectInfo for details to open.
            if (classInstancesListView.SelectedItems.Count == 1) 
            {
                ObjectInfo obj = classInstancesListView.SelectedItems[0].Tag as ObjectInfo;
                if (obj != null)
                    ShowInstanceDetails(obj, true, true, false);
            }
        }

        private void detailsClassComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Shows the details of the class picked in the combo.
            ShowClassDetails((ClassInfo) detailsClassComboBox.SelectedItem, false, true, false);
        }

        private void showAllocsCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateClassCallStacks(false);
        }

        private void callStacksUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            // Ignored until class call stacks exist; the value is converted from 1-based to
            // 0-based.
            if (currentClassCallStacks != null)
                SetClassCallStack((int) callStacksUpDown.Value-1);
        }
    }
}
