/*
 * Edits the two ProfilerSettings flags. The check boxes are loaded from them when the dialog is
 * built and written back only when it closes with OK, so Cancel or Escape leaves the settings
 * unchanged.
 */
namespace GaltaVan.NetMemProfiler.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The profiler settings, kept by <see cref="ProfilerSettings"/> when OK is chosen.
	/// </summary>
	public class SettingsForm : DialogForm
	{
		private System.Windows.Forms.CheckBox rootIdentificationCheckBox;
		private System.Windows.Forms.CheckBox delayedCleanupCheckBox;

		public SettingsForm() : base("Settings", 360, 110)
		{
			InitializeComponent();
			this.rootIdentificationCheckBox.Checked = ProfilerSettings.EnableRootIdentification;
			this.delayedCleanupCheckBox.Checked = ProfilerSettings.EnableDelayedObjectCleanup;
		}

		private void InitializeComponent()
		{
			this.rootIdentificationCheckBox = new System.Windows.Forms.CheckBox();
			this.delayedCleanupCheckBox = new System.Windows.Forms.CheckBox();
			// 
			// rootIdentificationCheckBox
			// 
			this.rootIdentificationCheckBox.Location = new System.Drawing.Point(12, 12);
			this.rootIdentificationCheckBox.Name = "rootIdentificationCheckBox";
			this.rootIdentificationCheckBox.Size = new System.Drawing.Size(336, 20);
			this.rootIdentificationCheckBox.TabIndex = 0;
			this.rootIdentificationCheckBox.Text = "Identify roots (static fields, arguments and locals)";
			// 
			// delayedCleanupCheckBox
			// 
			this.delayedCleanupCheckBox.Location = new System.Drawing.Point(12, 38);
			this.delayedCleanupCheckBox.Name = "delayedCleanupCheckBox";
			this.delayedCleanupCheckBox.Size = new System.Drawing.Size(336, 20);
			this.delayedCleanupCheckBox.TabIndex = 1;
			this.delayedCleanupCheckBox.Text = "Delayed object cleanup";
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.rootIdentificationCheckBox,
																		  this.delayedCleanupCheckBox});
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// DialogResult is final by the time OnClosed runs, so this check tells how the dialog
			// was closed.
			if (this.DialogResult == DialogResult.OK)
			{
				ProfilerSettings.EnableRootIdentification = this.rootIdentificationCheckBox.Checked;
				ProfilerSettings.EnableDelayedObjectCleanup = this.delayedCleanupCheckBox.Checked;
			}
		}
	}
}
