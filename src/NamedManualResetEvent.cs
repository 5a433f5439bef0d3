/*
 * Wraps a Win32 named event as a WaitHandle, so managed code can wait on it while Set and Reset go
 * straight to Kernel32. The handle is assigned once, in the constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GaltaVan.NetMemProfiler
{
	internal sealed class NamedManualResetEvent : WaitHandle
	{		
		string name;

		[DllImport("Kernel32",CharSet=CharSet.Auto)]
		private static extern IntPtr CreateEvent(IntPtr lpEventAttributes,
			bool bManualReset,
			bool bInitialState,
			[MarshalAs(UnmanagedType.LPTStr)] string lpName);

		[DllImport("Kernel32")]
		private static extern bool SetEvent(IntPtr hEvent);

		[DllImport("Kernel32")]
		private static extern bool ResetEvent(IntPtr hEvent);
		
		public NamedManualResetEvent(string name)
		{
			this.name = name;

			// Manual-reset (true) means the event stays signaled until Reset is called, and it
			// starts non-signaled (false). Under Win32 rules, passing a name already in use opens
			// that existing event.
			this.Handle = CreateEvent(IntPtr.Zero,
				true,
				false,
				name);
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public void Set()
		{
			SetEvent(this.Handle);
		}

		public void Reset()
		{
			ResetEvent(this.Handle);
		}
	}
}
