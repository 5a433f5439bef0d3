using System;
using System.Diagnostics;
using System.IO;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// Represents process information for a process that can be profiled.
	/// </summary>
	public class ProcessInfo
	{
		Process process;
		string name;
		int pid;
		bool profiledProcess;
		bool dotNetProcess;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProcessInfo"/> class.
		/// </summary>
		/// <param name="process">The process.</param>
		/// <param name="profiledProcess">Whether the process is loaded with the
		/// profiler DLL.</param>
		/// <param name="dotNetProcess">Whether the process is a .NET process</param>
		internal ProcessInfo(Process process, bool profiledProcess, bool dotNetProcess)
		{
			this.process = process;
			this.profiledProcess = profiledProcess;
			this.dotNetProcess = dotNetProcess;
			// Name and Pid are copied once here, so they stay readable after Dispose; a null
			// process throws on this line.
			name = process.ProcessName;
			pid = process.Id;

		}

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
		{
			get { return name; }
		}

        /// <summary>
        /// Gets the PID.
        /// </summary>
        /// <value>The PID.</value>
        public int Pid
		{
			get { return pid; }
		}

		/// <summary>
		/// Gets the handle of the process.
		/// </summary>
		public IntPtr Handle
		{
			// Unlike Name and Pid, the handle is read from the Process on every access, so it
			// depends on the Process not having been disposed.
			get { return  process.Handle; }
		}
	
        /// <summary>
        /// Gets a value indicating whether this process is profiled process.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is profiled process; otherwise, <c>false</c>.
        /// </value>
        public bool IsProfiledProcess
		{
			get { return profiledProcess; }
		}

        /// <summary>
        /// Gets a value indicating whether this instance is .NET process.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is .NET process; otherwise, <c>false</c>.
        /// </value>
        public bool IsDotNetProcess
		{
			get { return dotNetProcess; }
		}

        /// <summary>
        /// Gets the process.
        /// </summary>
        /// <value>The process.</value>
        public Process Process
		{
			get { return process; }
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{
			// Releases the wrapped Process; that same instance is exposed through the Process
			// property, so callers holding it share its disposal.
			process.Dispose();
		}

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
		{
			// The profiled check comes first, so a profiled .NET process reads as profiled, e.g.
			// "Profiled process [app, PID:1234]".
			if(profiledProcess)
			{
				return string.Format("Profiled process [{0}, PID:{1}]", Path.GetFileName(Name), Pid);
			}
			if(dotNetProcess)
			{
				return string.Format(".NET process [{0}, PID:{1}]", Path.GetFileName(Name), Pid);
			} 
			else
			{
				return string.Format("Unmanaged process [{0}, PID:{1}]", Path.GetFileName(Name), Pid);
			}
		}
	}
}
