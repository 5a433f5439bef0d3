namespace GaltaVan.NetMemProfiler.Dialogs
{
	/// <summary>
	/// Asks for the arguments the profiled application is started with.
	/// </summary>
	public class ArgumentsForm : TextInputForm
	{
		public ArgumentsForm() : base("Program arguments", "Arguments of the profiled application:")
		{
		}

		public string Arguments
		{
			get { return this.textBox.Text; }
			set { this.textBox.Text = value; }
		}
	}
}
