namespace GaltaVan.NetMemProfiler
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public partial class ProfilerMainForm : Form
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProfilerMainForm));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.classesPage = new System.Windows.Forms.TabPage();
			this.sumBytesLabel = new System.Windows.Forms.Label();
			this.sumAllocsLabel = new System.Windows.Forms.Label();
			this.sumDeltaSizeLabel = new System.Windows.Forms.Label();
			this.sumTotalSizeLabel = new System.Windows.Forms.Label();
			this.sumDeltaInstancesLabel = new System.Windows.Forms.Label();
			this.sumRemovedInstancesLabel = new System.Windows.Forms.Label();
			this.sumNewInstancesLabel = new System.Windows.Forms.Label();
			this.sumTotalInstancesLabel = new System.Windows.Forms.Label();
			this.sumLabel = new System.Windows.Forms.Label();
			this.classesListView = new System.Windows.Forms.ListView();
			this.classesNamespaceColumn = new System.Windows.Forms.ColumnHeader();
			this.classesNameColumn = new System.Windows.Forms.ColumnHeader();
			this.classesTotalInstancesColumn = new System.Windows.Forms.ColumnHeader();
			this.classesNewInstancesColumn = new System.Windows.Forms.ColumnHeader();
			this.classesRemovedInstancesColumn = new System.Windows.Forms.ColumnHeader();
			this.classesDeltaInstancesColumn = new System.Windows.Forms.ColumnHeader();
			this.classesTotalSizeColumn = new System.Windows.Forms.ColumnHeader();
			this.classesMaxSizeColumn = new System.Windows.Forms.ColumnHeader();
			this.classesMinSizeColumn = new System.Windows.Forms.ColumnHeader();
			this.classesDeltaSizeColumn = new System.Windows.Forms.ColumnHeader();
			this.classesAllocsPerSecColumn = new System.Windows.Forms.ColumnHeader();
			this.classesBytesPerSecColumn = new System.Windows.Forms.ColumnHeader();
			this.panel2 = new System.Windows.Forms.Panel();
			this.instanceSizesHeaderLabel = new System.Windows.Forms.Label();
			this.instancesHeaderLabel = new System.Windows.Forms.Label();
			this.classDetailsPage = new System.Windows.Forms.TabPage();
			this.panel5 = new System.Windows.Forms.Panel();
			this.showAllocsCombo = new System.Windows.Forms.ComboBox();
			this.groupBox12 = new System.Windows.Forms.GroupBox();
			this.classCallStackCombo = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.selectInstancesButton = new System.Windows.Forms.Button();
			this.callStacksCountLabel = new System.Windows.Forms.Label();
			this.callStacksUpDown = new System.Windows.Forms.NumericUpDown();
			this.callStacksGroup = new System.Windows.Forms.GroupBox();
			this.stackBytesLabel = new System.Windows.Forms.Label();
			this.liveInstancesLabel = new System.Windows.Forms.Label();
			this.allocsLabel = new System.Windows.Forms.Label();
			this.callStacksListBox = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.sortStackByCombo = new System.Windows.Forms.ComboBox();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel3 = new System.Windows.Forms.Panel();
			this.onlyNewInstancesCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.classInstancesListView = new System.Windows.Forms.ListView();
			this.classInstanceNoColumn = new System.Windows.Forms.ColumnHeader();
			this.classReferencedColumn = new System.Windows.Forms.ColumnHeader();
			this.classSizeColumn = new System.Windows.Forms.ColumnHeader();
			this.classAgeColumn = new System.Windows.Forms.ColumnHeader();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.classSummaryLabel = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.detailsClassComboBox = new System.Windows.Forms.ComboBox();
			this.instanceDetailsPage = new System.Windows.Forms.TabPage();
			this.panel6 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.onlyIncludeStaticRootsCheckBox = new System.Windows.Forms.CheckBox();
			this.rootPathCountLabel = new System.Windows.Forms.Label();
			this.rootPathUpDown = new System.Windows.Forms.NumericUpDown();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.rootPathList = new System.Windows.Forms.ListView();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.panel8 = new System.Windows.Forms.Panel();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.instanceCallStackList = new System.Windows.Forms.ListBox();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel7 = new System.Windows.Forms.Panel();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.refereeListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.label17 = new System.Windows.Forms.Label();
			this.panel9 = new System.Windows.Forms.Panel();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.instanceSummaryLabel = new System.Windows.Forms.Label();
			this.instanceComboBox = new System.Windows.Forms.ComboBox();
			this.label14 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.instanceClassComboBox = new System.Windows.Forms.ComboBox();
			this.callStacksPage = new System.Windows.Forms.TabPage();
			this.label18 = new System.Windows.Forms.Label();
			this.allShowAllocsCombo = new System.Windows.Forms.ComboBox();
			this.includeChildCheckbox = new System.Windows.Forms.CheckBox();
			this.label23 = new System.Windows.Forms.Label();
			this.allStackDepthCombo = new System.Windows.Forms.ComboBox();
			this.methodPanel = new System.Windows.Forms.Panel();
			this.methodDetailsList = new System.Windows.Forms.ListView();
			this.columnHeader23 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader24 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader25 = new System.Windows.Forms.ColumnHeader();
			this.methodDetailsAllocsColumn = new System.Windows.Forms.ColumnHeader();
			this.methodDetailsBytesColumn = new System.Windows.Forms.ColumnHeader();
			this.label5 = new System.Windows.Forms.Label();
			this.methodList = new System.Windows.Forms.ListView();
			this.columnHeader28 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader29 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader30 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader31 = new System.Windows.Forms.ColumnHeader();
			this.methodAllocsColumn = new System.Windows.Forms.ColumnHeader();
			this.methodBytesColumn = new System.Windows.Forms.ColumnHeader();
			this.stackPanel = new System.Windows.Forms.Panel();
			this.allCallStackCountLabel = new System.Windows.Forms.Label();
			this.allCallStacksUpDown = new System.Windows.Forms.NumericUpDown();
			this.groupBox11 = new System.Windows.Forms.GroupBox();
			this.label24 = new System.Windows.Forms.Label();
			this.callStackDetails = new System.Windows.Forms.ListView();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.stackAllocsColumn = new System.Windows.Forms.ColumnHeader();
			this.stackBytesColumn = new System.Windows.Forms.ColumnHeader();
			this.allStackBytesLabel = new System.Windows.Forms.Label();
			this.allStacksLiveLabel = new System.Windows.Forms.Label();
			this.allStackAllocsLabel = new System.Windows.Forms.Label();
			this.allCallStackListBox = new System.Windows.Forms.ListBox();
			this.label12 = new System.Windows.Forms.Label();
			this.allSortStacksCombo = new System.Windows.Forms.ComboBox();
			this.unmanagedPage = new System.Windows.Forms.TabPage();
			this.trimWsButton = new System.Windows.Forms.Button();
			this.processRefreshButton = new System.Windows.Forms.Button();
			this.unmanagedProcessList = new System.Windows.Forms.ComboBox();
			this.showSnapshotMemDiffButton = new System.Windows.Forms.RadioButton();
			this.showSnapshotMemoryButton = new System.Windows.Forms.RadioButton();
			this.showProcessMemoryButton = new System.Windows.Forms.RadioButton();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.committedMemTreeView = new System.Windows.Forms.TreeView();
			this.totalCommittedMemLabel = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBox10 = new System.Windows.Forms.GroupBox();
			this.label9 = new System.Windows.Forms.Label();
			this.physicalMemTreeView = new System.Windows.Forms.TreeView();
			this.totalPhysicalMemoryLabel = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.toolBarImages = new System.Windows.Forms.ImageList(this.components);
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.filterStatusPanel = new System.Windows.Forms.StatusBarPanel();
			this.numInstancesPanel = new System.Windows.Forms.StatusBarPanel();
			this.totalSizePanel = new System.Windows.Forms.StatusBarPanel();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.panel10 = new System.Windows.Forms.Panel();
			this.groupBox13 = new System.Windows.Forms.GroupBox();
			this.compareWithCombo = new System.Windows.Forms.ComboBox();
			this.label29 = new System.Windows.Forms.Label();
			this.compareSnapShotCombo = new System.Windows.Forms.ComboBox();
			this.label28 = new System.Windows.Forms.Label();
			this.barManager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
			this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
			this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
			this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
			this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
			this.tabControl.SuspendLayout();
			this.classesPage.SuspendLayout();
			this.panel2.SuspendLayout();
			this.classDetailsPage.SuspendLayout();
			this.panel5.SuspendLayout();
			this.groupBox12.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.callStacksUpDown)).BeginInit();
			this.callStacksGroup.SuspendLayout();
			this.panel3.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.panel4.SuspendLayout();
			this.instanceDetailsPage.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.rootPathUpDown)).BeginInit();
			this.groupBox8.SuspendLayout();
			this.panel8.SuspendLayout();
			this.groupBox9.SuspendLayout();
			this.panel7.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.panel9.SuspendLayout();
			this.callStacksPage.SuspendLayout();
			this.methodPanel.SuspendLayout();
			this.stackPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.allCallStacksUpDown)).BeginInit();
			this.groupBox11.SuspendLayout();
			this.unmanagedPage.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox10.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.filterStatusPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numInstancesPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.totalSizePanel)).BeginInit();
			this.panel10.SuspendLayout();
			this.groupBox13.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.classesPage,
																					 this.classDetailsPage,
																					 this.instanceDetailsPage,
																					 this.callStacksPage,
																					 this.unmanagedPage});
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 79);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(932, 385);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// classesPage
			// 
			this.classesPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.sumBytesLabel,
																					  this.sumAllocsLabel,
																					  this.sumDeltaSizeLabel,
																					  this.sumTotalSizeLabel,
																					  this.sumDeltaInstancesLabel,
																					  this.sumRemovedInstancesLabel,
																					  this.sumNewInstancesLabel,
																					  this.sumTotalInstancesLabel,
																					  this.sumLabel,
																					  this.classesListView,
																					  this.panel2});
			this.classesPage.Location = new System.Drawing.Point(4, 22);
			this.classesPage.Name = "classesPage";
			this.classesPage.Size = new System.Drawing.Size(924, 359);
			this.classesPage.TabIndex = 0;
			this.classesPage.Text = "Classes";
			// 
			// sumBytesLabel
			// 
			this.sumBytesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumBytesLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sumBytesLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sumBytesLabel.Location = new System.Drawing.Point(778, 340);
			this.sumBytesLabel.Name = "sumBytesLabel";
			this.sumBytesLabel.Size = new System.Drawing.Size(50, 18);
			this.sumBytesLabel.TabIndex = 13;
			this.sumBytesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sumAllocsLabel
			// 
			this.sumAllocsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumAllocsLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sumAllocsLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sumAllocsLabel.Location = new System.Drawing.Point(718, 340);
			this.sumAllocsLabel.Name = "sumAllocsLabel";
			this.sumAllocsLabel.Size = new System.Drawing.Size(50, 18);
			this.sumAllocsLabel.TabIndex = 12;
			this.sumAllocsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sumDeltaSizeLabel
			// 
			this.sumDeltaSizeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumDeltaSizeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sumDeltaSizeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sumDeltaSizeLabel.Location = new System.Drawing.Point(650, 340);
			this.sumDeltaSizeLabel.Name = "sumDeltaSizeLabel";
			this.sumDeltaSizeLabel.Size = new System.Drawing.Size(50, 18);
			this.sumDeltaSizeLabel.TabIndex = 11;
			this.sumDeltaSizeLabel.Tag = "";
			this.sumDeltaSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sumTotalSizeLabel
			// 
			this.sumTotalSizeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumTotalSizeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sumTotalSizeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sumTotalSizeLabel.Location = new System.Drawing.Point(508, 340);
			this.sumTotalSizeLabel.Name = "sumTotalSizeLabel";
			this.sumTotalSizeLabel.Size = new System.Drawing.Size(50, 18);
			this.sumTotalSizeLabel.TabIndex = 10;
			this.sumTotalSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sumDeltaInstancesLabel
			// 
			this.sumDeltaInstancesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumDeltaInstancesLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sumDeltaInstancesLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sumDeltaInstancesLabel.Location = new System.Drawing.Point(452, 340);
			this.sumDeltaInstancesLabel.Name = "sumDeltaInstancesLabel";
			this.sumDeltaInstancesLabel.Size = new System.Drawing.Size(50, 18);
			this.sumDeltaInstancesLabel.TabIndex = 9;
			this.sumDeltaInstancesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sumRemovedInstancesLabel
			// 
			this.sumRemovedInstancesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumRemovedInstancesLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sumRemovedInstancesLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sumRemovedInstancesLabel.Location = new System.Drawing.Point(392, 340);
			this.sumRemovedInstancesLabel.Name = "sumRemovedInstancesLabel";
			this.sumRemovedInstancesLabel.Size = new System.Drawing.Size(50, 18);
			this.sumRemovedInstancesLabel.TabIndex = 8;
			this.sumRemovedInstancesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sumNewInstancesLabel
			// 
			this.sumNewInstancesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumNewInstancesLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sumNewInstancesLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sumNewInstancesLabel.Location = new System.Drawing.Point(324, 340);
			this.sumNewInstancesLabel.Name = "sumNewInstancesLabel";
			this.sumNewInstancesLabel.Size = new System.Drawing.Size(50, 18);
			this.sumNewInstancesLabel.TabIndex = 7;
			this.sumNewInstancesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sumTotalInstancesLabel
			// 
			this.sumTotalInstancesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumTotalInstancesLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sumTotalInstancesLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sumTotalInstancesLabel.Location = new System.Drawing.Point(260, 340);
			this.sumTotalInstancesLabel.Name = "sumTotalInstancesLabel";
			this.sumTotalInstancesLabel.Size = new System.Drawing.Size(50, 18);
			this.sumTotalInstancesLabel.TabIndex = 6;
			this.sumTotalInstancesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sumLabel
			// 
			this.sumLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sumLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.sumLabel.Location = new System.Drawing.Point(222, 340);
			this.sumLabel.Name = "sumLabel";
			this.sumLabel.Size = new System.Drawing.Size(34, 18);
			this.sumLabel.TabIndex = 5;
			this.sumLabel.Text = "Sum:";
			// 
			// classesListView
			// 
			this.classesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.classesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.classesNamespaceColumn,
																							  this.classesNameColumn,
																							  this.classesTotalInstancesColumn,
																							  this.classesNewInstancesColumn,
																							  this.classesRemovedInstancesColumn,
																							  this.classesDeltaInstancesColumn,
																							  this.classesTotalSizeColumn,
																							  this.classesMaxSizeColumn,
																							  this.classesMinSizeColumn,
																							  this.classesDeltaSizeColumn,
																							  this.classesAllocsPerSecColumn,
																							  this.classesBytesPerSecColumn});
			this.classesListView.FullRowSelect = true;
			this.classesListView.GridLines = true;
			this.classesListView.HideSelection = false;
			this.classesListView.Location = new System.Drawing.Point(4, 18);
			this.classesListView.Name = "classesListView";
			this.classesListView.Size = new System.Drawing.Size(914, 320);
			this.classesListView.TabIndex = 4;
			this.classesListView.View = System.Windows.Forms.View.Details;
			this.classesListView.ItemActivate += new System.EventHandler(this.classesListView_ItemActivate);
			this.classesListView.DoubleClick += new System.EventHandler(this.classesListView_DoubleClick);
			this.classesListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.classesListView_ColumnClick);
			// 
			// classesNamespaceColumn
			// 
			this.classesNamespaceColumn.Text = "Namespace";
			this.classesNamespaceColumn.Width = 107;
			// 
			// classesNameColumn
			// 
			this.classesNameColumn.Text = "Name";
			this.classesNameColumn.Width = 160;
			// 
			// classesTotalInstancesColumn
			// 
			this.classesTotalInstancesColumn.Text = "Total";
			this.classesTotalInstancesColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesTotalInstancesColumn.Width = 57;
			// 
			// classesNewInstancesColumn
			// 
			this.classesNewInstancesColumn.Text = "New";
			this.classesNewInstancesColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesNewInstancesColumn.Width = 57;
			// 
			// classesRemovedInstancesColumn
			// 
			this.classesRemovedInstancesColumn.Text = "Removed";
			this.classesRemovedInstancesColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesRemovedInstancesColumn.Width = 64;
			// 
			// classesDeltaInstancesColumn
			// 
			this.classesDeltaInstancesColumn.Text = "Delta";
			this.classesDeltaInstancesColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesDeltaInstancesColumn.Width = 57;
			// 
			// classesTotalSizeColumn
			// 
			this.classesTotalSizeColumn.Text = "Total";
			this.classesTotalSizeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesTotalSizeColumn.Width = 72;
			// 
			// classesMaxSizeColumn
			// 
			this.classesMaxSizeColumn.Text = "Max";
			this.classesMaxSizeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesMaxSizeColumn.Width = 57;
			// 
			// classesMinSizeColumn
			// 
			this.classesMinSizeColumn.Text = "Min";
			this.classesMinSizeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesMinSizeColumn.Width = 57;
			// 
			// classesDeltaSizeColumn
			// 
			this.classesDeltaSizeColumn.Text = "Delta";
			this.classesDeltaSizeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesDeltaSizeColumn.Width = 64;
			// 
			// classesAllocsPerSecColumn
			// 
			this.classesAllocsPerSecColumn.Text = "Allocs/sec";
			this.classesAllocsPerSecColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesAllocsPerSecColumn.Width = 70;
			// 
			// classesBytesPerSecColumn
			// 
			this.classesBytesPerSecColumn.Text = "Bytes/sec";
			this.classesBytesPerSecColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classesBytesPerSecColumn.Width = 70;
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.instanceSizesHeaderLabel,
																				 this.instancesHeaderLabel});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(924, 16);
			this.panel2.TabIndex = 3;
			// 
			// instanceSizesHeaderLabel
			// 
			this.instanceSizesHeaderLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.instanceSizesHeaderLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.instanceSizesHeaderLabel.Location = new System.Drawing.Point(496, 0);
			this.instanceSizesHeaderLabel.Name = "instanceSizesHeaderLabel";
			this.instanceSizesHeaderLabel.Size = new System.Drawing.Size(240, 23);
			this.instanceSizesHeaderLabel.TabIndex = 1;
			this.instanceSizesHeaderLabel.Text = "Instance sizes (in bytes)";
			// 
			// instancesHeaderLabel
			// 
			this.instancesHeaderLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.instancesHeaderLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.instancesHeaderLabel.Location = new System.Drawing.Point(256, 0);
			this.instancesHeaderLabel.Name = "instancesHeaderLabel";
			this.instancesHeaderLabel.Size = new System.Drawing.Size(240, 23);
			this.instancesHeaderLabel.TabIndex = 0;
			this.instancesHeaderLabel.Text = "Instances";
			// 
			// classDetailsPage
			// 
			this.classDetailsPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.panel5,
																						   this.splitter1,
																						   this.panel3,
																						   this.panel4});
			this.classDetailsPage.Location = new System.Drawing.Point(4, 22);
			this.classDetailsPage.Name = "classDetailsPage";
			this.classDetailsPage.Size = new System.Drawing.Size(924, 359);
			this.classDetailsPage.TabIndex = 1;
			this.classDetailsPage.Text = "Class details - GaltaVan.UI.Plots.Plot";
			this.classDetailsPage.Click += new System.EventHandler(this.tabPage2_Click);
			// 
			// panel5
			// 
			this.panel5.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.showAllocsCombo,
																				 this.groupBox12});
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point(349, 60);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(575, 299);
			this.panel5.TabIndex = 3;
			// 
			// showAllocsCombo
			// 
			this.showAllocsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.showAllocsCombo.Items.AddRange(new object[] {
																 "All stacks",
																 "Stacks with live and/or allocated instances",
																 "Stacks with live instances",
																 "Stacks with allocated instances"});
			this.showAllocsCombo.Location = new System.Drawing.Point(124, 6);
			this.showAllocsCombo.Name = "showAllocsCombo";
			this.showAllocsCombo.Size = new System.Drawing.Size(242, 21);
			this.showAllocsCombo.TabIndex = 44;
			this.showAllocsCombo.SelectedIndexChanged += new System.EventHandler(this.showAllocsCombo_SelectedIndexChanged);
			// 
			// groupBox12
			// 
			this.groupBox12.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox12.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.classCallStackCombo,
																					 this.label6,
																					 this.selectInstancesButton,
																					 this.callStacksCountLabel,
																					 this.callStacksUpDown,
																					 this.callStacksGroup,
																					 this.label1,
																					 this.sortStackByCombo});
			this.groupBox12.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox12.Location = new System.Drawing.Point(12, 8);
			this.groupBox12.Name = "groupBox12";
			this.groupBox12.Size = new System.Drawing.Size(560, 284);
			this.groupBox12.TabIndex = 0;
			this.groupBox12.TabStop = false;
			this.groupBox12.Text = "Allocation stacks:";
			// 
			// classCallStackCombo
			// 
			this.classCallStackCombo.Items.AddRange(new object[] {
																	 "1 (Method)",
																	 "2",
																	 "3",
																	 "4",
																	 "All"});
			this.classCallStackCombo.Location = new System.Drawing.Point(112, 24);
			this.classCallStackCombo.Name = "classCallStackCombo";
			this.classCallStackCombo.Size = new System.Drawing.Size(242, 21);
			this.classCallStackCombo.TabIndex = 49;
			this.classCallStackCombo.Text = "All";
			this.classCallStackCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.classCallStackCombo_KeyPress);
			this.classCallStackCombo.TextChanged += new System.EventHandler(this.classCallStackCombo_TextChanged);
			// 
			// label6
			// 
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label6.Location = new System.Drawing.Point(8, 26);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(100, 14);
			this.label6.TabIndex = 48;
			this.label6.Text = "Stack depth:";
			// 
			// selectInstancesButton
			// 
			this.selectInstancesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.selectInstancesButton.Location = new System.Drawing.Point(210, 72);
			this.selectInstancesButton.Name = "selectInstancesButton";
			this.selectInstancesButton.Size = new System.Drawing.Size(144, 23);
			this.selectInstancesButton.TabIndex = 43;
			this.selectInstancesButton.Text = "Select instances";
			this.selectInstancesButton.Click += new System.EventHandler(this.selectInstancesButton_Click);
			// 
			// callStacksCountLabel
			// 
			this.callStacksCountLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.callStacksCountLabel.Location = new System.Drawing.Point(166, 76);
			this.callStacksCountLabel.Name = "callStacksCountLabel";
			this.callStacksCountLabel.Size = new System.Drawing.Size(42, 12);
			this.callStacksCountLabel.TabIndex = 42;
			this.callStacksCountLabel.Text = "of 10";
			// 
			// callStacksUpDown
			// 
			this.callStacksUpDown.Location = new System.Drawing.Point(112, 72);
			this.callStacksUpDown.Minimum = new System.Decimal(new int[] {
																			 1,
																			 0,
																			 0,
																			 0});
			this.callStacksUpDown.Name = "callStacksUpDown";
			this.callStacksUpDown.Size = new System.Drawing.Size(52, 20);
			this.callStacksUpDown.TabIndex = 41;
			this.callStacksUpDown.Value = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.callStacksUpDown.ValueChanged += new System.EventHandler(this.callStacksUpDown_ValueChanged);
			// 
			// callStacksGroup
			// 
			this.callStacksGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.callStacksGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.stackBytesLabel,
																						   this.liveInstancesLabel,
																						   this.allocsLabel,
																						   this.callStacksListBox});
			this.callStacksGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.callStacksGroup.Location = new System.Drawing.Point(8, 76);
			this.callStacksGroup.Name = "callStacksGroup";
			this.callStacksGroup.Size = new System.Drawing.Size(546, 198);
			this.callStacksGroup.TabIndex = 40;
			this.callStacksGroup.TabStop = false;
			this.callStacksGroup.Text = "Call stack:";
			// 
			// stackBytesLabel
			// 
			this.stackBytesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.stackBytesLabel.Location = new System.Drawing.Point(118, 180);
			this.stackBytesLabel.Name = "stackBytesLabel";
			this.stackBytesLabel.Size = new System.Drawing.Size(110, 14);
			this.stackBytesLabel.TabIndex = 31;
			this.stackBytesLabel.Text = "Bytes/sec: 320,123.4";
			// 
			// liveInstancesLabel
			// 
			this.liveInstancesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.liveInstancesLabel.Location = new System.Drawing.Point(234, 180);
			this.liveInstancesLabel.Name = "liveInstancesLabel";
			this.liveInstancesLabel.Size = new System.Drawing.Size(168, 14);
			this.liveInstancesLabel.TabIndex = 24;
			this.liveInstancesLabel.Text = "Number of live instances: 123 ";
			// 
			// allocsLabel
			// 
			this.allocsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.allocsLabel.Location = new System.Drawing.Point(8, 180);
			this.allocsLabel.Name = "allocsLabel";
			this.allocsLabel.Size = new System.Drawing.Size(100, 14);
			this.allocsLabel.TabIndex = 23;
			this.allocsLabel.Text = "Allocs/sec: 123.4";
			// 
			// callStacksListBox
			// 
			this.callStacksListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.callStacksListBox.HorizontalScrollbar = true;
			this.callStacksListBox.Location = new System.Drawing.Point(6, 26);
			this.callStacksListBox.Name = "callStacksListBox";
			this.callStacksListBox.Size = new System.Drawing.Size(534, 147);
			this.callStacksListBox.TabIndex = 25;
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(8, 50);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 18);
			this.label1.TabIndex = 47;
			this.label1.Text = "Sort stacks by:";
			// 
			// sortStackByCombo
			// 
			this.sortStackByCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.sortStackByCombo.Items.AddRange(new object[] {
																  "Allocs/sec",
																  "Bytes/sec",
																  "Live instances"});
			this.sortStackByCombo.Location = new System.Drawing.Point(112, 48);
			this.sortStackByCombo.Name = "sortStackByCombo";
			this.sortStackByCombo.Size = new System.Drawing.Size(242, 21);
			this.sortStackByCombo.TabIndex = 46;
			this.sortStackByCombo.SelectedIndexChanged += new System.EventHandler(this.sortStackByCombo_SelectedIndexChanged);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(346, 60);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 299);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.onlyNewInstancesCheckBox,
																				 this.groupBox5,
																				 this.label16,
																				 this.label15});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(0, 60);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(346, 299);
			this.panel3.TabIndex = 0;
			// 
			// onlyNewInstancesCheckBox
			// 
			this.onlyNewInstancesCheckBox.Checked = true;
			this.onlyNewInstancesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.onlyNewInstancesCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.onlyNewInstancesCheckBox.Location = new System.Drawing.Point(148, 6);
			this.onlyNewInstancesCheckBox.Name = "onlyNewInstancesCheckBox";
			this.onlyNewInstancesCheckBox.Size = new System.Drawing.Size(154, 18);
			this.onlyNewInstancesCheckBox.TabIndex = 2;
			this.onlyNewInstancesCheckBox.Text = "Only show new instances";
			this.onlyNewInstancesCheckBox.CheckedChanged += new System.EventHandler(this.onlyNewInstancesCheckBox_CheckedChanged);
			// 
			// groupBox5
			// 
			this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox5.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.classInstancesListView});
			this.groupBox5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox5.Location = new System.Drawing.Point(8, 8);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(334, 284);
			this.groupBox5.TabIndex = 5;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Instances:";
			// 
			// classInstancesListView
			// 
			this.classInstancesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.classInstancesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																									 this.classInstanceNoColumn,
																									 this.classReferencedColumn,
																									 this.classSizeColumn,
																									 this.classAgeColumn});
			this.classInstancesListView.FullRowSelect = true;
			this.classInstancesListView.HideSelection = false;
			this.classInstancesListView.Location = new System.Drawing.Point(8, 26);
			this.classInstancesListView.Name = "classInstancesListView";
			this.classInstancesListView.Size = new System.Drawing.Size(320, 250);
			this.classInstancesListView.TabIndex = 1;
			this.classInstancesListView.View = System.Windows.Forms.View.Details;
			this.classInstancesListView.ItemActivate += new System.EventHandler(this.classInstancesListView_ItemActivate);
			this.classInstancesListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.classInstancesListView_ColumnClick);
			// 
			// classInstanceNoColumn
			// 
			this.classInstanceNoColumn.Text = "Instance";
			this.classInstanceNoColumn.Width = 80;
			// 
			// classReferencedColumn
			// 
			this.classReferencedColumn.Text = "Referenced by (count)";
			this.classReferencedColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classReferencedColumn.Width = 125;
			// 
			// classSizeColumn
			// 
			this.classSizeColumn.Text = "Size";
			this.classSizeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classSizeColumn.Width = 50;
			// 
			// classAgeColumn
			// 
			this.classAgeColumn.Text = "Age";
			this.classAgeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.classAgeColumn.Width = 40;
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(138, 390);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(116, 14);
			this.label16.TabIndex = 4;
			this.label16.Text = "Delta size: 38";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(6, 390);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(116, 14);
			this.label15.TabIndex = 3;
			this.label15.Text = "Total size: 3848";
			// 
			// panel4
			// 
			this.panel4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.groupBox3,
																				 this.classSummaryLabel,
																				 this.groupBox1,
																				 this.label4,
																				 this.detailsClassComboBox});
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(924, 60);
			this.panel4.TabIndex = 2;
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Location = new System.Drawing.Point(0, 58);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(924, 2);
			this.groupBox3.TabIndex = 9;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "groupBox3";
			// 
			// classSummaryLabel
			// 
			this.classSummaryLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.classSummaryLabel.Location = new System.Drawing.Point(8, 38);
			this.classSummaryLabel.Name = "classSummaryLabel";
			this.classSummaryLabel.Size = new System.Drawing.Size(790, 14);
			this.classSummaryLabel.TabIndex = 8;
			this.classSummaryLabel.Text = "Total instances: 123; New instances: 1; Removed instances: 5; Total size: 3846; D" +
				"elta size: 38; Allocated bytes/sec: 3868.2";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Location = new System.Drawing.Point(0, 28);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(944, 3);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// label4
			// 
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label4.Location = new System.Drawing.Point(10, 7);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(52, 14);
			this.label4.TabIndex = 3;
			this.label4.Text = "Class:";
			// 
			// detailsClassComboBox
			// 
			this.detailsClassComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.detailsClassComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.detailsClassComboBox.Location = new System.Drawing.Point(74, 3);
			this.detailsClassComboBox.Name = "detailsClassComboBox";
			this.detailsClassComboBox.Size = new System.Drawing.Size(844, 21);
			this.detailsClassComboBox.TabIndex = 2;
			this.detailsClassComboBox.SelectedIndexChanged += new System.EventHandler(this.detailsClassComboBox_SelectedIndexChanged);
			// 
			// instanceDetailsPage
			// 
			this.instanceDetailsPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.panel6,
																							  this.splitter2,
																							  this.panel7,
																							  this.panel9});
			this.instanceDetailsPage.Location = new System.Drawing.Point(4, 22);
			this.instanceDetailsPage.Name = "instanceDetailsPage";
			this.instanceDetailsPage.Size = new System.Drawing.Size(924, 359);
			this.instanceDetailsPage.TabIndex = 2;
			this.instanceDetailsPage.Text = "Instance details - #1234 (System.Windows.Forms.Form)";
			// 
			// panel6
			// 
			this.panel6.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.panel1,
																				 this.panel8});
			this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel6.Location = new System.Drawing.Point(415, 60);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(509, 299);
			this.panel6.TabIndex = 6;
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.onlyIncludeStaticRootsCheckBox,
																				 this.rootPathCountLabel,
																				 this.rootPathUpDown,
																				 this.groupBox8});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(509, 125);
			this.panel1.TabIndex = 17;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// onlyIncludeStaticRootsCheckBox
			// 
			this.onlyIncludeStaticRootsCheckBox.Checked = true;
			this.onlyIncludeStaticRootsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.onlyIncludeStaticRootsCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.onlyIncludeStaticRootsCheckBox.Location = new System.Drawing.Point(190, 6);
			this.onlyIncludeStaticRootsCheckBox.Name = "onlyIncludeStaticRootsCheckBox";
			this.onlyIncludeStaticRootsCheckBox.Size = new System.Drawing.Size(156, 16);
			this.onlyIncludeStaticRootsCheckBox.TabIndex = 18;
			this.onlyIncludeStaticRootsCheckBox.Text = "Only include identified roots";
			this.onlyIncludeStaticRootsCheckBox.CheckedChanged += new System.EventHandler(this.onlyIncludeStaticRootsCheckBox_CheckedChanged);
			// 
			// rootPathCountLabel
			// 
			this.rootPathCountLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rootPathCountLabel.Location = new System.Drawing.Point(118, 8);
			this.rootPathCountLabel.Name = "rootPathCountLabel";
			this.rootPathCountLabel.Size = new System.Drawing.Size(50, 12);
			this.rootPathCountLabel.TabIndex = 17;
			this.rootPathCountLabel.Text = "of 10";
			// 
			// rootPathUpDown
			// 
			this.rootPathUpDown.Location = new System.Drawing.Point(70, 4);
			this.rootPathUpDown.Minimum = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.rootPathUpDown.Name = "rootPathUpDown";
			this.rootPathUpDown.Size = new System.Drawing.Size(42, 20);
			this.rootPathUpDown.TabIndex = 16;
			this.rootPathUpDown.Value = new System.Decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.rootPathUpDown.ValueChanged += new System.EventHandler(this.rootPathUpDown_ValueChanged);
			// 
			// groupBox8
			// 
			this.groupBox8.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox8.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.rootPathList});
			this.groupBox8.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox8.Location = new System.Drawing.Point(4, 8);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size(498, 112);
			this.groupBox8.TabIndex = 19;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Root path";
			// 
			// rootPathList
			// 
			this.rootPathList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rootPathList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnHeader4,
																						   this.columnHeader5,
																						   this.columnHeader6});
			this.rootPathList.FullRowSelect = true;
			this.rootPathList.Location = new System.Drawing.Point(8, 22);
			this.rootPathList.Name = "rootPathList";
			this.rootPathList.Size = new System.Drawing.Size(482, 84);
			this.rootPathList.TabIndex = 20;
			this.rootPathList.View = System.Windows.Forms.View.Details;
			this.rootPathList.ItemActivate += new System.EventHandler(this.rootPathList_ItemActivate);
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Namespace";
			this.columnHeader4.Width = 120;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Name";
			this.columnHeader5.Width = 170;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Instance/Field/Method";
			this.columnHeader6.Width = 156;
			// 
			// panel8
			// 
			this.panel8.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.groupBox9});
			this.panel8.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel8.Location = new System.Drawing.Point(0, 125);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(509, 174);
			this.panel8.TabIndex = 16;
			// 
			// groupBox9
			// 
			this.groupBox9.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox9.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.instanceCallStackList});
			this.groupBox9.Location = new System.Drawing.Point(6, 4);
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.Size = new System.Drawing.Size(496, 166);
			this.groupBox9.TabIndex = 0;
			this.groupBox9.TabStop = false;
			this.groupBox9.Text = "Allocation stack";
			// 
			// instanceCallStackList
			// 
			this.instanceCallStackList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.instanceCallStackList.HorizontalScrollbar = true;
			this.instanceCallStackList.Location = new System.Drawing.Point(8, 16);
			this.instanceCallStackList.Name = "instanceCallStackList";
			this.instanceCallStackList.Size = new System.Drawing.Size(480, 134);
			this.instanceCallStackList.TabIndex = 0;
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(412, 60);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(3, 299);
			this.splitter2.TabIndex = 5;
			this.splitter2.TabStop = false;
			// 
			// panel7
			// 
			this.panel7.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.groupBox7,
																				 this.label17});
			this.panel7.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel7.Location = new System.Drawing.Point(0, 60);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(412, 299);
			this.panel7.TabIndex = 4;
			// 
			// groupBox7
			// 
			this.groupBox7.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox7.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.refereeListView});
			this.groupBox7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox7.Location = new System.Drawing.Point(6, 8);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(402, 286);
			this.groupBox7.TabIndex = 3;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Referenced by";
			// 
			// refereeListView
			// 
			this.refereeListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.refereeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnHeader1,
																							  this.columnHeader2,
																							  this.columnHeader3});
			this.refereeListView.FullRowSelect = true;
			this.refereeListView.Location = new System.Drawing.Point(6, 20);
			this.refereeListView.Name = "refereeListView";
			this.refereeListView.Size = new System.Drawing.Size(390, 260);
			this.refereeListView.TabIndex = 1;
			this.refereeListView.View = System.Windows.Forms.View.Details;
			this.refereeListView.ItemActivate += new System.EventHandler(this.refereeListView_ItemActivate);
			this.refereeListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.refereeListView_ColumnClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Namespace";
			this.columnHeader1.Width = 100;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Name";
			this.columnHeader2.Width = 140;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Instance/Field/Method";
			this.columnHeader3.Width = 124;
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(10, 390);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(100, 14);
			this.label17.TabIndex = 2;
			this.label17.Text = "Size: 38";
			// 
			// panel9
			// 
			this.panel9.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.groupBox4,
																				 this.instanceSummaryLabel,
																				 this.instanceComboBox,
																				 this.label14,
																				 this.groupBox2,
																				 this.label7,
																				 this.instanceClassComboBox});
			this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(924, 60);
			this.panel9.TabIndex = 7;
			// 
			// groupBox4
			// 
			this.groupBox4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox4.Location = new System.Drawing.Point(0, 58);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(924, 2);
			this.groupBox4.TabIndex = 8;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "groupBox4";
			// 
			// instanceSummaryLabel
			// 
			this.instanceSummaryLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.instanceSummaryLabel.Location = new System.Drawing.Point(10, 38);
			this.instanceSummaryLabel.Name = "instanceSummaryLabel";
			this.instanceSummaryLabel.Size = new System.Drawing.Size(654, 14);
			this.instanceSummaryLabel.TabIndex = 7;
			this.instanceSummaryLabel.Text = "Size: ?; Age:  ?";
			// 
			// instanceComboBox
			// 
			this.instanceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.instanceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.instanceComboBox.Location = new System.Drawing.Point(796, 2);
			this.instanceComboBox.Name = "instanceComboBox";
			this.instanceComboBox.Size = new System.Drawing.Size(121, 21);
			this.instanceComboBox.TabIndex = 6;
			this.instanceComboBox.SelectedIndexChanged += new System.EventHandler(this.instanceComboBox_SelectedIndexChanged);
			// 
			// label14
			// 
			this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label14.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label14.Location = new System.Drawing.Point(740, 6);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(56, 16);
			this.label14.TabIndex = 5;
			this.label14.Text = "Instance:";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Location = new System.Drawing.Point(0, 28);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(926, 3);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "groupBox1";
			// 
			// label7
			// 
			this.label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label7.Location = new System.Drawing.Point(10, 7);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(52, 14);
			this.label7.TabIndex = 3;
			this.label7.Text = "Class:";
			// 
			// instanceClassComboBox
			// 
			this.instanceClassComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.instanceClassComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.instanceClassComboBox.Location = new System.Drawing.Point(74, 3);
			this.instanceClassComboBox.Name = "instanceClassComboBox";
			this.instanceClassComboBox.Size = new System.Drawing.Size(662, 21);
			this.instanceClassComboBox.TabIndex = 2;
			this.instanceClassComboBox.SelectedIndexChanged += new System.EventHandler(this.instanceClassComboBox_SelectedIndexChanged);
			// 
			// callStacksPage
			// 
			this.callStacksPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.label18,
																						 this.allShowAllocsCombo,
																						 this.includeChildCheckbox,
																						 this.label23,
																						 this.allStackDepthCombo,
																						 this.stackPanel,
																						 this.methodPanel});
			this.callStacksPage.Location = new System.Drawing.Point(4, 22);
			this.callStacksPage.Name = "callStacksPage";
			this.callStacksPage.Size = new System.Drawing.Size(924, 359);
			this.callStacksPage.TabIndex = 5;
			this.callStacksPage.Text = "Call stacks/methods";
			// 
			// label18
			// 
			this.label18.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label18.Location = new System.Drawing.Point(18, 10);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(42, 18);
			this.label18.TabIndex = 32;
			this.label18.Text = "Show:";
			// 
			// allShowAllocsCombo
			// 
			this.allShowAllocsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.allShowAllocsCombo.Items.AddRange(new object[] {
																	"All stacks",
																	"Stacks with live and/or allocated instances",
																	"Stacks with live instances",
																	"Stacks with allocated instances"});
			this.allShowAllocsCombo.Location = new System.Drawing.Point(122, 8);
			this.allShowAllocsCombo.Name = "allShowAllocsCombo";
			this.allShowAllocsCombo.Size = new System.Drawing.Size(242, 21);
			this.allShowAllocsCombo.TabIndex = 29;
			this.allShowAllocsCombo.SelectedIndexChanged += new System.EventHandler(this.allShowAllocsCombo_SelectedIndexChanged);
			// 
			// includeChildCheckbox
			// 
			this.includeChildCheckbox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.includeChildCheckbox.Location = new System.Drawing.Point(368, 34);
			this.includeChildCheckbox.Name = "includeChildCheckbox";
			this.includeChildCheckbox.Size = new System.Drawing.Size(206, 16);
			this.includeChildCheckbox.TabIndex = 46;
			this.includeChildCheckbox.Text = "Include child allocations";
			this.includeChildCheckbox.CheckedChanged += new System.EventHandler(this.includeChildCheckbox_CheckedChanged);
			// 
			// label23
			// 
			this.label23.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label23.Location = new System.Drawing.Point(18, 34);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(100, 14);
			this.label23.TabIndex = 44;
			this.label23.Text = "Stack depth:";
			// 
			// allStackDepthCombo
			// 
			this.allStackDepthCombo.Items.AddRange(new object[] {
																	"1 (Method)",
																	"2",
																	"3",
																	"4",
																	"All"});
			this.allStackDepthCombo.Location = new System.Drawing.Point(122, 32);
			this.allStackDepthCombo.Name = "allStackDepthCombo";
			this.allStackDepthCombo.Size = new System.Drawing.Size(242, 21);
			this.allStackDepthCombo.TabIndex = 45;
			this.allStackDepthCombo.Text = "All";
			this.allStackDepthCombo.TextChanged += new System.EventHandler(this.allStackDepthCombo_TextChanged);
			this.allStackDepthCombo.SelectedIndexChanged += new System.EventHandler(this.allStackDepthCombo_SelectedIndexChanged);
			// 
			// methodPanel
			// 
			this.methodPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.methodPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.methodDetailsList,
																					  this.label5,
																					  this.methodList});
			this.methodPanel.Location = new System.Drawing.Point(0, 54);
			this.methodPanel.Name = "methodPanel";
			this.methodPanel.Size = new System.Drawing.Size(924, 305);
			this.methodPanel.TabIndex = 47;
			// 
			// methodDetailsList
			// 
			this.methodDetailsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.methodDetailsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.columnHeader23,
																								this.columnHeader24,
																								this.columnHeader25,
																								this.methodDetailsAllocsColumn,
																								this.methodDetailsBytesColumn});
			this.methodDetailsList.FullRowSelect = true;
			this.methodDetailsList.Location = new System.Drawing.Point(12, 198);
			this.methodDetailsList.Name = "methodDetailsList";
			this.methodDetailsList.Size = new System.Drawing.Size(904, 100);
			this.methodDetailsList.TabIndex = 52;
			this.methodDetailsList.View = System.Windows.Forms.View.Details;
			this.methodDetailsList.ItemActivate += new System.EventHandler(this.methodDetailsList_ItemActivate);
			this.methodDetailsList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.callStackDetails_ColumnClick);
			// 
			// columnHeader23
			// 
			this.columnHeader23.Text = "Namespace";
			this.columnHeader23.Width = 180;
			// 
			// columnHeader24
			// 
			this.columnHeader24.Text = "Class name";
			this.columnHeader24.Width = 200;
			// 
			// columnHeader25
			// 
			this.columnHeader25.Text = "Live instances";
			this.columnHeader25.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader25.Width = 100;
			// 
			// methodDetailsAllocsColumn
			// 
			this.methodDetailsAllocsColumn.Text = "Allocs/sec";
			this.methodDetailsAllocsColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.methodDetailsAllocsColumn.Width = 80;
			// 
			// methodDetailsBytesColumn
			// 
			this.methodDetailsBytesColumn.Text = "Bytes/sec";
			this.methodDetailsBytesColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.methodDetailsBytesColumn.Width = 80;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(10, 182);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(256, 14);
			this.label5.TabIndex = 51;
			this.label5.Text = "Details (allocated instances) of selected method:";
			// 
			// methodList
			// 
			this.methodList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.methodList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.columnHeader28,
																						 this.columnHeader29,
																						 this.columnHeader30,
																						 this.columnHeader31,
																						 this.methodAllocsColumn,
																						 this.methodBytesColumn});
			this.methodList.FullRowSelect = true;
			this.methodList.HideSelection = false;
			this.methodList.Location = new System.Drawing.Point(10, 6);
			this.methodList.MultiSelect = false;
			this.methodList.Name = "methodList";
			this.methodList.Size = new System.Drawing.Size(904, 172);
			this.methodList.TabIndex = 50;
			this.methodList.View = System.Windows.Forms.View.Details;
			this.methodList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.methodList_ColumnClick);
			this.methodList.SelectedIndexChanged += new System.EventHandler(this.methodList_SelectedIndexChanged);
			// 
			// columnHeader28
			// 
			this.columnHeader28.Text = "Namespace";
			this.columnHeader28.Width = 126;
			// 
			// columnHeader29
			// 
			this.columnHeader29.Text = "Class name";
			this.columnHeader29.Width = 186;
			// 
			// columnHeader30
			// 
			this.columnHeader30.Text = "Method";
			this.columnHeader30.Width = 324;
			// 
			// columnHeader31
			// 
			this.columnHeader31.Text = "Live instances";
			this.columnHeader31.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader31.Width = 84;
			// 
			// methodAllocsColumn
			// 
			this.methodAllocsColumn.Text = "Allocs/sec";
			this.methodAllocsColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.methodAllocsColumn.Width = 72;
			// 
			// methodBytesColumn
			// 
			this.methodBytesColumn.Text = "Bytes/sec";
			this.methodBytesColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.methodBytesColumn.Width = 72;
			// 
			// stackPanel
			// 
			this.stackPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.stackPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.allCallStackCountLabel,
																					 this.allCallStacksUpDown,
																					 this.groupBox11,
																					 this.label12,
																					 this.allSortStacksCombo});
			this.stackPanel.Location = new System.Drawing.Point(0, 54);
			this.stackPanel.Name = "stackPanel";
			this.stackPanel.Size = new System.Drawing.Size(924, 305);
			this.stackPanel.TabIndex = 39;
			// 
			// allCallStackCountLabel
			// 
			this.allCallStackCountLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.allCallStackCountLabel.Location = new System.Drawing.Point(182, 34);
			this.allCallStackCountLabel.Name = "allCallStackCountLabel";
			this.allCallStackCountLabel.Size = new System.Drawing.Size(42, 14);
			this.allCallStackCountLabel.TabIndex = 43;
			this.allCallStackCountLabel.Text = "of 10";
			// 
			// allCallStacksUpDown
			// 
			this.allCallStacksUpDown.Location = new System.Drawing.Point(122, 32);
			this.allCallStacksUpDown.Minimum = new System.Decimal(new int[] {
																				1,
																				0,
																				0,
																				0});
			this.allCallStacksUpDown.Name = "allCallStacksUpDown";
			this.allCallStacksUpDown.Size = new System.Drawing.Size(58, 20);
			this.allCallStacksUpDown.TabIndex = 42;
			this.allCallStacksUpDown.Value = new System.Decimal(new int[] {
																			  1,
																			  0,
																			  0,
																			  0});
			this.allCallStacksUpDown.ValueChanged += new System.EventHandler(this.allCallStacksUpDown_ValueChanged);
			// 
			// groupBox11
			// 
			this.groupBox11.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox11.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.label24,
																					 this.callStackDetails,
																					 this.allStackBytesLabel,
																					 this.allStacksLiveLabel,
																					 this.allStackAllocsLabel,
																					 this.allCallStackListBox});
			this.groupBox11.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox11.Location = new System.Drawing.Point(12, 34);
			this.groupBox11.Name = "groupBox11";
			this.groupBox11.Size = new System.Drawing.Size(904, 267);
			this.groupBox11.TabIndex = 39;
			this.groupBox11.TabStop = false;
			this.groupBox11.Text = "Call stack:";
			// 
			// label24
			// 
			this.label24.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label24.Location = new System.Drawing.Point(400, 24);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(174, 16);
			this.label24.TabIndex = 36;
			this.label24.Text = "Details (allocated instances):";
			// 
			// callStackDetails
			// 
			this.callStackDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.callStackDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.columnHeader7,
																							   this.columnHeader8,
																							   this.columnHeader9,
																							   this.stackAllocsColumn,
																							   this.stackBytesColumn});
			this.callStackDetails.FullRowSelect = true;
			this.callStackDetails.Location = new System.Drawing.Point(400, 42);
			this.callStackDetails.Name = "callStackDetails";
			this.callStackDetails.Size = new System.Drawing.Size(492, 219);
			this.callStackDetails.TabIndex = 35;
			this.callStackDetails.View = System.Windows.Forms.View.Details;
			this.callStackDetails.ItemActivate += new System.EventHandler(this.callStackDetails_ItemActivate);
			this.callStackDetails.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.callStackDetails_ColumnClick);
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Namespace";
			this.columnHeader7.Width = 79;
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Class name";
			this.columnHeader8.Width = 148;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "Live instances";
			this.columnHeader9.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader9.Width = 86;
			// 
			// stackAllocsColumn
			// 
			this.stackAllocsColumn.Text = "Allocs/sec";
			this.stackAllocsColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.stackAllocsColumn.Width = 72;
			// 
			// stackBytesColumn
			// 
			this.stackBytesColumn.Text = "Bytes/sec";
			this.stackBytesColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.stackBytesColumn.Width = 72;
			// 
			// allStackBytesLabel
			// 
			this.allStackBytesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.allStackBytesLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.allStackBytesLabel.Location = new System.Drawing.Point(112, 246);
			this.allStackBytesLabel.Name = "allStackBytesLabel";
			this.allStackBytesLabel.Size = new System.Drawing.Size(114, 14);
			this.allStackBytesLabel.TabIndex = 31;
			this.allStackBytesLabel.Text = "Bytes/sec: 320,123.4";
			// 
			// allStacksLiveLabel
			// 
			this.allStacksLiveLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.allStacksLiveLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.allStacksLiveLabel.Location = new System.Drawing.Point(234, 246);
			this.allStacksLiveLabel.Name = "allStacksLiveLabel";
			this.allStacksLiveLabel.Size = new System.Drawing.Size(158, 14);
			this.allStacksLiveLabel.TabIndex = 24;
			this.allStacksLiveLabel.Text = "Number of live instances: 123 ";
			// 
			// allStackAllocsLabel
			// 
			this.allStackAllocsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.allStackAllocsLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.allStackAllocsLabel.Location = new System.Drawing.Point(8, 246);
			this.allStackAllocsLabel.Name = "allStackAllocsLabel";
			this.allStackAllocsLabel.Size = new System.Drawing.Size(100, 14);
			this.allStackAllocsLabel.TabIndex = 23;
			this.allStackAllocsLabel.Text = "Allocs/sec: 123.4";
			// 
			// allCallStackListBox
			// 
			this.allCallStackListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.allCallStackListBox.HorizontalScrollbar = true;
			this.allCallStackListBox.Location = new System.Drawing.Point(6, 24);
			this.allCallStackListBox.Name = "allCallStackListBox";
			this.allCallStackListBox.Size = new System.Drawing.Size(388, 212);
			this.allCallStackListBox.TabIndex = 25;
			// 
			// label12
			// 
			this.label12.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label12.Location = new System.Drawing.Point(18, 6);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(86, 18);
			this.label12.TabIndex = 41;
			this.label12.Text = "Sort stacks by:";
			// 
			// allSortStacksCombo
			// 
			this.allSortStacksCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.allSortStacksCombo.Items.AddRange(new object[] {
																	"Allocs/sec",
																	"Bytes/sec",
																	"Live instances"});
			this.allSortStacksCombo.Location = new System.Drawing.Point(122, 4);
			this.allSortStacksCombo.Name = "allSortStacksCombo";
			this.allSortStacksCombo.Size = new System.Drawing.Size(242, 21);
			this.allSortStacksCombo.TabIndex = 40;
			this.allSortStacksCombo.SelectedIndexChanged += new System.EventHandler(this.allSortStacksCombo_SelectedIndexChanged);
			// 
			// unmanagedPage
			// 
			this.unmanagedPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.trimWsButton,
																						this.processRefreshButton,
																						this.unmanagedProcessList,
																						this.showSnapshotMemDiffButton,
																						this.showSnapshotMemoryButton,
																						this.showProcessMemoryButton,
																						this.groupBox6,
																						this.groupBox10});
			this.unmanagedPage.Location = new System.Drawing.Point(4, 22);
			this.unmanagedPage.Name = "unmanagedPage";
			this.unmanagedPage.Size = new System.Drawing.Size(924, 405);
			this.unmanagedPage.TabIndex = 4;
			this.unmanagedPage.Text = "Native memory";
			// 
			// trimWsButton
			// 
			this.trimWsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.trimWsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.trimWsButton.Location = new System.Drawing.Point(8, 368);
			this.trimWsButton.Name = "trimWsButton";
			this.trimWsButton.Size = new System.Drawing.Size(116, 23);
			this.trimWsButton.TabIndex = 11;
			this.trimWsButton.Text = "Trim working set";
			this.trimWsButton.Click += new System.EventHandler(this.trimWsButton_Click);
			// 
			// processRefreshButton
			// 
			this.processRefreshButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.processRefreshButton.Location = new System.Drawing.Point(631, 51);
			this.processRefreshButton.Name = "processRefreshButton";
			this.processRefreshButton.TabIndex = 10;
			this.processRefreshButton.Text = "Refresh";
			this.processRefreshButton.Click += new System.EventHandler(this.processRefreshButton_Click);
			// 
			// unmanagedProcessList
			// 
			this.unmanagedProcessList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.unmanagedProcessList.Location = new System.Drawing.Point(172, 52);
			this.unmanagedProcessList.Name = "unmanagedProcessList";
			this.unmanagedProcessList.Size = new System.Drawing.Size(450, 21);
			this.unmanagedProcessList.TabIndex = 6;
			this.unmanagedProcessList.SelectedIndexChanged += new System.EventHandler(this.unmanagedProcessList_SelectedIndexChanged);
			// 
			// showSnapshotMemDiffButton
			// 
			this.showSnapshotMemDiffButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.showSnapshotMemDiffButton.Location = new System.Drawing.Point(10, 32);
			this.showSnapshotMemDiffButton.Name = "showSnapshotMemDiffButton";
			this.showSnapshotMemDiffButton.Size = new System.Drawing.Size(254, 24);
			this.showSnapshotMemDiffButton.TabIndex = 9;
			this.showSnapshotMemDiffButton.Text = "Show memory difference between snapshots";
			this.showSnapshotMemDiffButton.CheckedChanged += new System.EventHandler(this.ShowMemory_CheckedChanged);
			// 
			// showSnapshotMemoryButton
			// 
			this.showSnapshotMemoryButton.Checked = true;
			this.showSnapshotMemoryButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.showSnapshotMemoryButton.Location = new System.Drawing.Point(10, 10);
			this.showSnapshotMemoryButton.Name = "showSnapshotMemoryButton";
			this.showSnapshotMemoryButton.Size = new System.Drawing.Size(192, 24);
			this.showSnapshotMemoryButton.TabIndex = 8;
			this.showSnapshotMemoryButton.TabStop = true;
			this.showSnapshotMemoryButton.Text = "Show memory of snapshot";
			this.showSnapshotMemoryButton.CheckedChanged += new System.EventHandler(this.ShowMemory_CheckedChanged);
			// 
			// showProcessMemoryButton
			// 
			this.showProcessMemoryButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.showProcessMemoryButton.Location = new System.Drawing.Point(10, 50);
			this.showProcessMemoryButton.Name = "showProcessMemoryButton";
			this.showProcessMemoryButton.Size = new System.Drawing.Size(146, 24);
			this.showProcessMemoryButton.TabIndex = 7;
			this.showProcessMemoryButton.Text = "Show memory of process:";
			this.showProcessMemoryButton.CheckedChanged += new System.EventHandler(this.ShowMemory_CheckedChanged);
			// 
			// groupBox6
			// 
			this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox6.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label2,
																					this.committedMemTreeView,
																					this.totalCommittedMemLabel,
																					this.label8});
			this.groupBox6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox6.Location = new System.Drawing.Point(358, 80);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(348, 313);
			this.groupBox6.TabIndex = 4;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Committed memory";
			// 
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(10, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 12);
			this.label2.TabIndex = 7;
			this.label2.Text = "Details:";
			// 
			// committedMemTreeView
			// 
			this.committedMemTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.committedMemTreeView.ImageIndex = -1;
			this.committedMemTreeView.Location = new System.Drawing.Point(10, 52);
			this.committedMemTreeView.Name = "committedMemTreeView";
			this.committedMemTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				new System.Windows.Forms.TreeNode("Private                                                               12345KB", new System.Windows.Forms.TreeNode[] {
					new System.Windows.Forms.TreeNode("Managed heaps                                              10000KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("Generation 0 heap                                      3456KB"),
						new System.Windows.Forms.TreeNode("Generation 1 heap                                      7000KB"),
						new System.Windows.Forms.TreeNode("Generation 2 heap                                      7000KB"),
						new System.Windows.Forms.TreeNode("Large object heap                                      7000KB")}),
					new System.Windows.Forms.TreeNode("Unmanaged data                                            123KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("USER32.dll                                                   10KB"),
						new System.Windows.Forms.TreeNode("KERNEL32.DLL                                             20KB"),
						new System.Windows.Forms.TreeNode("Other                                                           90KB")}),
					new System.Windows.Forms.TreeNode("Code                                                               0KB")}),
				new System.Windows.Forms.TreeNode("Shared                                                                5564KB", new System.Windows.Forms.TreeNode[] {
					new System.Windows.Forms.TreeNode("Code                                                               3123KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("GaltaVan.UI.dll                                              124KB"),
						new System.Windows.Forms.TreeNode("System.Windows.Forms.dll                         234KB"),
						new System.Windows.Forms.TreeNode("Other                                                           2500KB")}),
					new System.Windows.Forms.TreeNode("Unmanaged data                                            123KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("GDI32.dll                                                     90KB"),
						new System.Windows.Forms.TreeNode("Other                                                          30KB")})}),
				new System.Windows.Forms.TreeNode("Possibly shared                                                  4565KB", new System.Windows.Forms.TreeNode[] {
					new System.Windows.Forms.TreeNode("Code                                                               1234KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("GaltaVan.Util.dll                                             50KB"),
						new System.Windows.Forms.TreeNode("Other                                                           970KB")}),
					new System.Windows.Forms.TreeNode("Unmanaged data                                            90KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("GdiPlus.dll                                                    8KB")})})});
			this.committedMemTreeView.SelectedImageIndex = -1;
			this.committedMemTreeView.Size = new System.Drawing.Size(328, 253);
			this.committedMemTreeView.TabIndex = 6;
			// 
			// totalCommittedMemLabel
			// 
			this.totalCommittedMemLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.totalCommittedMemLabel.Location = new System.Drawing.Point(74, 20);
			this.totalCommittedMemLabel.Name = "totalCommittedMemLabel";
			this.totalCommittedMemLabel.Size = new System.Drawing.Size(218, 14);
			this.totalCommittedMemLabel.TabIndex = 1;
			this.totalCommittedMemLabel.Text = "78567 KB (156789KB with profiler data)";
			// 
			// label8
			// 
			this.label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label8.Location = new System.Drawing.Point(10, 20);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(34, 14);
			this.label8.TabIndex = 0;
			this.label8.Text = "Total:";
			// 
			// groupBox10
			// 
			this.groupBox10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox10.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.label9,
																					 this.physicalMemTreeView,
																					 this.totalPhysicalMemoryLabel,
																					 this.label11});
			this.groupBox10.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox10.Location = new System.Drawing.Point(8, 80);
			this.groupBox10.Name = "groupBox10";
			this.groupBox10.Size = new System.Drawing.Size(340, 285);
			this.groupBox10.TabIndex = 3;
			this.groupBox10.TabStop = false;
			this.groupBox10.Text = "Physical memory";
			// 
			// label9
			// 
			this.label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label9.Location = new System.Drawing.Point(10, 40);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(100, 12);
			this.label9.TabIndex = 7;
			this.label9.Text = "Details:";
			// 
			// physicalMemTreeView
			// 
			this.physicalMemTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.physicalMemTreeView.ImageIndex = -1;
			this.physicalMemTreeView.Location = new System.Drawing.Point(10, 54);
			this.physicalMemTreeView.Name = "physicalMemTreeView";
			this.physicalMemTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				new System.Windows.Forms.TreeNode("Private                                                               12345KB", new System.Windows.Forms.TreeNode[] {
					new System.Windows.Forms.TreeNode("Managed heaps                                           10000KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("Normal heap                                          3456KB"),
						new System.Windows.Forms.TreeNode("Large object heap                                 7000KB")}),
					new System.Windows.Forms.TreeNode("Unmanaged data                                         123KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("USER32.dll                                             10KB"),
						new System.Windows.Forms.TreeNode("KERNEL32.DLL                                       20KB"),
						new System.Windows.Forms.TreeNode("Other                                                    90KB")}),
					new System.Windows.Forms.TreeNode("Code                                                            0KB")}),
				new System.Windows.Forms.TreeNode("Shared                                                                5564KB", new System.Windows.Forms.TreeNode[] {
					new System.Windows.Forms.TreeNode("Code                                                            3123KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("GaltaVan.UI.dll                                        124KB"),
						new System.Windows.Forms.TreeNode("System.Windows.Forms.dll                   234KB"),
						new System.Windows.Forms.TreeNode("Other                                                    2500KB")}),
					new System.Windows.Forms.TreeNode("Unmanaged data                                         123KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("GDI32.dll                                               90KB"),
						new System.Windows.Forms.TreeNode("Other                                                    30KB")})}),
				new System.Windows.Forms.TreeNode("Possibly shared                                                  4565KB", new System.Windows.Forms.TreeNode[] {
					new System.Windows.Forms.TreeNode("Code                                                            1234KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("GaltaVan.Util.dll                                       50KB"),
						new System.Windows.Forms.TreeNode("Other                                                     970KB")}),
					new System.Windows.Forms.TreeNode("Unmanaged data                                         90KB", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("GdiPlus.dll                                              8KB")})})});
			this.physicalMemTreeView.SelectedImageIndex = -1;
			this.physicalMemTreeView.Size = new System.Drawing.Size(322, 223);
			this.physicalMemTreeView.TabIndex = 6;
			// 
			// totalPhysicalMemoryLabel
			// 
			this.totalPhysicalMemoryLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.totalPhysicalMemoryLabel.Location = new System.Drawing.Point(74, 20);
			this.totalPhysicalMemoryLabel.Name = "totalPhysicalMemoryLabel";
			this.totalPhysicalMemoryLabel.Size = new System.Drawing.Size(216, 14);
			this.totalPhysicalMemoryLabel.TabIndex = 1;
			this.totalPhysicalMemoryLabel.Text = "34567 KB (56789KB with profiler data)";
			// 
			// label11
			// 
			this.label11.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label11.Location = new System.Drawing.Point(10, 20);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(34, 14);
			this.label11.TabIndex = 0;
			this.label11.Text = "Total:";
			// 
			// toolBarImages
			// 
			this.toolBarImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.toolBarImages.ImageSize = new System.Drawing.Size(16, 16);
			this.toolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarImages.ImageStream")));
			this.toolBarImages.TransparentColor = System.Drawing.Color.Fuchsia;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 464);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.filterStatusPanel,
																						 this.numInstancesPanel,
																						 this.totalSizePanel});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(932, 22);
			this.statusBar.TabIndex = 3;
			// 
			// numInstancesPanel
			// 
			this.numInstancesPanel.Text = "Number of instances: 0 (+0)";
			this.numInstancesPanel.Width = 220;
			// 
			// totalSizePanel
			// 
			this.totalSizePanel.Text = "Bytes allocated: 0 (+0)";
			this.totalSizePanel.Width = 220;
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "exe";
			this.openFileDialog.Filter = ".NET Application|*.exe";
			this.openFileDialog.Title = "Profile Application";
			// 
			// panel10
			// 
			this.panel10.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.groupBox13});
			this.panel10.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel10.Location = new System.Drawing.Point(0, 46);
			this.panel10.Name = "panel10";
			this.panel10.Size = new System.Drawing.Size(932, 33);
			this.panel10.TabIndex = 6;
			// 
			// groupBox13
			// 
			this.groupBox13.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox13.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.compareWithCombo,
																					 this.label29,
																					 this.compareSnapShotCombo,
																					 this.label28});
			this.groupBox13.Location = new System.Drawing.Point(0, -4);
			this.groupBox13.Name = "groupBox13";
			this.groupBox13.Size = new System.Drawing.Size(940, 36);
			this.groupBox13.TabIndex = 4;
			this.groupBox13.TabStop = false;
			// 
			// compareWithCombo
			// 
			this.compareWithCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.compareWithCombo.Location = new System.Drawing.Point(472, 10);
			this.compareWithCombo.Name = "compareWithCombo";
			this.compareWithCombo.Size = new System.Drawing.Size(266, 21);
			this.compareWithCombo.TabIndex = 7;
			this.compareWithCombo.SelectedIndexChanged += new System.EventHandler(this.compareWithCombo_SelectedIndexChanged);
			// 
			// label29
			// 
			this.label29.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label29.Location = new System.Drawing.Point(370, 14);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(92, 14);
			this.label29.TabIndex = 6;
			this.label29.Text = "Compare snapshot:";
			// 
			// compareSnapShotCombo
			// 
			this.compareSnapShotCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.compareSnapShotCombo.Location = new System.Drawing.Point(94, 10);
			this.compareSnapShotCombo.Name = "compareSnapShotCombo";
			this.compareSnapShotCombo.Size = new System.Drawing.Size(266, 21);
			this.compareSnapShotCombo.TabIndex = 5;
			this.compareSnapShotCombo.SelectedIndexChanged += new System.EventHandler(this.compareSnapShotCombo_SelectedIndexChanged);
			// 
			// label28
			// 
			this.label28.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label28.Location = new System.Drawing.Point(6, 14);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(80, 14);
			this.label28.TabIndex = 4;
			this.label28.Text = "Show snapshot:";
			// 
			// barManager
			// 
			this.barManager.AlwaysShowFullMenus = true;
			this.barManager.BarStream = ((DevComponents.DotNetBar.DotNetBarStreamer)(resources.GetObject("barManager.BarStream")));
			this.barManager.BottomDockSite = this.barBottomDockSite;
			this.barManager.Images = this.toolBarImages;
			this.barManager.ImagesLarge = null;
			this.barManager.ImagesMedium = null;
			this.barManager.LeftDockSite = this.barLeftDockSite;
			this.barManager.ParentForm = this;
			this.barManager.RightDockSite = this.barRightDockSite;
			this.barManager.TopDockSite = this.barTopDockSite;
			this.barManager.ItemClick += new System.EventHandler(this.dotNetBarManager_ItemClick);
			// 
			// barBottomDockSite
			// 
			this.barBottomDockSite.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barBottomDockSite.Location = new System.Drawing.Point(0, 486);
			this.barBottomDockSite.Name = "barBottomDockSite";
			this.barBottomDockSite.Size = new System.Drawing.Size(932, 0);
			this.barBottomDockSite.TabIndex = 10;
			this.barBottomDockSite.TabStop = false;
			// 
			// barLeftDockSite
			// 
			this.barLeftDockSite.Dock = System.Windows.Forms.DockStyle.Left;
			this.barLeftDockSite.Location = new System.Drawing.Point(0, 46);
			this.barLeftDockSite.Name = "barLeftDockSite";
			this.barLeftDockSite.Size = new System.Drawing.Size(0, 440);
			this.barLeftDockSite.TabIndex = 7;
			this.barLeftDockSite.TabStop = false;
			// 
			// barRightDockSite
			// 
			this.barRightDockSite.Dock = System.Windows.Forms.DockStyle.Right;
			this.barRightDockSite.Location = new System.Drawing.Point(932, 46);
			this.barRightDockSite.Name = "barRightDockSite";
			this.barRightDockSite.Size = new System.Drawing.Size(0, 440);
			this.barRightDockSite.TabIndex = 8;
			this.barRightDockSite.TabStop = false;
			// 
			// barTopDockSite
			// 
			this.barTopDockSite.Dock = System.Windows.Forms.DockStyle.Top;
			this.barTopDockSite.Name = "barTopDockSite";
			this.barTopDockSite.Size = new System.Drawing.Size(932, 46);
			this.barTopDockSite.TabIndex = 9;
			this.barTopDockSite.TabStop = false;
			// 
			// ProfilerMainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(932, 486);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabControl,
																		  this.statusBar,
																		  this.panel10,
																		  this.barLeftDockSite,
																		  this.barRightDockSite,
																		  this.barTopDockSite,
																		  this.barBottomDockSite});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ProfilerMainForm";
			this.Text = ApplicationName;
			this.Load += new System.EventHandler(this.ProfilerMainForm_Load);
			this.tabControl.ResumeLayout(false);
			this.classesPage.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.classDetailsPage.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.groupBox12.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.callStacksUpDown)).EndInit();
			this.callStacksGroup.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.instanceDetailsPage.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.rootPathUpDown)).EndInit();
			this.groupBox8.ResumeLayout(false);
			this.panel8.ResumeLayout(false);
			this.groupBox9.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.panel9.ResumeLayout(false);
			this.callStacksPage.ResumeLayout(false);
			this.methodPanel.ResumeLayout(false);
			this.stackPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.allCallStacksUpDown)).EndInit();
			this.groupBox11.ResumeLayout(false);
			this.unmanagedPage.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox10.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.filterStatusPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numInstancesPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.totalSizePanel)).EndInit();
			this.panel10.ResumeLayout(false);
			this.groupBox13.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
