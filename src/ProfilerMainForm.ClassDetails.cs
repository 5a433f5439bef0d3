/*
 * Drives the profiler window's class-details and instance-details tabs, their back/forward
 * history, and the start, reset and end of a profiling run. Selecting a class loads its instances
 * and call stacks from the profiler session into cached fields, which are then filtered, sorted
 * and shown page by page through up/down controls. Selecting an instance resolves its referees,
 * root paths and allocation call stack in the same way. Each view has a Show method that loads
 * data, a Clear method that nulls the cached fields and redraws the empty state, and Update
 * methods that render from the cached fields. ResetProfiler tears down the client and session
 * state, and StartProfiler rebuilds it and wires the client events that later lead to
 * ProfilingEnded.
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
		/// Shows the stack at a zero-based index into the filtered list; the caller must pass an
		/// index below currentFilteredClassCallStacks.Length. In per-second mode each count is
		/// divided by the runtime between the previous and current snapshot, so 50 allocations over
		/// 2.5 s shows "Allocs/sec: 50.00"/2.5 = 20.00.
		/// </summary>
		private void SetClassCallStack( int index )
		{
			TimeSpan delta = currentSnapShotData.AccumulatedRuntime - previousSnapShotData.AccumulatedRuntime;

			CallStack callStack = this.currentFilteredClassCallStacks[index].CallStack;

			if( showPerSec )
			{
				this.allocsLabel.Text = string.Format( 
					CultureInfo.InvariantCulture, "Allocs/sec: {0:N2}", this.currentFilteredClassCallStacks[index].AllocatedInstancesCount/delta.TotalSeconds );
				this.stackBytesLabel.Text = string.Format( 
					CultureInfo.InvariantCulture, "Bytes/sec: {0:N1}", this.currentFilteredClassCallStacks[index].AllocatedBytesCount/delta.TotalSeconds );
			}
			else
			{
				this.allocsLabel.Text = string.Format( 
					CultureInfo.InvariantCulture, "Allocs: {0:N0}", this.currentFilteredClassCallStacks[index].AllocatedInstancesCount );
				this.stackBytesLabel.Text = string.Format( 
					CultureInfo.InvariantCulture, "Bytes: {0:N0}", this.currentFilteredClassCallStacks[index].AllocatedBytesCount );
			}
			
			this.liveInstancesLabel.Text = string.Format( 
				CultureInfo.InvariantCulture, "Number of live instances: {0:N0}", this.currentFilteredClassCallStacks[index].LiveInstancesCount );
				
			this.callStacksListBox.Items.Clear();
			this.callStacksListBox.Items.AddRange( this.profilerSession.GetFunctionNames( callStack ) );
		}

		/// <summary>
		/// Builds a new array and leaves the input untouched. The filter keeps the stacks whose
		/// chosen counter is positive, and an index matching no case keeps nothing. A negative
		/// sortIndex, such as a combo box with no selection, skips sorting and keeps the session's
		/// order.
		/// </summary>
		private ClassCallStack[] FilterAndSortCallStacks( ClassCallStack[] callStacks, int filterIndex, int sortIndex )
		{

			ArrayList list = new ArrayList();

			for( int i = 0; i < callStacks.Length; i++ )
			{
				bool add = false;

				ClassCallStack callStack = callStacks[i];

				switch( filterIndex )
				{
					// The Show... constants are compared against the combo's SelectedIndex, so
					// their values must follow the order of the combo items.
					case ShowAllStacks:
						add = true;
						break;
					case ShowAlloced:
						add = callStack.AllocatedInstancesCount > 0;
						break;
					case ShowLive:
						add = callStack.LiveInstancesCount > 0;
						break;
					case ShowLiveAndAlloced:
						add = callStack.LiveInstancesCount > 0 || callStack.AllocatedInstancesCount > 0;
						break;
				}

				if( add )
					list.Add( callStack );
			}

			ClassCallStack[] result = new ClassCallStack[list.Count];
			list.CopyTo( result );

			if( sortIndex >= 0 )
				Array.Sort( result, new CallStackComparer( sortIndex ) );

			return result;
		}

		/// <summary>
		/// Asks the session for stacks again only when the depth changed or nothing is cached.
		/// Filtering and sorting run on every call, so a change of filter or sort reuses the cached
		/// stacks.
		/// </summary>
		private void UpdateClassCallStacks( bool stackDepthChanged )
		{
			if( stackDepthChanged || this.currentClassCallStacks == null )
			{
				if( this.currentClassDetailsClass != null )
				{
					// The grouping depth comes from classCallStackCombo, and a new depth gives a
					// different set of stacks, which is why a depth change forces a reload.
					int stackDepth = GetStackDepth( this.classCallStackCombo );
					this.currentClassCallStacks = this.profilerSession.GetCallStacks( 
						this.currentClassDetailsClass.Id, stackDepth, 
						this.currentSnapShotData, this.previousSnapShotData, this.currentObjects );

				}
			}

			if( this.currentClassCallStacks != null )
				this.currentFilteredClassCallStacks = FilterAndSortCallStacks( 
					this.currentClassCallStacks, this.showAllocsCombo.SelectedIndex, this.sortStackByCombo.SelectedIndex );
			else
				this.currentFilteredClassCallStacks = null;

			if( this.currentFilteredClassCallStacks != null && this.currentFilteredClassCallStacks.Length > 0 )
			{
				this.callStacksUpDown.Enabled = true;
				this.selectInstancesButton.Enabled = true;
				this.callStacksListBox.Enabled = true;

				this.allocsLabel.Enabled = true;
				this.stackBytesLabel.Enabled = true;
				this.liveInstancesLabel.Enabled = true;

				this.callStacksCountLabel.Text =
					string.Format( "of {0}", this.currentFilteredClassCallStacks.Length.ToString() );
				this.callStacksCountLabel.Visible = true;

				// A NumericUpDown raises ValueChanged only when its value really changes. When it
				// is already 1, the first stack is drawn directly; otherwise resetting it to 1
				// starts the new list on its first entry.
				if( this.callStacksUpDown.Value == 1 )
					SetClassCallStack( 0 );
				else
					this.callStacksUpDown.Value = 1;

				// Maximum is set after Value is back at 1, so lowering it for a shorter list
				// cannot clamp a stale value first.
				this.callStacksUpDown.Maximum = this.currentFilteredClassCallStacks.Length;

			}
			else
			{
				// With no stacks, everything is disabled and the labels fall back to bare captions
				// that match the per-second or total mode.
				this.callStacksUpDown.Enabled = false;
				this.selectInstancesButton.Enabled = false;
				this.callStacksCountLabel.Visible = false;

				this.callStacksListBox.Enabled = false;
				this.callStacksListBox.Items.Clear();

				if( this.showPerSec )
					this.allocsLabel.Text = "Allocs/sec:";
				else
					this.allocsLabel.Text = "Allocs:";
				this.allocsLabel.Enabled = false;
				if( this.showPerSec )
					this.stackBytesLabel.Text = "Bytes/sec:";
				else
					this.stackBytesLabel.Text = "Bytes:";
				this.stackBytesLabel.Enabled = false;
				this.liveInstancesLabel.Text = "Number of live instances:";
				this.liveInstancesLabel.Enabled = false;
			}
		}

		/// <summary>
		/// Rebuilds the instance list between BeginUpdate and EndUpdate so the control redraws
		/// once. When "only new" is checked, instances whose IsNew is false are skipped.
		/// </summary>
		private void UpdateClassInstances()
		{
			this.classInstancesListView.BeginUpdate();

			this.classInstancesListView.Items.Clear();

			if( this.currentClassInstances != null )
			{
				ArrayList items = new ArrayList();

				bool showOnlyNew = this.onlyNewInstancesCheckBox.Checked;
				for( int i = 0; i < this.currentClassInstances.Length; i++ )
				{
					ObjectInfo objInfo = this.currentClassInstances[i];

					if( objInfo.IsNew || !showOnlyNew )
					{
						// The referee column adds the object's referees, its root referees, and
						// one more for each identified stack root. For example, 2 referees, 1 root
						// referee and one identified RootStack gives 4.
						int refereesCount = objInfo.RefereesCount;
						refereesCount += objInfo.RootRefereesCount;
						foreach( RootReferee referee in objInfo.GetIdentifiedRootReferees() )
						{
							if( referee.RootType == GCRootType.RootStack )
								refereesCount++;
						}


						ListViewItem item = new ListViewItem( new string[] { 
							string.Format( CultureInfo.InvariantCulture, "#{0:N0}", objInfo.ObjectNo ), 
							refereesCount.ToString( "N0", CultureInfo.InvariantCulture ),
							objInfo.Size.ToString( "N0", CultureInfo.InvariantCulture ),
							objInfo.GetAge( this.currentSnapShotData.GcCount ).ToString( "N0", CultureInfo.InvariantCulture ) } );

						// The ObjectInfo is kept in Tag so selection handlers can get the instance
						// back from the row.
						item.Tag = objInfo;

						items.Add( item );
					}

					
				}

				ListViewItem[] listViewItems = new ListViewItem[items.Count];

				items.CopyTo( listViewItems, 0 );
				this.classInstancesListView.Items.AddRange( listViewItems );

				// Assigning ListViewItemSorter makes the ListView sort at once, so the new rows
				// come up in the comparer's current order.
				this.classInstancesListView.ListViewItemSorter = this.classDetailsItemComparer;
			}

			this.classInstancesListView.EndUpdate();
		}

		/// <summary>
		/// Nulls the cached instances and stacks before redrawing, so the Update calls below take
		/// their empty branches. Callers also leave currentClassDetailsClass null, so
		/// UpdateClassCallStacks(false) does not load stacks again.
		/// </summary>
		private void ClearClassDetails()
		{
			this.currentClassInstances = null;
			this.currentClassCallStacks = null;

			this.classDetailsPage.Text = "Class details";

			if( this.showPerSec )
				this.classSummaryLabel.Text = "Total instances: ?; New instances: ?; Removed instances: ?; Total size: ?; Delta size: ?; Allocs/sec: ?; Bytes/sec: ?";
			else
				this.classSummaryLabel.Text = "Total instances: ?; New instances: ?; Removed instances: ?; Total size: ?; Delta size: ?; Allocs: ?; Bytes: ?";

			UpdateClassInstances();
			UpdateClassCallStacks( false );

			detailsClassComboBox.SelectedItem = null;
		}

		/// <summary>
		/// detailsHistoryIndex points one past the current entry. Adding a new entry first drops
		/// every forward entry beyond it, like browser history. With 4 entries and index 2, entries
		/// 2 and 3 are removed, the new one becomes entry 2, and the index becomes 3.
		/// </summary>
		private void AddDetailsEntry( DetailsEntry entry )
		{
			if( this.detailsHistoryIndex < this.detailsHistory.Count )
				this.detailsHistory.RemoveRange( this.detailsHistoryIndex, this.detailsHistory.Count-this.detailsHistoryIndex );

			this.detailsHistory.Add( entry );
			this.detailsHistoryIndex = this.detailsHistory.Count;

			UpdateUI();
		}

		/// <summary>
		/// Moving back needs at least one entry before the current one. With index 3, the index
		/// becomes 2 and entry 1 is returned, which is now the current entry.
		/// </summary>
		private DetailsEntry GetDetailsBackEntry()
		{
			if( this.detailsHistoryIndex > 1 )
			{
				this.detailsHistoryIndex--;
				return (DetailsEntry)this.detailsHistory[this.detailsHistoryIndex-1];
			}
			return null;
		}

		public bool HasBackEntry
		{
			get{ return this.detailsHistoryIndex > 1; }
		}

		/// <summary>
		/// Returns the entry at the index and then advances past it. With index 2 of 3 entries,
		/// entry 2 is returned and the index becomes 3.
		/// </summary>
		private DetailsEntry GetDetailsForwardEntry()
		{
			if( this.detailsHistoryIndex < this.detailsHistory.Count )
				return (DetailsEntry)this.detailsHistory[this.detailsHistoryIndex++];
		
			return null;
		}


		public bool HasForwardEntry
		{
			get{ return this.detailsHistoryIndex < this.detailsHistory.Count; }
		}

		private void ClearDetailsHistory()
		{
			this.detailsHistory.Clear();
			this.detailsHistoryIndex = 0;
		}

		/// <summary>
		/// Does nothing unless the class changed or forceUpdate is set. In both cases showPage can
		/// still switch tabs. The history entry is added before loading, so it stays even when
		/// loading then fails.
		/// </summary>
		private void ShowClassDetails( ClassInfo clsInfo, bool showPage, bool addToHistory, bool forceUpdate )
		{
			if( forceUpdate || this.currentClassDetailsClass != clsInfo )
			{
				this.currentClassDetailsClass = clsInfo;

				if( addToHistory )
					AddDetailsEntry( new DetailsEntry( clsInfo ) );

				if( clsInfo != null )
				{
					// The runtime between the two snapshots is the divisor for the per-second
					// rates in the summary.
					TimeSpan delta = currentSnapShotData.AccumulatedRuntime - previousSnapShotData.AccumulatedRuntime;

					try
					{
						this.currentClassInstances = this.profilerSession.GetClassInstances( clsInfo, this.currentObjects );

						if( this.showPerSec )
							this.classSummaryLabel.Text = string.Format( 
								CultureInfo.InvariantCulture, 
								"Total instances: {0:N0}; New instances: {1:N0}; Removed instances: {2:N0}; Total size: {3:N0}; Delta size: {4:N0}; Allocs/sec: {5:N1}; Bytes/sec: {6:N1}", 
								clsInfo.InstancesCount, clsInfo.NewInstancesCount, clsInfo.RemovedInstancesCount,
								clsInfo.TotalSize, clsInfo.TotalSize-clsInfo.PrevTotalSize,
								clsInfo.AllocatedInstancesCount/delta.TotalSeconds,
								clsInfo.AllocatedBytesCount/delta.TotalSeconds  );
						else
							this.classSummaryLabel.Text = string.Format( 
								CultureInfo.InvariantCulture, 
								"Total instances: {0:N0}; New instances: {1:N0}; Removed instances: {2:N0}; Total size: {3:N0}; Delta size: {4:N0}; Allocs: {5:N0}; Bytes: {6:N0}", 
								clsInfo.InstancesCount, clsInfo.NewInstancesCount, clsInfo.RemovedInstancesCount,
								clsInfo.TotalSize, clsInfo.TotalSize-clsInfo.PrevTotalSize,
								clsInfo.AllocatedInstancesCount,
								clsInfo.AllocatedBytesCount  );

						string className = clsInfo.Name;

						// Long class names are cut to MaxPageClassNameLength characters plus "..."
						// so the tab header stays short.
						if( className.Length > MaxPageClassNameLength )
							className = className.Substring( 0, MaxPageClassNameLength ) + "...";

						this.classDetailsPage.Text = string.Format( 
							CultureInfo.InvariantCulture, "Class details - {0}", className );

						// Passing true forces the stacks to reload, because the cached stacks
						// belong to the class that was shown before.
						this.UpdateClassCallStacks( true );
						UpdateClassInstances();
						this.detailsClassComboBox.SelectedItem = clsInfo;

					}
					catch( ProfilerException ex )
					{
						ShowProfilerError( ex );
						// The class is nulled before ClearClassDetails, so the clear leaves no
						// stale selection and a later request for the same class loads again.
						this.currentClassDetailsClass = null;
						ClearClassDetails();
					}
				}
				else
				{
					ClearClassDetails();
				}
			}

			if( showPage )
				this.tabControl.SelectedTab = this.classDetailsPage;

		}

		/// <summary>
		/// Only runs when currentReferees is set, and it also reads currentInstanceDetailsInstance.
		/// ShowInstanceDetails sets both before calling it, and ClearInstanceDetails nulls
		/// currentReferees so the instance is never touched.
		/// </summary>
		private void UpdateReferees()
		{
			if( this.currentReferees != null )
			{
				RootReferee[] rootReferees = this.currentInstanceDetailsInstance.GetIdentifiedRootReferees();

				this.refereeListView.BeginUpdate();

				this.refereeListView.Items.Clear();

				System.Collections.ArrayList items = new System.Collections.ArrayList();


				for( int i = 0; i < this.currentReferees.Length; i++ )
				{
					ObjectInfo objInfo = this.currentReferees[i];

					ClassInfo clsInfo = GetClassInfo( objInfo.ClassId );
					ListViewItem item = new ListViewItem( new string[] { 
						clsInfo.NamespaceName,
						clsInfo.Name, 
						string.Format( CultureInfo.InvariantCulture, "#{0:N0}", objInfo.ObjectNo ) } );
					item.Tag = objInfo;

					items.Add( item );
				}

				// Identified roots whose type is not RootStack are counted here. The loop below
				// fills the rest of RootRefereesCount with generic "<root>" rows; for example,
				// RootRefereesCount 3 with two such identified roots adds one placeholder.
				int identifiedStackRoots = 0;
				for( int i = 0; i < rootReferees.Length; i++ )
				{
					StaticClassInfo clsInfo = rootReferees[i].ClassInfo;

					if( rootReferees[i].RootType != GCRootType.RootStack )
						identifiedStackRoots++;

					// Root rows have no Tag, and a root with no class info shows empty namespace
					// and name columns.
					items.Add( new ListViewItem( new string[] { 
						clsInfo != null ? clsInfo.NamespaceName : "", 
						clsInfo != null ? clsInfo.Name : "",
						rootReferees[i].Text } ) );
				}

				for( int i = 0; i < this.currentInstanceDetailsInstance.RootRefereesCount - identifiedStackRoots; i++ )
				{
					items.Add( new ListViewItem( new string[] { "<root>", "", "" } ) );
				}

				ListViewItem[] listViewItems = new ListViewItem[items.Count];

				items.CopyTo( listViewItems );

				this.refereeListView.Items.AddRange( listViewItems );

				this.refereeListView.ListViewItemSorter = this.instanceRefereesComparer;
				this.refereeListView.EndUpdate();
			}
			else
			{
				this.refereeListView.Items.Clear();
			}
		}

		/// <summary>
		/// Fills the rows from the end backwards, so entries [A, B, C] are listed as C, B, A. The
		/// root row goes into the extra last slot, so the array holds one more item than the object
		/// entries.
		/// </summary>
		private void SetRootPath( int index )
		{
			RootPath rootPath = this.currentRootPaths[index];

			ObjectInfo[] objList = rootPath.GetObjectEntries();

			ListViewItem[] items = new ListViewItem[objList.Length+1];

			for( int i = 0; i < objList.Length; i++ )
			{
				ObjectInfo objInfo = objList[i];

				ClassInfo clsInfo = GetClassInfo( objInfo.ClassId );
				items[objList.Length-i-1] = new ListViewItem( new string[] { 
					clsInfo.NamespaceName, clsInfo.Name, 
					string.Format( CultureInfo.InvariantCulture, "#{0:N0}", objInfo.ObjectNo ) } );
				items[objList.Length-i-1].Tag = objInfo;
			}

			if( rootPath.RootReferee!= null )
			{
				StaticClassInfo clsInfo = rootPath.RootReferee.ClassInfo;

				items[objList.Length] = new ListViewItem( new string[] { 
					clsInfo != null ? clsInfo.NamespaceName : "", 
					clsInfo != null ? clsInfo.Name : "",
					rootPath.RootReferee.Text } );
			}
			else
			{
				
				// With no root referee the final row is a generic "<root>" placeholder.
				items[objList.Length] = new ListViewItem( new string[] { "<root>", "", "" } );
			}
			
			this.rootPathList.BeginUpdate();
			this.rootPathList.Items.Clear();
			this.rootPathList.Items.AddRange( items );
			this.rootPathList.EndUpdate();
		}

		/// <summary>
		/// Uses the same pattern as the call-stack pager: it resets to path 1 and draws it directly
		/// if the value is already 1. It then sets the maximum to the path count.
		/// </summary>
		private void UpdateRootPaths()
		{
			if( this.currentRootPaths != null && this.currentRootPaths.Length > 0 )
			{
				if( this.rootPathUpDown.Value == 1 )
					SetRootPath( 0 );
				else
					this.rootPathUpDown.Value = 1;

				this.rootPathUpDown.Maximum = this.currentRootPaths.Length;
				this.rootPathUpDown.Enabled = true;
				this.rootPathCountLabel.Text = string.Format( "of {0}", this.currentRootPaths.Length );
				this.rootPathCountLabel.Visible = true;
			}
			else
			{
				this.rootPathUpDown.Enabled = false;
				this.rootPathCountLabel.Visible = false;
				this.rootPathList.Items.Clear();
			}
		}

		/// <summary>
		/// currentReferees and currentRootPaths are nulled before the Update calls, so those calls
		/// take their empty branches and never read the instance that was just nulled.
		/// </summary>
		private void ClearInstanceDetails()
		{
			this.currentInstanceDetailsClass = null;
			this.currentInstanceDetailsInstance = null;

			this.currentReferees = null;
			this.currentRootPaths = null;

			this.instanceDetailsPage.Text = "Instance details";

			this.instanceSummaryLabel.Text = "Size: ?; Age: ?";
			this.instanceCallStackList.Items.Clear();

			UpdateReferees();
			UpdateRootPaths();

			this.instanceComboBox.SelectedItem = null;
		}

		/// <summary>
		/// Works like ShowClassDetails, except the fields are set inside the try. On a
		/// ProfilerException the error is shown and everything is cleared, including the history
		/// entry already added.
		/// </summary>
		private void ShowInstanceDetails( ObjectInfo objInfo, bool showPage, bool addToHistory, bool forceUpdate )
		{
			if( forceUpdate || this.currentInstanceDetailsInstance != objInfo )
			{

				
				if( objInfo != null )
				{
					try
					{
						this.currentInstanceDetailsInstance = objInfo;
						this.currentInstanceDetailsClass = GetClassInfo( objInfo.ClassId );

						if( addToHistory )
							AddDetailsEntry( new DetailsEntry( this.currentInstanceDetailsClass, objInfo ) );

						// Referee ids are turned into ObjectInfo objects by indexing
						// currentObjects with each id cast to int, so the ids must be present in
						// the current object set.
						uint[] refs = objInfo.GetReferees();
						this.currentReferees = new ObjectInfo[refs.Length];

						for( int i = 0; i < refs.Length; i++ )
							this.currentReferees[i] = (ObjectInfo)this.currentObjects[(int)refs[i]];

						// The checkbox limits the root-path search to static roots.
						this.currentRootPaths = this.profilerSession.GetRootPaths( 
							this.currentObjects, objInfo, this.onlyIncludeStaticRootsCheckBox.Checked );


						CallStack callStack = this.profilerSession.GetCallStack( objInfo.CallStackId );

						this.instanceCallStackList.Items.Clear();
						this.instanceCallStackList.Items.AddRange( this.profilerSession.GetFunctionNames( callStack ) );

						ClassInfo clsInfo = GetClassInfo( objInfo.ClassId );

						this.instanceClassComboBox.SelectedItem = clsInfo;

						// The instance combo is refilled for this instance's class before
						// selecting the instance, so the item is in the list when SelectedItem is
						// set.
						UpdateInstanceComboBox( clsInfo );

						this.instanceComboBox.SelectedItem = objInfo;

						this.instanceSummaryLabel.Text = 
							string.Format( CultureInfo.InvariantCulture, "Size: {0:N0}; Age: {1}", objInfo.Size, objInfo.GetAge( this.currentSnapShotData.GcCount ) );

						string className = GetClassInfo( objInfo.ClassId ).Name;

						if( className.Length > MaxPageClassNameLength )
							className = className.Substring( 0, MaxPageClassNameLength ) + "...";

						this.instanceDetailsPage.Text = string.Format( 
							CultureInfo.InvariantCulture, "Instance details - {0} ({1})", 
							objInfo.ToString(), className );

						// These run last because they render from currentReferees,
						// currentRootPaths and currentInstanceDetailsInstance, which are all set
						// above.
						UpdateReferees();
						UpdateRootPaths();
					}
					catch( ProfilerException ex )
					{
						ShowProfilerError( ex );
						ClearInstanceDetails();
					}
				}
				else
				{
					ClearInstanceDetails();
				}
			}

			if( showPage )
				this.tabControl.SelectedTab = this.instanceDetailsPage;
		}

		private void classesListView_DoubleClick(object sender, System.EventArgs e)
		{
			
		}

		private void classesListView_ItemActivate(object sender, System.EventArgs e)
		{
			// Reacts only to a single selected row whose Tag is a ClassInfo, and shows the class
			// page with a history entry.
			if( this.classesListView.SelectedItems.Count == 1 )
			{
				ClassInfo clsInfo = this.classesListView.SelectedItems[0].Tag as ClassInfo;
				
				if( clsInfo != null )
					ShowClassDetails( clsInfo , true, true, false );
			}
		}

		private void classesListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// The shared comparer takes the clicked column, and Sort re-orders the rows with it.
			this.classesItemComparer.Column = e.Column;
			this.classesListView.Sort();
		}

		/// <summary>
		/// Drops every cached snapshot, class, instance and stack reference and sets both snapshots
		/// to SnapShotData.Empty. It then redraws each view empty, disposes the client, closes the
		/// session file and refreshes the title. endMessageShown is reset so the next run can show
		/// its end message again.
		/// </summary>
		private void ResetProfiler()
		{
			this.currentClasses = null;

			this.currentClassDetailsClass = null;
			this.currentInstanceDetailsClass = null;

			this.currentClassCallStacks = null;
			this.currentFilteredClassCallStacks = null;

			this.currentClassInstances = null;

			this.currentInstanceDetailsInstance = null;
			this.currentInstanceDetailsClass = null;

			this.currentReferees = null;
			this.currentRootPaths = null;

			this.currentSnapShotData = SnapShotData.Empty;
			this.previousSnapShotData = SnapShotData.Empty;

			this.currentObjects = null;
			this.currentCallStacks = null;

			this.currentFilteredCallStacks = null;

			UpdateClassList( false );

			ClearClassDetails();
			ClearInstanceDetails();
			ClearCallStacks();

			this.endMessageShown = false;

			if( this.profilingDisplayName != null )
				Text = string.Format( "{0} - {1}", ApplicationName, this.profilingDisplayName );
			else
				Text = ApplicationName;


			// The client is disposed before its reference is dropped, and the session file is
			// closed the same way.
			if( this.profilerClient != null )
				this.profilerClient.Dispose();

			this.profilerClient = null;
			this.profilerSession = null;

			if( this.profilerSessionFile != null )
				this.profilerSessionFile.Close();

			this.profilerSessionFile = null;

			UpdateSnapShotCombos();

			UpdateUI();
		}

		/// <summary>
		/// Choosing a file only records the target and clears any earlier run; profiling itself
		/// starts in StartProfiler. Program arguments are reset to empty for the new target.
		/// </summary>
		private void BrowseApplication()
		{
			this.openFileDialog.InitialDirectory = ProfilerSettings.LastProfiledAppFolder;

			if( this.openFileDialog.ShowDialog( this ) == DialogResult.OK )
			{
				this.profilingType = ProfilingType.Application;
				this.profilingName = this.openFileDialog.FileName;
				this.profilingDisplayName = this.profilingName;
				this.programArguments = "";

				ProfilerSettings.LastProfiledAppFolder = System.IO.Path.GetDirectoryName( this.openFileDialog.FileName );

				ResetProfiler();

				UpdateUI();
			}
		}

		/// <summary>
		/// The using block disposes the dialog whether or not a service was chosen.
		/// </summary>
		private void BrowseService()
		{
			using( BrowseServiceForm dlg = new BrowseServiceForm() )
			{
				if( dlg.ShowDialog(this) == DialogResult.OK )
				{
					this.profilingType = ProfilingType.Service;
					this.profilingName = dlg.SelectedServiceName;
					this.profilingDisplayName = "Service: " + dlg.SelectedServiceDisplayName;

					ResetProfiler();

					UpdateUI();
				}
			}
		}

		/// <summary>
		/// Runs at most once per run, because endMessageShown stays set until ResetProfiler clears
		/// it. It offers to save only when a client exists and there is a saved snapshot or the
		/// current snapshot can still be written.
		/// </summary>
		private void ProfilingEnded( bool appTerminated )
		{
			if( endMessageShown )
				return;

			endMessageShown = true;

			if( this.profilerClient != null && 
				( profilerSessionFile.HasSavedSnapShot || profilerSessionFile.CanWriteSnapShot( this.profilerClient.CurrentSnapShot ) ) )
			{
				string caption;
				if( appTerminated )
					caption = "The profiled process has been terminated. Do you want to save profiler session?";
				else
					caption =  "The connection to the profiled process was lost and profiling ended. Do you want to save profiler session?";

				DialogResult result = MessageBox.Show( 
					this, caption, ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning );

				if( result == DialogResult.Yes )
				{
					// If the latest snapshot can still be written, the user is first asked whether
					// to save it. Saving it may change whether a saved snapshot now exists.
					if( profilerSessionFile.CanWriteSnapShot( this.profilerClient.CurrentSnapShot ) )
					{
						result = MessageBox.Show( this, 
							"The last snapshot has not been saved. Do you want to save it?", ApplicationName,
							MessageBoxButtons.YesNo, MessageBoxIcon.Warning );

						if( result == DialogResult.Yes )
							SaveSnapShot( this.profilerClient.CurrentSnapShot, 
								this.profilerClient.CurrentObjects.Values );
					}

					if( !profilerSessionFile.HasSavedSnapShot )
					{
						MessageBox.Show( this, 
							"There exists no snapshots to save.", ApplicationName,
							MessageBoxButtons.OK, MessageBoxIcon.Information );
						// This early return skips the UpdateUnmanagedPage and UpdateUI calls at
						// the end of the method.
						return;
					}
					else
					{
						using( SaveFileDialog dlg = new SaveFileDialog() )
						{
							dlg.Filter = "Profiler session files (*.prfsession)|*.prfsession";
							dlg.InitialDirectory = ProfilerSettings.LastSessionFileFolder;
							result = dlg.ShowDialog( this );

							if( result == DialogResult.OK )
							{
								try
								{
									// Write errors of any type are caught and shown, so a failed
									// save does not leave the end handler.
									profilerSessionFile.WriteSession( this.profilerSession, 
										dlg.FileName );

									ProfilerSettings.LastSessionFileFolder = System.IO.Path.GetDirectoryName( dlg.FileName );
								}
								catch( Exception ex )
								{
									MessageBox.Show( this, 
										string.Format( "Failed to save session file: {0}", ex.Message ), ApplicationName,
										MessageBoxButtons.OK, MessageBoxIcon.Error );
								}
							}
						}
					}
				}
			}
			else
			{
				string caption;
				if( appTerminated )
					caption = "The profiled process has been terminated.";
				else
					caption = "The connection to the profiled process was lost and profiling ended.";
					
				MessageBox.Show( this, caption, ApplicationName, 
					MessageBoxButtons.OK, MessageBoxIcon.Information );
			}
			UpdateUnmanagedPage();
			UpdateUI();
		}

		private void ApplicationTerminated()
		{
			ProfilingEnded( true );
		}

		private void ConnectionLost()
		{
			ProfilingEnded( false );
		}

		/// <summary>
		/// BeginInvoke queues the call onto the thread that owns the form's handle, so the UI work
		/// runs there and the thread raising the event does not wait for it.
		/// </summary>
		private void profilerClient_ApplicationTerminated(object source, System.EventArgs e)
		{
			BeginInvoke( new MethodInvoker(this.ApplicationTerminated) );
		}

		private void profilerClient_ConnectionLost( object source, System.EventArgs e)
		{
			BeginInvoke( new MethodInvoker(this.ConnectionLost) );
		}

		/// <summary>
		/// Returns false only when InitializeProfiler returns 0 or 2 and the user cancels the
		/// dialog that then opens. Any other result lets profiling start.
		/// </summary>
		private bool CheckEvaluation()
		{
			long expiredate;
			int result = InitializeProfiler( out expiredate );

			if( result == 2 || result == 0 )
			{
				using( EvaluationForm dlg = new EvaluationForm( result, DateTime.FromFileTime( expiredate ) ) )
				{
					if( dlg.ShowDialog() == DialogResult.Cancel )
						return false;
				}
			}
			return true;
		}

		private void StartProfiler()
		{
			// Does nothing until BrowseApplication or BrowseService has set a profiling type. The
			// reset comes first so the previous client is disposed before the check or a new
			// client is made.
			if( this.profilingType != ProfilingType.None )  
			{
				ResetProfiler();

				if( !CheckEvaluation() )
					return;
				
				this.profilerSession = new ProfilerSession();
				this.profilerClient = new ProfilerClient( this.profilingType, 
					this.profilerSession, this.profilingName, this.programArguments );
				this.profilerSessionFile = new ProfilerSessionFile();
				// The client events are wired before Start so that a quick termination or state
				// change is not missed.
				this.profilerClient.ApplicationTerminated += new EventHandler(this.profilerClient_ApplicationTerminated);
				this.profilerClient.ConnectionLost += new EventHandler(this.profilerClient_ConnectionLost);
				this.profilerClient.ProfilerStateChanged += new ProfilerStateChangedEventHandler( this.profilerClient_StateChanged );
				this.profilerClient.EvaluationErrorOccured += new EventHandler( this.profilerClient_EvaluationErrorOccured );
				this.profilerClient.ModuleUnloaded += new EventHandler( profilerClient_ModuleUnloaded );

				DialogResult result;
				// The wait form is also kept in currentWaitForm while it is shown. Start is called
				// before the modal ShowDialog, and if the dialog ends with Cancel the client's
				// start is cancelled.
				using( ProfilerWaitForm form = this.currentWaitForm = new ProfilerWaitForm() )
				{
					this.profilerClient.Start();

					result = form.ShowDialog( this );
					if( result == DialogResult.Cancel )
						this.profilerClient.Cancel();
				}
				// The field is cleared after the using block has disposed the form.
				this.currentWaitForm = null;

				UpdateUnmanagedPage();
				UpdateUI();
			}
		}

	}
}
