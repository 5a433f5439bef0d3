/*
 * A wait box without title-bar buttons whose text callers set through Message. Its Cancel button
 * starts disabled, and AllowCancel enables it so a click or Escape closes the box with
 * DialogResult Cancel.
 */
namespace GaltaVan.NetMemProfiler.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Shown while the profiler starts, collects or stops.
	/// </summary>
	public class ProfilerWaitForm : Form
	{
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button cancelButton;

		public ProfilerWaitForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(12, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(336, 48);
			this.messageLabel.Text = "Please wait...";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Enabled = false;
			this.cancelButton.Location = new System.Drawing.Point(273, 66);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.Text = "Cancel";
			// 
			// ProfilerWaitForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(360, 101);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.messageLabel,
																		  this.cancelButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProfilerWaitForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ".NET Memory Profiler";
			this.ResumeLayout(false);
		}

		public string Message
		{
			get { return this.messageLabel.Text; }
			set { this.messageLabel.Text = value; }
		}

		public bool AllowCancel
		{
			get { return this.cancelButton.Enabled; }
			set { this.cancelButton.Enabled = value; }
		}
	}
}
