/*
 * Drives the main form and the settings dialog through their controls. Get reads private fields by
 * reflection, and Find locates menu or toolbar items by name so that PerformClick can raise them.
 * Modal windows are dismissed by a Windows Forms Timer that closes the last open form after 500
 * ms, so the click that opened them returns. The tests check an opened session's lists, status
 * text, filters, toolbar state and error paths, then the order of listed processes, and finally
 * that settings persist only on OK.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GaltaVan.NetMemProfiler.Dialogs;
using GaltaVan.Util;
using Xunit;

namespace GaltaVan.NetMemProfiler.Tests
{
	public class FormTests
	{
		private static T Get<T>(object form, string name)
		{
			// An unknown field name makes GetField return null and GetValue then throws, so
			// renaming a form field breaks the test here.
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private static ToolStripItem Find(ToolStripItemCollection items, string name)
		{
			foreach (ToolStripItem item in items)
			{
				if (item.Name == name)
					return item;
				ToolStripMenuItem menuItem = item as ToolStripMenuItem;
				// Depth-first: a submenu is searched before later siblings, and the first match
				// wins.
				ToolStripItem found = menuItem != null ? Find(menuItem.DropDownItems, name) : null;
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void MenuCommandsReachTheFormAndShowItsState()
		{
			string fileName = Profiling.SaveSession(Profiling.Heap, 2);
			using (ProfilerMainForm form = new ProfilerMainForm(new string[0]))
			{
				form.Show();
				form.OpenSessionFile(fileName);
				ListView classes = Get<ListView>(form, "classesListView");
				Assert.Equal(4, classes.Items.Count);
				Assert.Equal("Number of instances: 5 (+5)", Get<StatusBarPanel>(form, "numInstancesPanel").Text);

				ComboBox compareWith = Get<ComboBox>(form, "compareWithCombo");
				compareWith.SelectedIndex = 0;
				// Replace folds "(+0)" into "(-0)", so a zero difference passes with either sign.
				Assert.Equal("Number of instances: 5 (-0)", Get<StatusBarPanel>(form, "numInstancesPanel").Text.Replace("(+0)", "(-0)"));

				ToolStripMenuItem newOrRemoved = (ToolStripMenuItem)Find(form.MainMenuStrip.Items, "itemNewOrRemoved");
				newOrRemoved.PerformClick();
				Assert.Equal(3, classes.Items.Count);
				Assert.True(newOrRemoved.Checked);
				// Checking one filter clears the check on itemNoFilter.
				Assert.False(((ToolStripMenuItem)Find(form.MainMenuStrip.Items, "itemNoFilter")).Checked);

				Find(form.MainMenuStrip.Items, "itemPerSec").PerformClick();
				Assert.Equal("Allocs", Get<ColumnHeader>(form, "classesAllocsPerSecColumn").Text);

				// Not profiling: the toolbar's Stop and Collect are greyed like the menu's.
				ToolStrip toolbar = (ToolStrip)form.MainMenuStrip.Parent.Controls[0];
				Assert.False(Find(toolbar.Items, "itemStop").Enabled);
				Assert.False(Find(toolbar.Items, "itemCollect").Enabled);

				// Cancelling Profile application keeps the open session.
				Timer cancel = new Timer { Interval = 500 };
				// Stop comes first so each Start yields one tick, which closes the topmost form
				// (the modal window) from inside its message loop.
				cancel.Tick += (sender, e) => { cancel.Stop(); Application.OpenForms[Application.OpenForms.Count - 1].Close(); };
				cancel.Start();
				Find(toolbar.Items, "itemProfileApplication").PerformClick();
				Assert.Equal(3, classes.Items.Count);

				// A snapshot that can no longer be read leaves the shown one with its objects.
				int objects = Get<IntHashtable>(form, "currentObjects").Count;
				// Empties the session file with the truncate command, so the next snapshot cannot
				// be read from it.
				Process.Start("truncate", "-s 0 \"" + fileName + "\"").WaitForExit();
				cancel.Start();
				Get<ComboBox>(form, "compareSnapShotCombo").SelectedIndex = 1;
				Assert.Equal(objects, Get<IntHashtable>(form, "currentObjects").Count);

				// A manual that cannot be opened is reported.
				cancel.Start();
				Find(form.MainMenuStrip.Items, "itemManual").PerformClick();
				// Tick stops the timer, so Enabled being false proves a window opened and was
				// closed during the click.
				Assert.False(cancel.Enabled);
			}
			File.Delete(fileName);

			// A session file given at start that cannot be opened shows its message once.
			using (ProfilerMainForm form = new ProfilerMainForm(new string[] { "missing.prfsession" }))
			{
				int boxes = 0;
				Timer close = new Timer { Interval = 500 };
				close.Tick += (sender, e) =>
				{
					close.Stop();
					// Counts every form besides index 0 and closes them from the end, since
					// closing one shifts later indexes.
					boxes = Application.OpenForms.Count - 1;
					for (int i = Application.OpenForms.Count - 1; i > 0; i--)
						Application.OpenForms[i].Close();
				};
				close.Start();
				form.Show();
				Application.RaiseIdle(EventArgs.Empty);
				// Exactly one extra form must have been open, so a message shown twice fails.
				Assert.Equal(1, boxes);
			}
		}

		[Fact]
		public void ManagedProcessesAreListedFirst()
		{
			using (ProfilerMainForm form = new ProfilerMainForm(new string[0]))
			{
				ProcessInfo[] processes = (ProcessInfo[])typeof(ProfilerMainForm).GetMethod("GetProcesses", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(form, new object[] { false });

				int self = Array.FindIndex(processes, p => p.Pid == Process.GetCurrentProcess().Id);
				Assert.True(processes[self].IsDotNetProcess);
				// Every managed process must come before the first unmanaged one; if there is no
				// unmanaged process, FindIndex gives -1 and the assertion fails.
				Assert.True(Array.FindLastIndex(processes, p => p.IsDotNetProcess) < Array.FindIndex(processes, p => !p.IsDotNetProcess));
			}
		}

		[Fact]
		public void SettingsAreKeptOnlyOnOK()
		{
			// The original value is restored in finally, so later tests see it unchanged.
			bool setting = ProfilerSettings.EnableDelayedObjectCleanup;
			try
			{
				foreach (DialogResult result in new[] { DialogResult.Cancel, DialogResult.OK })
				{
					using (SettingsForm form = new SettingsForm())
					{
						form.Show();
						Get<CheckBox>(form, "delayedCleanupCheckBox").Checked = !setting;
						// Cancel runs first and must leave the value as it was; OK then must keep
						// the flipped checkbox.
						form.DialogResult = result;
						form.Close();
					}
					Assert.Equal(result == DialogResult.OK ? !setting : setting, ProfilerSettings.EnableDelayedObjectCleanup);
				}
			}
			finally
			{
				ProfilerSettings.EnableDelayedObjectCleanup = setting;
			}
		}
	}
}
