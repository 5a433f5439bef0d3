/*
 * Base for fixed, centred dialogs whose OK and Cancel buttons answer Enter and Escape; the
 * constructor's size places both buttons.
 */
namespace GaltaVan.NetMemProfiler.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// A fixed dialog with OK and Cancel in its lower right corner; the dialogs add their controls above them.
	/// </summary>
	public class DialogForm : Form
	{
		protected System.Windows.Forms.Button okButton;
		protected System.Windows.Forms.Button cancelButton;

		protected DialogForm(string title, int width, int height)
		{
			InitializeComponent();
			this.Text = title;
			this.ClientSize = new System.Drawing.Size(width, height);
			// With width 320 and height 100, OK lands at (158, 65) and Cancel at (239, 65): two
			// 75-wide buttons, 6 apart and 6 from the right edge.
			this.okButton.Location = new System.Drawing.Point(width - 162, height - 35);
			this.cancelButton.Location = new System.Drawing.Point(width - 81, height - 35);
		}

		private void InitializeComponent()
		{
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 100;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 101;
			this.cancelButton.Text = "Cancel";
			// 
			// DialogForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.okButton,
																		  this.cancelButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
