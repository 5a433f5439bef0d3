/*
 * Base for one-line text prompts: the constructor sets the title and prompt, and subclasses expose
 * the protected text box as a typed property.
 */
namespace GaltaVan.NetMemProfiler.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// A dialog that asks for one line of text.
	/// </summary>
	public class TextInputForm : DialogForm
	{
		private System.Windows.Forms.Label promptLabel;
		protected System.Windows.Forms.TextBox textBox;

		protected TextInputForm(string title, string prompt) : base(title, 400, 99)
		{
			InitializeComponent();
			this.promptLabel.Text = prompt;
		}

		private void InitializeComponent()
		{
			this.promptLabel = new System.Windows.Forms.Label();
			this.textBox = new System.Windows.Forms.TextBox();
			// 
			// promptLabel
			// 
			this.promptLabel.Location = new System.Drawing.Point(12, 12);
			this.promptLabel.Name = "promptLabel";
			this.promptLabel.Size = new System.Drawing.Size(376, 16);
			// 
			// textBox
			// 
			this.textBox.Location = new System.Drawing.Point(12, 32);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(376, 20);
			this.textBox.TabIndex = 0;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.promptLabel,
																		  this.textBox});
		}
	}
}
