/*
 * Shows a fixed About dialog whose only visible button is OK, giving the program's name and the
 * version read from the assembly's own metadata.
 */
namespace GaltaVan.NetMemProfiler.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The program's name and version.
	/// </summary>
	public class AboutForm : DialogForm
	{
		private System.Windows.Forms.Label aboutLabel;

		public AboutForm() : base("About .NET Memory Profiler", 320, 100)
		{
			InitializeComponent();
			this.cancelButton.Visible = false;
			this.aboutLabel.Text = string.Format(".NET Memory Profiler\nVersion {0}",
				typeof(AboutForm).Assembly.GetName().Version);
		}

		private void InitializeComponent()
		{
			this.aboutLabel = new System.Windows.Forms.Label();
			// 
			// aboutLabel
			// 
			this.aboutLabel.Location = new System.Drawing.Point(12, 12);
			this.aboutLabel.Name = "aboutLabel";
			this.aboutLabel.Size = new System.Drawing.Size(296, 40);
			this.Controls.Add(this.aboutLabel);
		}
	}
}
