/*
 * Builds the main window of a memory profiler and keeps its summary labels, menus and startup
 * state in step with the profiling session. The constructor sets up the list comparers and default
 * combo selections, and lets only the first running instance clean up leftover session files and
 * registry data. OnLoad caches the menu items, which UpdateUI then enables or checks according to
 * whether a profiling client exists, is started or is collecting. An idle handler lines the sum
 * and header labels up with the classes list columns on every idle pass, and opens a session file
 * named on the command line once. FilterClass and GetClassInfo are small lookups over the current
 * class data.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.ServiceProcess;
using GaltaVan.Util;
using GaltaVan.NetMemProfiler.Dialogs;
using DevComponents.DotNetBar;

namespace GaltaVan.NetMemProfiler
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "All logic is in the main form.")]
	public partial class ProfilerMainForm : System.Windows.Forms.Form
	{
		#region static const int
		private const string ApplicationName = ".NET Memory Profiler";

		/// <summary>
		/// Column positions in the classes list view, in display order; Application_Idle relies on
		/// this order when it adds up column widths to place the sum labels.
		/// </summary>
		private const int ClassesColNamespace = 0;
		private const int ClassesColName = 1;
		private const int ClassesColTotalInstances = 2;
		private const int ClassesColNewInstances = 3;
		private const int ClassesColRemovedInstances = 4;
		private const int ClassesColDeltaInstances = 5;
		private const int ClassesColTotalSize = 6;
		private const int ClassesColMaxSize = 7;
		private const int ClassesColMinSize = 8;
		private const int ClassesColDeltaSize = 9;
		private const int ClassesColAllocsPerSec = 10;
		private const int ClassesColBytesPerSec = 11;

		/// <summary>
		/// Column positions in the class instances list.
		/// </summary>
		private const int ClassDetailsColInstance = 0;
		private const int ClassDetailsColReferencedCount = 1;
		private const int ClassDetailsColSize = 2;
		private const int ClassDetailsColAge = 3;

		/// <summary>
		/// Column positions in the referee list of the instance details page.
		/// </summary>
		private const int InstanceDetailsColNamespace = 0;
		private const int InstanceDetailsColName = 1;
		private const int InstanceDetailsColInstanceField = 2;

		/// <summary>
		/// Column positions in the call stack details list.
		/// </summary>
		private const int StackDetailsColNamespace = 0;
		private const int StackDetailsColName = 1;
		private const int StackDetailsColLive = 2;
		private const int StackDetailsColAllocs = 3;
		private const int StackDetailsColBytes = 4;

		/// <summary>
		/// Column positions in the method list.
		/// </summary>
		private const int MethodColNamespace = 0;
		private const int MethodColClassName = 1;
		private const int MethodColName = 2;
		private const int MethodColLive = 3;
		private const int MethodColAllocs = 4;
		private const int MethodColBytes = 5;

		// ComboBox indices
		private const int ShowAllStacks = 0;
		/// <summary>
		/// Selection indices for the show-allocations combos; the constructor selects
		/// ShowLiveAndAlloced in both combos as the default.
		/// </summary>
		private const int ShowLiveAndAlloced = 1;
		private const int ShowLive = 2;
		private const int ShowAlloced = 3;

		/// <summary>
		/// Selection indices for the stack sort combos; they follow the order of the entries in
		/// SortStacksEntries and SortStacksPerSecEntries, so index 1 is the byte sort in both.
		/// </summary>
		private const int StackSortAllocs = 0;
		private const int StackSortBytes = 1;
		private const int StackSortInstances = 2;

		/// <summary>
		/// Stack depths that can be chosen, in ascending order.
		/// </summary>
		private static readonly int[] StackDepths = { 1, 2, 3, 5, 10, 20, 40 };

		/// <summary>
		/// Sort texts for the per-second view; each position matches the entry at the same position
		/// in SortStacksEntries.
		/// </summary>
		private static readonly string[] SortStacksPerSecEntries = {
																	   "Sort By Allocs/Sec",
																	   "Sort By kBytes/Sec",
																	   "Sort By Instances/Sec"
																   };

		private static readonly string[] SortStacksEntries = {
																"Sort By Allocs",
																"Sort By kBytes",
																"Sort By Live Instances"
															};

        private const int MaxPageClassNameLength = 30;
		#endregion

		#region Windows API
		public const int PROCESS_QUERY_INFORMATION = 0x400;
		public const int STANDARD_RIGHTS_REQUIRED = 0xF0000;
		public const int SYNCHRONIZE = 0x100000;
		/// <summary>
		/// Combines the standard rights, synchronize and the low twelve process-specific bits,
		/// giving 0x1F0FFF.
		/// </summary>
		public const int PROCESS_ALL_ACCESS =(STANDARD_RIGHTS_REQUIRED | SYNCHRONIZE | 0xFFF);

		/// <summary>
		/// The Win32 invalid handle value, a pointer of -1.
		/// </summary>
		public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		[System.Runtime.InteropServices.DllImport("ProfilerCallBack", EntryPoint = "_InitializeProfiler@4")]
		private static extern int InitializeProfiler(out long evaluationEnd);

		[System.Runtime.InteropServices.DllImport("Kernel32")]
		private static extern IntPtr OpenProcess(
			int dwDesiredAccess,
			bool bInheritHandle,
			uint dwProcessId);

		[System.Runtime.InteropServices.DllImport("Kernel32")]
		private static extern bool CloseHandle(IntPtr hObject);

		[System.Runtime.InteropServices.DllImport("Kernel32")]
		private static extern bool SetProcessWorkingSetSize(
			IntPtr hProcess,
			IntPtr dwMinimumWorkingSetSize,
			IntPtr dwMaximumWorkingSetSize);

		private const int WM_ENABLE = 0x000A;

		private const int LVM_FIRST = 0x1000;
		/// <summary>
		/// Evaluates to 0x1029; this is the list view message that asks for the current view
		/// origin.
		/// </summary>
		private const int LVM_GETORIGIN = (LVM_FIRST + 41);

		/// <summary>
		/// Two SendMessage overloads, so the last argument can be passed either as a point
		/// structure or as a raw pointer value.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("User32")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, POINT pt);
		[System.Runtime.InteropServices.DllImport("User32")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Returns the scroll box position for the given bar; Application_Idle passes 0, the
		/// horizontal bar, to read how far the classes list is scrolled sideways.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("User32")]
		private static extern int GetScrollPos(IntPtr hWnd, int nBar);
		#endregion



		#region Controls
		private System.Windows.Forms.TabPage classesPage;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TabPage classDetailsPage;
		private System.Windows.Forms.TabPage instanceDetailsPage;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ColumnHeader classesNamespaceColumn;
		private System.Windows.Forms.ColumnHeader classesNameColumn;
		private System.Windows.Forms.ColumnHeader classesTotalInstancesColumn;
		private System.Windows.Forms.ColumnHeader classesNewInstancesColumn;
		private System.Windows.Forms.ColumnHeader classesRemovedInstancesColumn;
		private System.Windows.Forms.ColumnHeader classesDeltaInstancesColumn;
		private System.Windows.Forms.ColumnHeader classesTotalSizeColumn;
		private System.Windows.Forms.ColumnHeader classesMaxSizeColumn;
		private System.Windows.Forms.ColumnHeader classesMinSizeColumn;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListView classesListView;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.Panel panel9;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ColumnHeader classesDeltaSizeColumn;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.ComboBox detailsClassComboBox;
		private System.Windows.Forms.ComboBox instanceComboBox;
		private System.Windows.Forms.ComboBox instanceClassComboBox;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.ColumnHeader classInstanceNoColumn;
		private System.Windows.Forms.ColumnHeader classReferencedColumn;
		private System.Windows.Forms.ColumnHeader classSizeColumn;
		private System.Windows.Forms.ColumnHeader classAgeColumn;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.ListView refereeListView;
		private System.Windows.Forms.Label rootPathCountLabel;
		private System.Windows.Forms.NumericUpDown rootPathUpDown;
		private System.Windows.Forms.ListView rootPathList;
		private System.Windows.Forms.ListBox instanceCallStackList;
		private System.Windows.Forms.ColumnHeader classesAllocsPerSecColumn;
		private System.Windows.Forms.Label instanceSummaryLabel;
		private System.Windows.Forms.Label classSummaryLabel;
		private System.Windows.Forms.StatusBarPanel numInstancesPanel;
		private System.Windows.Forms.StatusBarPanel totalSizePanel;
		private System.Windows.Forms.CheckBox onlyIncludeStaticRootsCheckBox;
		#endregion


		private System.ComponentModel.IContainer components;


		private ProfilingType profilingType;
		private string profilingName;
		private string profilingDisplayName;

		private ProfilerClient profilerClient;
		private ProfilerSession profilerSession;
		private ProfilerSessionFile profilerSessionFile;

		/// <summary>
		/// One comparer per sortable list; only the class details comparer is given a reference to
		/// this form.
		/// </summary>
		private ProfilerMainForm.ClassesItemComparer classesItemComparer;
		private ProfilerMainForm.ClassDetailsItemComparer classDetailsItemComparer;
		private ProfilerMainForm.InstanceDetailsItemComparer instanceRefereesComparer;
		private ProfilerMainForm.CallStackDetailsItemComparer stackDetailsComparer;
		private ProfilerMainForm.MethodItemComparer methodItemComparer;
		private int detailsHistoryIndex;
		private ArrayList detailsHistory = new ArrayList();

		/// <summary>
		/// These start as SnapShotData.Empty rather than null, and UpdateUI passes
		/// currentSnapShotData to CanWriteSnapShot before any snapshot has been taken.
		/// </summary>
		private SnapShotData currentSnapShotData = SnapShotData.Empty;
		private SnapShotData previousSnapShotData = SnapShotData.Empty;

		private ProfilerWaitForm currentWaitForm;

		private bool updatingSnapShotCombos;
		private string programArguments = "";

		#region Bar controls
		private DevComponents.DotNetBar.DockSite barLeftDockSite;
		private DevComponents.DotNetBar.DockSite barRightDockSite;
		private DevComponents.DotNetBar.DockSite barTopDockSite;
		private DevComponents.DotNetBar.DockSite barBottomDockSite;
		private DevComponents.DotNetBar.DotNetBarManager barManager;
		private System.Windows.Forms.ImageList toolBarImages;
		private System.Windows.Forms.ComboBox allSortStacksCombo;

		private BaseItem fileItem;
		private BaseItem viewItem;
		private BaseItem filterItem;
		private BaseItem profilerItem;
		private BaseItem helpItem;
		#endregion
		/// <summary>
		/// Groups the allocation and byte columns of several lists into two sets, so code can treat
		/// them together; both arrays are filled in the constructor.
		/// </summary>
		private System.Windows.Forms.ColumnHeader[] allocsColumns;
		private System.Windows.Forms.ColumnHeader[] bytesColumns;

		/// <summary>
		/// Named mutex shared by all running instances; it is held only during startup cleanup and
		/// is closed in Dispose.
		/// </summary>
		private System.Threading.Mutex startUpMutex;
		#region Designer components
		private System.Windows.Forms.Label sumTotalInstancesLabel;
		private System.Windows.Forms.Label sumNewInstancesLabel;
		private System.Windows.Forms.Label sumRemovedInstancesLabel;
		private System.Windows.Forms.Label sumDeltaInstancesLabel;
		private System.Windows.Forms.Label sumTotalSizeLabel;
		private System.Windows.Forms.Label sumDeltaSizeLabel;
		private System.Windows.Forms.Label sumAllocsLabel;
		private System.Windows.Forms.Label sumBytesLabel;
		private System.Windows.Forms.Label sumLabel;
		private System.Windows.Forms.Label instanceSizesHeaderLabel;
		private System.Windows.Forms.Label instancesHeaderLabel;
		private System.Windows.Forms.ColumnHeader classesBytesPerSecColumn;
		private System.Windows.Forms.CheckBox onlyNewInstancesCheckBox;
		private System.Windows.Forms.StatusBarPanel filterStatusPanel;
		private System.Windows.Forms.TabPage unmanagedPage;
		private System.Windows.Forms.TabPage callStacksPage;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox groupBox10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.GroupBox groupBox12;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button selectInstancesButton;
		private System.Windows.Forms.Label callStacksCountLabel;
		private System.Windows.Forms.NumericUpDown callStacksUpDown;
		private System.Windows.Forms.GroupBox callStacksGroup;
		private System.Windows.Forms.Label stackBytesLabel;
		private System.Windows.Forms.Label liveInstancesLabel;
		private System.Windows.Forms.Label allocsLabel;
		private System.Windows.Forms.ListBox callStacksListBox;
		private System.Windows.Forms.ComboBox showAllocsCombo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox sortStackByCombo;
		private System.Windows.Forms.ComboBox classCallStackCombo;
		private System.Windows.Forms.TreeView physicalMemTreeView;
		private System.Windows.Forms.Panel panel10;
		private System.Windows.Forms.GroupBox groupBox13;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.ComboBox unmanagedProcessList;
		private System.Windows.Forms.Label totalPhysicalMemoryLabel;
		private System.Windows.Forms.RadioButton showSnapshotMemDiffButton;
		private System.Windows.Forms.RadioButton showSnapshotMemoryButton;
		private System.Windows.Forms.RadioButton showProcessMemoryButton;
		private System.Windows.Forms.Button processRefreshButton;
		private System.Windows.Forms.Button trimWsButton;
		private System.Windows.Forms.TreeView committedMemTreeView;
		private System.Windows.Forms.Label totalCommittedMemLabel;
		private System.Windows.Forms.ComboBox allShowAllocsCombo;
		private System.Windows.Forms.Panel stackPanel;
		private System.Windows.Forms.CheckBox includeChildCheckbox;
		private System.Windows.Forms.GroupBox groupBox11;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.ComboBox allStackDepthCombo;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Panel methodPanel;
		private System.Windows.Forms.ListView methodDetailsList;
		private System.Windows.Forms.ColumnHeader columnHeader23;
		private System.Windows.Forms.ColumnHeader columnHeader24;
		private System.Windows.Forms.ColumnHeader columnHeader25;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ListView methodList;
		private System.Windows.Forms.ColumnHeader columnHeader28;
		private System.Windows.Forms.ColumnHeader columnHeader29;
		private System.Windows.Forms.ColumnHeader columnHeader30;
		private System.Windows.Forms.ColumnHeader columnHeader31;
		private System.Windows.Forms.Label allCallStackCountLabel;
		private System.Windows.Forms.NumericUpDown allCallStacksUpDown;
		private System.Windows.Forms.ListView callStackDetails;
		private System.Windows.Forms.ListBox allCallStackListBox;
		private System.Windows.Forms.Label allStackBytesLabel;
		private System.Windows.Forms.Label allStacksLiveLabel;
		private System.Windows.Forms.Label allStackAllocsLabel;
		private System.Windows.Forms.ComboBox compareWithCombo;
		private System.Windows.Forms.ComboBox compareSnapShotCombo;
		private System.Windows.Forms.ColumnHeader methodAllocsColumn;
		private System.Windows.Forms.ColumnHeader methodBytesColumn;
		private System.Windows.Forms.ColumnHeader stackAllocsColumn;
		private System.Windows.Forms.ColumnHeader stackBytesColumn;
		private System.Windows.Forms.ColumnHeader methodDetailsAllocsColumn;
		private System.Windows.Forms.ColumnHeader methodDetailsBytesColumn;
		#endregion
		#region Current filter fields

		#region Classes page
		/// <summary>
		/// The per-second view starts switched on; UpdateUI mirrors this flag in the itemPerSec
		/// check mark.
		/// </summary>
		private bool showPerSec = true;
		private IntHashtable currentObjects;
		private ClassInfo[] currentClasses;
		private ClassFilter classFilterSetting;
		#endregion
		#region Class details page
		private ClassInfo currentClassDetailsClass;
		private ClassCallStack[] currentClassCallStacks;
		private ClassCallStack[] currentFilteredClassCallStacks;
		private System.Windows.Forms.ListView classInstancesListView;
		private ObjectInfo[] currentClassInstances;
		#endregion
		#region Instance details page
		private ObjectInfo currentInstanceDetailsInstance;
		private ClassInfo currentInstanceDetailsClass;
		private ObjectInfo[] currentReferees;
		private RootPath[] currentRootPaths;

		private ClassCallStack[] currentCallStacks;
		private ClassCallStack[] currentFilteredCallStacks;
		private int currentCallStacksDepth;
		private bool currentIncludeChildAllocs;

		private bool endMessageShown;
		private string[] args;

		#endregion
		#endregion

		#region Contructor and initialization
		public ProfilerMainForm(string[] args)
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.args = args;

			bool createdNew;
			// The mutex is requested as initially owned, but ownership is granted only when the
			// mutex did not exist yet, so createdNew tells whether this is the only running
			// instance.
			startUpMutex = new System.Threading.Mutex(true, "NETMemProfilerStartupMutex", out createdNew);
            if (createdNew)
            {
                // Only the first instance removes leftover files and registry entries, so one
                // instance cannot delete data that another running instance still uses; the mutex
                // is released right after the cleanup.
                ProfilerSessionFile.CleanupLeftOverFiles();
                ProfilerClient.CleanUpRegistry();
                startUpMutex.ReleaseMutex();
            }

			// The order inside each array pairs columns by list: classes, stack details, methods,
			// then method details.
			this.allocsColumns = new ColumnHeader[] { this.classesAllocsPerSecColumn,
														this.stackAllocsColumn,
														this.methodAllocsColumn,
														this.methodDetailsAllocsColumn };

			this.bytesColumns = new ColumnHeader[] { this.classesBytesPerSecColumn,
													   this.stackBytesColumn,
													   this.methodBytesColumn,
                                                       this.methodDetailsBytesColumn };



			this.classesItemComparer = new ClassesItemComparer();
			// Unlike the other comparers, this one receives the form itself.
			this.classDetailsItemComparer = new ClassDetailsItemComparer(this);
			this.instanceRefereesComparer = new InstanceDetailsItemComparer();
			this.stackDetailsComparer = new CallStackDetailsItemComparer();
			this.methodItemComparer = new MethodItemComparer();

			// Default combo selections: live plus allocated stacks, sorted by allocations.
			this.showAllocsCombo.SelectedIndex = ShowLiveAndAlloced;
			this.sortStackByCombo.SelectedIndex = StackSortAllocs;
			this.allShowAllocsCombo.SelectedIndex = ShowLiveAndAlloced;
			this.allSortStacksCombo.SelectedIndex = StackSortAllocs;
						// Application.Idle is a static event, so it keeps a reference to this form
						// until Dispose removes the handler.
						Application.Idle += new EventHandler(Application_Idle);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// When a theme is active, the main menu bar and the standard toolbar both follow it.
			if (barManager.IsThemeActive)
			{
				barManager.Bars["mainmenu"].ThemeAware = true;
				barManager.Bars["barStandard"].ThemeAware = true;
			}

			// Caches the menu items by key; UpdateUI dereferences these fields, so it cannot run
			// before OnLoad has assigned them.
			fileItem = barManager.Bars["mainmenu"].Items["itemFile"];
			viewItem = barManager.Bars["mainmenu"].Items["itemView"];
			filterItem = viewItem.SubItems["itemFilters"];
			profilerItem = barManager.Bars["mainmenu"].Items["itemProfiler"];
			helpItem = barManager.Bars["mainmenu"].Items["itemHelp"];

			this.ResetProfiler();

		}

		private void CheckArguments()
		{
			// Opens the first argument that is longer than one character and does not start with
			// '/' or '-', then stops; later arguments are ignored, and single-character arguments
			// never count as a file.
			for (int i = 0; i < this.args.Length; i++)
			{
				if (this.args[i].Length > 1 &&
					this.args[i][0] != '/' && this.args[i][0] != '-')
				{
					this.OpenSessionFile(this.args[i]);
					return;
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			    
				// Removal works because delegates compare equal when target and method match, even
				// though a new delegate instance is created here.
				Application.Idle -= new EventHandler(Application_Idle);
				this.startUpMutex.Close();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Set to false on the first idle pass, so CheckArguments runs only once, from the idle
        /// handler rather than from the constructor.
        /// </summary>
        bool firstIdle = true;
		private void Application_Idle(object source, EventArgs e)
		{
			if (this.classesListView.IsHandleCreated)
			{
				// Converts the list view's top-left corner to the parent's client coordinates,
				// which the sum labels share.
				Point p = this.classesListView.PointToScreen(new Point(0, 0));
				Point p2 = this.classesListView.Parent.PointToClient(p);
				// Subtracting the horizontal scroll offset makes the labels follow the columns
				// when the list is scrolled; for example, a list at x=8 scrolled by 50 with
				// namespace width 150 and name width 200 puts the total instances column at
				// 8-50+150+200=308.
				int listViewXPos = GetScrollPos(this.classesListView.Handle, 0);

				p2.X -= listViewXPos;

				// Each column's left edge is the previous left edge plus the previous column's
				// width, in the order of the ClassesCol constants.
				int classTotalInstancesColumnLeft = p2.X + this.classesNamespaceColumn.Width + this.classesNameColumn.Width;
				int classNewInstancesColumnLeft = classTotalInstancesColumnLeft + this.classesTotalInstancesColumn.Width;
				int classRemovedInstancesColumnLeft = classNewInstancesColumnLeft + this.classesNewInstancesColumn.Width;
				int classDeltaInstancesColumnLeft = classRemovedInstancesColumnLeft + this.classesRemovedInstancesColumn.Width;
				int classTotalSizeColumnLeft = classDeltaInstancesColumnLeft + this.classesDeltaInstancesColumn.Width;
				// The max and min size columns have no sum labels, so their widths are skipped
				// over to reach the delta size column.
				int classDeltaSizeColumnLeft = classTotalSizeColumnLeft + this.classesTotalSizeColumn.Width +
					this.classesMaxSizeColumn.Width + this.classesMinSizeColumn.Width;
				int classAllocsPerSecColumnLeft = classDeltaSizeColumnLeft + this.classesDeltaSizeColumn.Width;
				int classBytesPerSecColumnLeft = classAllocsPerSecColumnLeft + this.classesAllocsPerSecColumn.Width;
	
				// The sum caption ends exactly where the first summed column begins; each sum
				// label then takes its column's left edge and width.
				this.sumLabel.Left = classTotalInstancesColumnLeft - this.sumLabel.Width;
				this.sumTotalInstancesLabel.Left = classTotalInstancesColumnLeft;
				this.sumTotalInstancesLabel.Width = this.classesTotalInstancesColumn.Width;
				this.sumNewInstancesLabel.Left = classNewInstancesColumnLeft;
				this.sumNewInstancesLabel.Width = this.classesNewInstancesColumn.Width;
				this.sumRemovedInstancesLabel.Left = classRemovedInstancesColumnLeft;
				this.sumRemovedInstancesLabel.Width = this.classesRemovedInstancesColumn.Width;
				this.sumDeltaInstancesLabel.Left = classDeltaInstancesColumnLeft;
				this.sumDeltaInstancesLabel.Width = this.classesDeltaInstancesColumn.Width;
				this.sumTotalSizeLabel.Left = classTotalSizeColumnLeft;
				this.sumTotalSizeLabel.Width = this.classesTotalSizeColumn.Width;
				this.sumDeltaSizeLabel.Left = classDeltaSizeColumnLeft;
				this.sumDeltaSizeLabel.Width = this.classesDeltaSizeColumn.Width;
				this.sumAllocsLabel.Left = classAllocsPerSecColumnLeft;
				this.sumAllocsLabel.Width = this.classesAllocsPerSecColumn.Width;
				this.sumBytesLabel.Left = classBytesPerSecColumnLeft;
				this.sumBytesLabel.Width = this.classesBytesPerSecColumn.Width;

				// The instances header spans the total, new, removed and delta instance columns;
				// the sizes header spans from total size through delta size, including the max and
				// min size columns.
				int instancesWidth = classTotalSizeColumnLeft - classTotalInstancesColumnLeft;
				int instanceSizesWidth = classDeltaSizeColumnLeft + this.classesDeltaSizeColumn.Width - 
					classTotalSizeColumnLeft;

				this.instancesHeaderLabel.Left = classTotalInstancesColumnLeft;
				this.instancesHeaderLabel.Width = instancesWidth;
				this.instanceSizesHeaderLabel.Left = classTotalSizeColumnLeft;
				this.instanceSizesHeaderLabel.Width = instanceSizesWidth;
			}

			// This runs even when the list view has no handle yet, so argument handling does not
			// wait for the alignment work.
			if (this.firstIdle)
			{
				this.firstIdle = false;
				this.CheckArguments();
			}
		}

		#endregion

		#region Properties

		public bool Profiling
		{
			// True only when a client exists and reports that it has started; false when no client
			// has been created.
			get { return this.profilerClient != null && this.profilerClient.IsStarted; }
		}
		#endregion

		#region UI

		private void UpdateUI()
		{
			// A profiling target has been chosen whenever the type is anything other than None.
			bool haveProfiling = profilingType != ProfilingType.None;

			// Opening sessions or starting a new kind of profiling is blocked while a profiling
			// run is active.
			fileItem.SubItems["itemOpenSession"].Enabled = !this.Profiling;
			fileItem.SubItems["itemProfileApplication"].Enabled = !this.Profiling;
			fileItem.SubItems["itemProgramArguments"].Enabled = !this.Profiling;
			fileItem.SubItems["itemProfileASP"].Enabled = !this.Profiling;
			fileItem.SubItems["itemProfileService"].Enabled = !this.Profiling;

			((ButtonItem) viewItem.SubItems["itemPerSec"]).Checked = showPerSec;

			viewItem.SubItems["itemBack"].Enabled = this.HasBackEntry;
			viewItem.SubItems["itemForward"].Enabled = this.HasForwardEntry;

			((ButtonItem)filterItem.SubItems["itemNoFilter"]).Checked = this.classFilterSetting == ClassFilter.None;
			((ButtonItem)filterItem.SubItems["itemNewOrRemoved"]).Checked = this.classFilterSetting == ClassFilter.NewOrRemoved;
			((ButtonItem)filterItem.SubItems["itemLiveOrAllocated"]).Checked = this.classFilterSetting == ClassFilter.LiveOrAllocated;
			((ButtonItem)filterItem.SubItems["itemAllocated"]).Checked = this.classFilterSetting == ClassFilter.Allocated;
			((ButtonItem)filterItem.SubItems["itemLive"]).Checked = this.classFilterSetting == ClassFilter.Live;

			// Start needs a chosen target and no active run.
			profilerItem.SubItems["itemStart"].Enabled = this.Profiling ? false : haveProfiling;
			// Stop and Collect are enabled only during a run that is not collecting; Profiling is
			// tested first, so IsCollecting is never read on a null client.
			profilerItem.SubItems["itemStop"].Enabled = this.Profiling && !(this.profilerClient.IsCollecting);
			profilerItem.SubItems["itemCollect"].Enabled = this.Profiling && !(this.profilerClient.IsCollecting);
			// Saving a snapshot needs a session file that can write the current snapshot, and
			// either no client at all or a client that is profiling and not collecting.
			profilerItem.SubItems["itemSaveSnapshot"].Enabled = 
                profilerSessionFile != null && 
				(this.profilerClient == null || (!this.profilerClient.IsCollecting && this.Profiling)) &&
                profilerSessionFile.CanWriteSnapShot(this.currentSnapShotData);
		}

		private void ShowProfilerError(Exception e)
		{
            // The type test is exact, so a subclass of ProfilerException gets the generic message
            // with its own text.
            if (e.GetType() == typeof(ProfilerException))
            {
                MessageBox.Show(this, "Failed to communicate with profiled application.",
                                ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                MessageBox.Show(this, string.Format("Unexpected error: {0}", e.Message),
                                ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

		private bool FilterClass(ClassInfo ci, ClassFilter setting)
		{
			// Returns whether a class passes the chosen filter; for example, a class with 0 live
			// and 3 allocated instances fails Live but passes LiveOrAllocated and Allocated.
			switch(setting)
			{
				case ClassFilter.None:
					return true;
				case ClassFilter.Live:
					if (ci.InstancesCount > 0)
						return true;
					break;
				case ClassFilter.LiveOrAllocated:
					// LiveOrAllocated passes a class that has either live instances or allocated
					// instances.
					if (ci.InstancesCount > 0 ||
						ci.AllocatedInstancesCount > 0)
						return true;
					break;
				case ClassFilter.NewOrRemoved:
					if (ci.NewInstancesCount > 0 ||
						ci.RemovedInstancesCount > 0)
						return true;
					break;
				case ClassFilter.Allocated:
					if (ci.AllocatedInstancesCount > 0)
						return true;
					break;
				
			}
			// Settings with no matching case, and classes that fail their case's test, both fall
			// through to false.
			return false;
		}


		private ClassInfo GetClassInfo(IntPtr id)
		{
			// Linear search by id over the current classes; the first match is returned.
			if (this.currentClasses != null)
				for (int i = 0; i < this.currentClasses.Length; i++)
				{
					if (this.currentClasses[i].Id == id)
						return this.currentClasses[i];
				}
			// Returned both when no classes are loaded and when no class has the given id.
			return null;
		}
		#endregion


	}
}
