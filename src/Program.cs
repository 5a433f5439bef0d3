/*
 * Runs the profiler's main window on an STA thread, passing it the command-line arguments.
 */
using System;
using System.Windows.Forms;

namespace GaltaVan.NetMemProfiler
{
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			Application.Run(new ProfilerMainForm(args));
		}
	}
}
