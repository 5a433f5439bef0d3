namespace GaltaVan.NetMemProfiler.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Tells the state of the evaluation: result 2 is an evaluation that runs until its end (continue or cancel),
	/// result 0 an evaluation that is over (only close, which answers Cancel).
	/// </summary>
	public class EvaluationForm : DialogForm
	{
		private System.Windows.Forms.Label evaluationLabel;

		public EvaluationForm(int result, DateTime evaluationEnd) : base("Evaluation", 360, 100)
		{
			InitializeComponent();
			if (result == 2)
			{
				this.evaluationLabel.Text = string.Format("This is an evaluation version of .NET Memory Profiler. The evaluation runs until {0:D}.", evaluationEnd);
				this.okButton.Text = "Continue";
			}
			else
			{
				this.evaluationLabel.Text = "The evaluation period of .NET Memory Profiler is over. The profiler cannot be started.";
				this.okButton.Visible = false;
				this.cancelButton.Text = "Close";
				this.AcceptButton = this.cancelButton;
			}
		}

		private void InitializeComponent()
		{
			this.evaluationLabel = new System.Windows.Forms.Label();
			// 
			// evaluationLabel
			// 
			this.evaluationLabel.Location = new System.Drawing.Point(12, 12);
			this.evaluationLabel.Name = "evaluationLabel";
			this.evaluationLabel.Size = new System.Drawing.Size(336, 40);
			this.Controls.Add(this.evaluationLabel);
		}
	}
}
