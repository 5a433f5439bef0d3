/*
 * Runs the main form's side of a profiling session: it reacts to profiler client events, collects
 * heap snapshots, saves them, and stops the profiler when the form closes. Client events can
 * arrive off the UI thread, so each handler re-posts itself to the form's thread before touching
 * controls. The shared currentWaitForm field links these parts: CollectHeapSnapshot shows it as a
 * modal dialog, and state-change events update its message or close it by setting DialogResult.
 */
using System;
using System.Threading;
using System.ServiceProcess;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using Thread = System.Threading.Thread;
using GaltaVan.NetMemProfiler.Dialogs;

namespace GaltaVan.NetMemProfiler
{
	public partial class ProfilerMainForm : System.Windows.Forms.Form
	{
		private void profilerClient_StateChanged(object source, ProfilerStateChangedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				// BeginInvoke queues the same handler on the UI thread and does not wait for it,
				// so the return keeps the rest of the body from running on the caller's thread.
				BeginInvoke(new ProfilerStateChangedEventHandler(profilerClient_StateChanged), new object[] {source, e});
				return;
			}

			if (e.State == ProfilerState.Stopped)
			{
				if (currentWaitForm != null)
				{
					// Setting DialogResult on a form shown with ShowDialog closes it, which lets
					// the blocked ShowDialog call in CollectHeapSnapshot return.
					currentWaitForm.DialogResult = DialogResult.OK;
				}

				if (e.StateInfo != null)
				{
					System.Windows.Forms.MessageBox.Show(this, e.StateInfo, ApplicationName);
				}
			}
			else if (currentWaitForm != null)
			{
				// Cancel is turned off for every state here, and only the WaitingForConnect case
				// turns it back on below.
				currentWaitForm.AllowCancel = false;
				switch (e.State)
				{
					case ProfilerState.StartingService:
						currentWaitForm.Message = "Starting service: " + e.StateInfo;
						break;

					case ProfilerState.StoppingService:
						currentWaitForm.Message = "Stopping service: " + e.StateInfo;
						break;

					case ProfilerState.StartingApplication:
						currentWaitForm.Message = "Starting application: " + e.StateInfo;
						break;

					case ProfilerState.WaitingForConnect:
						switch (profilingType)
						{
							case ProfilingType.Application:
							case ProfilingType.Service:
								currentWaitForm.Message = "Waiting for profiled process to start.";
								break;
							case ProfilingType.IIS:
								currentWaitForm.Message = "Waiting for profiled process to start.\nNOTE! You will have to request an ASP.NET page to start the ASP.NET process";
								break;
						}

						currentWaitForm.AllowCancel = true;
						break;

					case ProfilerState.Stopping:
						currentWaitForm.Message = "Stopping profiler.";
						break;

					case ProfilerState.Collecting:
						currentWaitForm.Message = "Collecting heap snapshot.";
						break;

					case ProfilerState.Running:
						// Reaching Running ends the wait the same way a stop does.
						currentWaitForm.DialogResult = DialogResult.OK;
						break;
				}
			}
		}

		private void profilerClient_EvaluationErrorOccured(object source, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new EventHandler(profilerClient_EvaluationErrorOccured), new object[] {source, e});
				return;
			}
			System.Windows.Forms.MessageBox.Show(this, "An error has occured while evaluating static fields. " +
				"This error probably occurs because of a bug in the .NET Framework. " +
				"All identification of roots has been cancelled for this profiler session.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void profilerClient_ModuleUnloaded(object source, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new EventHandler(profilerClient_ModuleUnloaded), new object[] {source, e});
				return;
			}

			System.Windows.Forms.MessageBox.Show(this, "A module has been unloaded (due to an application domain being stopped). " +
				"Because of an error in the .NET Framework no static fields will be identified for newly loaded classes.", ApplicationName, 
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void CollectHeapSnapshot()
		{
			// The field is set before collection starts so that state events raised during
			// collection can find the form, update its message and close it.
			using (currentWaitForm = new ProfilerWaitForm())
			{
				// Clear the details viewer, so the user won't 
				// accidentally click on an old list item.
				ClearDetailsHistory();

				profilerClient.CollectHeapSnapshot(new EventHandler(CollectFinished));
				// This blocks until a state handler sets DialogResult on the wait form.
				currentWaitForm.ShowDialog(this);
			}

			// Clearing the field after disposal means later events see null and leave the disposed
			// form alone.
			currentWaitForm = null;
			try
			{
				UpdateUI();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (this.Profiling)
			{
				bool stop = StopProfiler();

				if (!stop)
				{
					// If StopProfiler returns false, closing is cancelled and the profiler keeps
					// running.
					e.Cancel = true;
				}
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			ResetProfiler();
		}

		private void SaveSnapShot(SnapShotData snapShotData, ICollection objects)
		{
			// Check if this is a file without the new file format.
			if (profilerSessionFile != null && profilerSessionFile.CanWriteSnapShot(snapShotData))
			{
				// While the client is collecting, the save is skipped completely.
				if (profilerClient == null || !profilerClient.IsCollecting)
				{
					using (SnapShotNameForm snapShotForm = new SnapShotNameForm())
					{
						snapShotForm.SnapShotName = snapShotData.Name;
						DialogResult result = snapShotForm.ShowDialog(this);
						if (result == DialogResult.OK)
						{
							// The name and the write are applied only on OK; after a cancel,
							// UpdateUI still runs but nothing is written.
							snapShotData.Name = snapShotForm.SnapShotName;
							profilerSessionFile.WriteSnapShot(snapShotData, objects);
							UpdateSnapShotCombos();
						}
					}

					UpdateUI();
				}
			}
		}
	}
}
