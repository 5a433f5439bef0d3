namespace GaltaVan.NetMemProfiler.Dialogs
{
	/// <summary>
	/// Asks for the name a snapshot is saved under.
	/// </summary>
	public class SnapShotNameForm : TextInputForm
	{
		public SnapShotNameForm() : base("Save snapshot", "Snapshot name:")
		{
		}

		public string SnapShotName
		{
			get { return this.textBox.Text; }
			set { this.textBox.Text = value; }
		}
	}
}
