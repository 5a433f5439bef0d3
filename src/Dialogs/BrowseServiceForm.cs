/*
 * Fills a list with the name and display name of each service that ServiceController returns, and
 * enables OK only while exactly one row is selected. This lets callers read the selection
 * properties after OK. If listing fails, one error row is shown and the list is disabled, so OK
 * can never be enabled.
 */
namespace GaltaVan.NetMemProfiler.Dialogs
{
	using System;
	using System.Drawing;
	using System.ServiceProcess;
	using System.Windows.Forms;

	/// <summary>
	/// Lists the machine's services to pick the one to profile.
	/// </summary>
	public class BrowseServiceForm : DialogForm
	{
		private System.Windows.Forms.ListView serviceListView;
		private System.Windows.Forms.ColumnHeader nameColumn;
		private System.Windows.Forms.ColumnHeader displayNameColumn;

		public BrowseServiceForm() : base("Profile service", 460, 300)
		{
			InitializeComponent();
			this.okButton.Enabled = false;

			try
			{
				foreach (ServiceController service in ServiceController.GetServices())
				{
					this.serviceListView.Items.Add(new ListViewItem(new string[] { service.ServiceName, service.DisplayName }));
					// Each controller is closed as soon as its two strings are copied, releasing
					// its handle.
					service.Close();
				}
			}
			catch (Exception ex)
			{
				this.serviceListView.Items.Add(new ListViewItem(new string[] { "Failed to list services", ex.Message }));
				this.serviceListView.Enabled = false;
			}
		}

		private void InitializeComponent()
		{
			this.serviceListView = new System.Windows.Forms.ListView();
			this.nameColumn = new System.Windows.Forms.ColumnHeader();
			this.displayNameColumn = new System.Windows.Forms.ColumnHeader();
			// 
			// serviceListView
			// 
			this.serviceListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.nameColumn,
																							  this.displayNameColumn});
			this.serviceListView.FullRowSelect = true;
			this.serviceListView.HideSelection = false;
			this.serviceListView.Location = new System.Drawing.Point(12, 12);
			this.serviceListView.MultiSelect = false;
			this.serviceListView.Name = "serviceListView";
			this.serviceListView.Size = new System.Drawing.Size(436, 241);
			this.serviceListView.TabIndex = 0;
			this.serviceListView.View = System.Windows.Forms.View.Details;
			this.serviceListView.SelectedIndexChanged += new System.EventHandler(this.serviceListView_SelectedIndexChanged);
			// 
			// nameColumn
			// 
			this.nameColumn.Text = "Name";
			this.nameColumn.Width = 140;
			// 
			// displayNameColumn
			// 
			this.displayNameColumn.Text = "Display name";
			this.displayNameColumn.Width = 270;
			this.Controls.Add(this.serviceListView);
		}

		private void serviceListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.okButton.Enabled = this.serviceListView.SelectedItems.Count == 1;
		}

		public string SelectedServiceName
		{
			// Valid only while an item is selected; with no selection, indexing SelectedItems
			// throws.
			get { return this.serviceListView.SelectedItems[0].SubItems[0].Text; }
		}

		public string SelectedServiceDisplayName
		{
			get { return this.serviceListView.SelectedItems[0].SubItems[1].Text; }
		}
	}
}
