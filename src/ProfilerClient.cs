/*
 * Drives a profiling session from start to stop. Start runs Run on a background thread, which
 * creates a uniquely named pipe, launches the application or restarts the services with profiling
 * variables in their environment, waits for the connection, and then loops in ReadReports,
 * dispatching each report to the session or to the snapshot being collected. CollectHeapSnapshot
 * sends its request on the caller's thread, and the reader thread fills the collecting snapshot
 * until the finish report swaps it in as current. Service environments changed in the registry are
 * restored on stop, Dispose or CleanUpRegistry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.ServiceProcess;
using System.Threading;

using Microsoft.Win32;

using GaltaVan.Util;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// The client side of the profiler. It starts the application, or the services, with the profiler enabled
	/// in their environment, talks to the profiler in the profiled process over a named pipe with the codes of
	/// <see cref="ProfilerCmd"/> and <see cref="ProfilerReportCmd"/>, and builds the heap snapshots from its reports.
	/// The events are raised from the client's worker threads.
	/// </summary>
	public class ProfilerClient : IDisposable
	{
		/// <summary>
		/// These names are set, with the pipe name and the option flags as values, in the profiled
		/// process's environment.
		/// </summary>
		internal const string ChannelVariable = "NETMEMPROFILER_CHANNEL";
		internal const string RootIdentificationVariable = "NETMEMPROFILER_ROOTIDENTIFICATION";
		internal const string DelayedObjectCleanupVariable = "NETMEMPROFILER_DELAYEDOBJECTCLEANUP";

		private const string ServicesKeyName = @"SYSTEM\CurrentControlSet\Services\";
		/// <summary>
		/// Under the current user's profiler key, each value is named after a service and holds
		/// that service's Environment as it was before profiling changed it.
		/// </summary>
		private const string SavedEnvironmentsKeyName = ProfilerSettings.BaseKeyName + @"\ServiceEnvironments";
		private static readonly string[] IISServiceNames = { "IISADMIN", "W3SVC" };
		/// <summary>
		/// Limit for each wait on a service status and for the memory regions answer.
		/// </summary>
		private static readonly TimeSpan AnswerTimeout = TimeSpan.FromSeconds( 30 );

		ProfilingType profilingType;
		ProfilerSession session;
		string name;
		string arguments;

		NamedPipeServerStream pipe;
		BinaryReader reader;
		BinaryWriter writer;
		CancellationTokenSource cancelSource = new CancellationTokenSource();
		Process profiledProcess;
		string[] serviceNames;

		bool isStarted;
		bool isCollecting;
		bool isStopping;
		bool isStopped;

		/// <summary>
		/// Both snapshots start as Empty, so the first collection has a snapshot to build from and
		/// one to shift into previousSnapShot.
		/// </summary>
		SnapShotData currentSnapShot = SnapShotData.Empty;
		SnapShotData previousSnapShot = SnapShotData.Empty;
		IntHashtable currentObjects = new IntHashtable();
		IntHashtable previousObjects = new IntHashtable();

		/// <summary>
		/// Filled by the reader thread between CollectHeapSnapshot and the CollectFinished report.
		/// Root reports find their object by number in collectingObjects, so an object's ObjectInfo
		/// report must come before its root reports, or the lookup yields null.
		/// </summary>
		SnapShotData collectingSnapShot;
		IntHashtable collectingObjects;
		EventHandler collectFinished;
		MemoryRegion[] memoryRegions = new MemoryRegion[0];
		/// <summary>
		/// Set by the reader thread when a MemoryRegions report arrives, which releases the caller
		/// waiting in GetMemoryRegions.
		/// </summary>
		ManualResetEvent memoryRegionsReceived = new ManualResetEvent( false );
		/// <summary>
		/// Measures run time between snapshots. It is stopped while a snapshot is collected, and
		/// its elapsed total is stored in that snapshot.
		/// </summary>
		Stopwatch runtime = new Stopwatch();

		public event EventHandler ApplicationTerminated;
		public event EventHandler ConnectionLost;
		public event EventHandler EvaluationErrorOccured;
		public event EventHandler ModuleUnloaded;
		public event ProfilerStateChangedEventHandler ProfilerStateChanged;

		/// <param name="name">The application's file name, or the service's name.</param>
		public ProfilerClient( ProfilingType profilingType, ProfilerSession session, string name, string arguments )
		{
			this.profilingType = profilingType;
			this.session = session;
			this.name = name;
			this.arguments = arguments;
		}

		#region Starting and stopping

		/// <summary>
		/// Starts the profiled process; the states that follow are told by <see cref="ProfilerStateChanged"/>,
		/// up to Running, or Stopped with the reason when profiling could not start.
		/// </summary>
		public void Start()
		{
			Thread thread = new Thread( new ThreadStart( Run ) );
			thread.IsBackground = true;
			thread.Start();
		}

		private void Run()
		{
			try
			{
				// A new GUID in the pipe name keeps concurrent sessions apart. A single instance
				// and asynchronous mode allow the cancellable wait below.
				string channelName = "NetMemProfiler" + Guid.NewGuid().ToString( "N" );
				pipe = new NamedPipeServerStream( channelName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );

				// Each entry is NAME=value. COR_ENABLE_PROFILING and COR_PROFILER make the CLR
				// load the named profiler, and the other variables pass it the pipe name and
				// options.
				string[] environment = new string[] {
					"COR_ENABLE_PROFILING=1",
					"COR_PROFILER=ProfilerCallBack.ProfilerCallBack",
					ChannelVariable + "=" + channelName,
					RootIdentificationVariable + "=" + (ProfilerSettings.EnableRootIdentification ? "1" : "0"),
					DelayedObjectCleanupVariable + "=" + (ProfilerSettings.EnableDelayedObjectCleanup ? "1" : "0") };

				if( profilingType == ProfilingType.Application )
					StartApplication( environment );
				else
					StartServices( profilingType == ProfilingType.IIS ? IISServiceNames : new string[] { name }, environment );

				OnStateChanged( ProfilerState.WaitingForConnect, null );

				// Waits in 250 ms slices, so a launched application that exits before connecting
				// ends the wait with an error. For services profiledProcess is null, so only
				// Cancel ends the wait.
				System.Threading.Tasks.Task connected = pipe.WaitForConnectionAsync( cancelSource.Token );
				while( !connected.Wait( 250 ) )
				{
					if( profiledProcess != null && profiledProcess.HasExited )
						throw new ProfilerException( "The application exited before the profiler connected." );
				}

				reader = new BinaryReader( pipe );
				writer = new BinaryWriter( pipe );

				// The first report must be ProfilerConnected followed by the process id. For
				// services, this id is how the profiled process is found.
				if( reader.ReadInt16() != ProfilerReportCmd.ProfilerConnected )
					throw new ProfilerException( "Unexpected report from the profiled process." );

				int pid = reader.ReadInt32();
				if( profiledProcess == null || profiledProcess.Id != pid )
					profiledProcess = Process.GetProcessById( pid );

				isStarted = true;
				runtime.Start();
			}
			catch( Exception e )
			{
				// After Cancel the failure is expected and Cancel has already disposed, so no
				// Stopped state is reported.
				if( !cancelSource.IsCancellationRequested )
				{
					Dispose();
					OnStateChanged( ProfilerState.Stopped, "Failed to start profiling: " + e.GetBaseException().Message );
				}
				return;
			}

			OnStateChanged( ProfilerState.Running, null );
			ReadReports();
		}

		private void StartApplication( string[] environment )
		{
			OnStateChanged( ProfilerState.StartingApplication, name );

			ProcessStartInfo startInfo = new ProcessStartInfo( name, arguments );
			startInfo.UseShellExecute = false;
			// The working directory is the application's own folder, resolved against the current
			// directory when name is relative.
			startInfo.WorkingDirectory = Path.GetDirectoryName( Path.GetFullPath( name ) );
			foreach( string variable in environment )
			{
				// Splits at the first '=' only, so a value may itself contain '='.
				int index = variable.IndexOf( '=' );
				startInfo.EnvironmentVariables[variable.Substring( 0, index )] = variable.Substring( index + 1 );
			}

			profiledProcess = Process.Start( startInfo );
		}

		/// <summary>
		/// Puts the profiler's variables into the services' environment, then restarts them.
		/// </summary>
		private void StartServices( string[] serviceNames, string[] environment )
		{
			this.serviceNames = serviceNames;

			foreach( string serviceName in serviceNames )
				SetServiceEnvironment( serviceName, environment );

			// Services are stopped in reverse order and started in the given order. For IIS, W3SVC
			// is stopped before IISADMIN, and IISADMIN is started first.
			for( int i = serviceNames.Length; --i >= 0; )
				StopService( serviceNames[i] );

			foreach( string serviceName in serviceNames )
				StartService( serviceName );
		}

		/// <summary>
		/// Stops profiling on a worker thread: the profiler is disconnected, and the application terminated, or
		/// the services restarted, when <paramref name="terminate"/> is set. Stopped is told when done.
		/// </summary>
		public void Stop( bool terminate )
		{
			// Set on the caller's thread so that IsStopping is true at once, before the worker
			// runs.
			isStopping = true;
			OnStateChanged( ProfilerState.Stopping, null );

			Thread thread = new Thread( delegate() { StopProfiling( terminate ); } );
			thread.IsBackground = true;
			thread.Start();
		}

		private void StopProfiling( bool terminate )
		{
			string stateInfo = null;
			try
			{
				// Set before the pipe closes, so that the reader thread, failing on the closed
				// pipe, returns from EndProfiling without raising ConnectionLost.
				isStopped = true;
				isStarted = false;
				try
				{
					// Sending fails if the process has already ended. That failure is ignored so
					// the rest of the cleanup still runs.
					Send( ProfilerCmd.Disconnect );
				}
				catch( ProfilerException )
				{
				}
				ClosePipe();

				if( profilingType == ProfilingType.Application )
				{
					if( terminate && !profiledProcess.HasExited )
						profiledProcess.Kill();
				}
				else
				{
					// The names are taken before RestoreServices clears serviceNames, so the
					// services restart with their restored environment.
					string[] restartedServices = this.serviceNames;
					RestoreServices();

					if( terminate && restartedServices != null )
					{
						for( int i = restartedServices.Length; --i >= 0; )
							StopService( restartedServices[i] );
						foreach( string serviceName in restartedServices )
							StartService( serviceName );
					}
				}
			}
			catch( Exception e )
			{
				stateInfo = "Failed to stop profiling: " + e.Message;
			}

			isStopping = false;
			OnStateChanged( ProfilerState.Stopped, stateInfo );
		}

		/// <summary>
		/// Gives up waiting for the profiled process: a started application is terminated.
		/// </summary>
		public void Cancel()
		{
			// Cancelling first makes the failing connection wait in Run return without reporting
			// Stopped.
			cancelSource.Cancel();
			if( profilingType == ProfilingType.Application && profiledProcess != null && !profiledProcess.HasExited )
				profiledProcess.Kill();
			Dispose();
		}

		public void Dispose()
		{
			isStopped = true;
			isStarted = false;
			ClosePipe();
			RestoreServices();
		}

		private void ClosePipe()
		{
			// Locks on the same object as Send, so the pipe is not disposed while a command is
			// being written.
			lock( this )
			{
				if( pipe != null )
					pipe.Dispose();
				pipe = null;
			}
		}

		#endregion

		#region Services

		private void StopService( string serviceName )
		{
			using( ServiceController service = new ServiceController( serviceName ) )
			{
				if( service.Status != ServiceControllerStatus.Stopped )
				{
					OnStateChanged( ProfilerState.StoppingService, service.DisplayName );
					service.Stop();
					service.WaitForStatus( ServiceControllerStatus.Stopped, AnswerTimeout );
				}
			}
		}

		private void StartService( string serviceName )
		{
			using( ServiceController service = new ServiceController( serviceName ) )
			{
				OnStateChanged( ProfilerState.StartingService, service.DisplayName );
				service.Start();
				service.WaitForStatus( ServiceControllerStatus.Running, AnswerTimeout );
			}
		}

		/// <summary>
		/// Adds the profiler's variables to the service's Environment value. The value it had is kept
		/// under the profiler's own key first, so that <see cref="CleanUpRegistry"/> can restore it after a crash.
		/// </summary>
		private static void SetServiceEnvironment( string serviceName, string[] environment )
		{
			using( RegistryKey key = Registry.LocalMachine.OpenSubKey( ServicesKeyName + serviceName, true ) )
			using( RegistryKey savedKey = Registry.CurrentUser.CreateSubKey( SavedEnvironmentsKeyName ) )
			{
				// A missing Environment value counts as empty. An existing saved value is never
				// overwritten, so a second call before restoring keeps the first saved
				// environment.
				string[] serviceEnvironment = (string[]) key.GetValue( "Environment", new string[0] );

				if( savedKey.GetValue( serviceName ) == null )
					savedKey.SetValue( serviceName, serviceEnvironment, RegistryValueKind.MultiString );

				string[] newEnvironment = new string[serviceEnvironment.Length + environment.Length];
				serviceEnvironment.CopyTo( newEnvironment, 0 );
				environment.CopyTo( newEnvironment, serviceEnvironment.Length );
				key.SetValue( "Environment", newEnvironment, RegistryValueKind.MultiString );
			}
		}

		private static void RestoreServiceEnvironment( RegistryKey savedKey, string serviceName )
		{
			string[] serviceEnvironment = (string[]) savedKey.GetValue( serviceName );

			using( RegistryKey key = Registry.LocalMachine.OpenSubKey( ServicesKeyName + serviceName, true ) )
			{
				if( key != null )
				{
					// An empty saved environment means the service had none, so the value is
					// deleted rather than set to an empty list.
					if( serviceEnvironment.Length > 0 )
						key.SetValue( "Environment", serviceEnvironment, RegistryValueKind.MultiString );
					else
						key.DeleteValue( "Environment", false );
				}
			}
			// Deleting the saved value marks the service as restored, so CleanUpRegistry leaves it
			// alone.
			savedKey.DeleteValue( serviceName, false );
		}

		private void RestoreServices()
		{
			if( serviceNames == null )
				return;

			using( RegistryKey savedKey = Registry.CurrentUser.OpenSubKey( SavedEnvironmentsKeyName, true ) )
			{
				foreach( string serviceName in serviceNames )
				{
					if( savedKey != null && savedKey.GetValue( serviceName ) != null )
						RestoreServiceEnvironment( savedKey, serviceName );
				}
			}
			// Clearing the names makes any later call, such as Dispose after StopProfiling, do
			// nothing.
			serviceNames = null;
		}

		/// <summary>
		/// Restores the services' environment that a profiler session which did not end left changed.
		/// </summary>
		public static void CleanUpRegistry()
		{
			using( RegistryKey savedKey = Registry.CurrentUser.OpenSubKey( SavedEnvironmentsKeyName, true ) )
			{
				if( savedKey != null )
				{
					// Restores every service that has a saved value, whatever session saved it.
					foreach( string serviceName in savedKey.GetValueNames() )
						RestoreServiceEnvironment( savedKey, serviceName );
				}
			}
		}

		#endregion

		#region Communication

		private void Send( short cmd )
		{
			try
			{
				// The lock keeps commands from different threads from interleaving on the pipe.
				// Any failure, including a null writer before the connection, is wrapped in
				// ProfilerException.
				lock( this )
				{
					writer.Write( cmd );
					writer.Flush();
				}
			}
			catch( Exception e )
			{
				throw new ProfilerException( "Failed to communicate with the profiled process.", e );
			}
		}

		private void OnStateChanged( ProfilerState state, string stateInfo )
		{
			if( ProfilerStateChanged != null )
				ProfilerStateChanged( this, new ProfilerStateChangedEventArgs( state, stateInfo ) );
		}

		private void Raise( EventHandler handler )
		{
			if( handler != null )
				handler( this, EventArgs.Empty );
		}

		private void ReadReports()
		{
			try
			{
				short cmd;
				// Runs until the Disconnect report. A read error or an unknown code ends the loop
				// and counts as a lost connection.
				while( (cmd = reader.ReadInt16()) != ProfilerReportCmd.Disconnect )
					HandleReport( cmd );

				EndProfiling( ApplicationTerminated );
			}
			catch( Exception )
			{
				EndProfiling( ConnectionLost );
			}
		}

		private void HandleReport( short cmd )
		{
			switch( cmd )
			{
				case ProfilerReportCmd.NewClass:
					session.AddStaticClassInfo( new StaticClassInfo( reader ) );
					break;
				case ProfilerReportCmd.NewMethod:
					session.AddMethodInfo( new MethodInfo( reader, session ) );
					break;
				case ProfilerReportCmd.NewCallStack:
					IntPtr stackId = (IntPtr) reader.ReadInt32();
					session.AddCallStack( stackId, new CallStack( reader ) );
					break;
				case ProfilerReportCmd.NewStaticField:
					session.AddStaticField( new StaticField( reader, session ) );
					break;
				case ProfilerReportCmd.ClassCallStack:
					// Reads two ids, an instance count and a byte count; C# evaluates arguments
					// left to right, so this order matches the stream.
					collectingSnapShot.AddClassCallStack( (IntPtr) reader.ReadInt32(), (IntPtr) reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt64() );
					break;
				case ProfilerReportCmd.ObjectInfo:
					ObjectInfo objInfo = new ObjectInfo( reader );
					// Keyed by object number so that root reports and FinishCollect can find the
					// object.
					collectingObjects[(int) objInfo.ObjectNo] = objInfo;
					collectingSnapShot.AddInstance( objInfo );
					break;
				case ProfilerReportCmd.RootReferences:
					((ObjectInfo) collectingObjects[reader.ReadInt32()]).AddRootReferee();
					break;
				case ProfilerReportCmd.StaticRootReference:
					AddIdentifiedRootReferee( RootType.StaticField );
					break;
				case ProfilerReportCmd.ArgumentRootReference:
					AddIdentifiedRootReferee( RootType.Argument );
					break;
				case ProfilerReportCmd.LocalRootReference:
					AddIdentifiedRootReferee( RootType.Local );
					break;
				case ProfilerReportCmd.MemoryRegions:
					ReadMemoryRegions();
					break;
				case ProfilerReportCmd.CollectFinished:
					FinishCollect( reader.ReadInt32() );
					break;
				case ProfilerReportCmd.UnloadedModule:
					Raise( ModuleUnloaded );
					break;
				case ProfilerReportCmd.EvaluationError:
					Raise( EvaluationErrorOccured );
					break;
				default:
					throw new ProfilerException( "Unknown report from the profiled process: " + cmd );
			}
		}

		private void AddIdentifiedRootReferee( RootType rootType )
		{
			ObjectInfo objInfo = (ObjectInfo) collectingObjects[reader.ReadInt32()];
			// The report holds the object number followed by an id, which is passed with the root
			// type to RootReferee.
			objInfo.AddIdentifiedRootReferee( new RootReferee( rootType, (IntPtr) reader.ReadInt32(), session ) );
		}

		private void ReadMemoryRegions()
		{
			MemoryRegion[] regions = new MemoryRegion[reader.ReadInt32()];
			for( int i = 0; i < regions.Length; i++ )
			{
				MemoryShare share = (MemoryShare) reader.ReadInt32();
				MemoryType type = (MemoryType) reader.ReadInt32();
				uint startAddress = reader.ReadUInt32();
				uint length = reader.ReadUInt32();
				string fileName = reader.ReadString();
				// An empty file name is stored as null. The Boolean that ends each entry is read
				// last, after the file name.
				regions[i] = new MemoryRegion( share, type, startAddress, length, fileName.Length > 0 ? fileName : null, reader.ReadBoolean() );
			}
			memoryRegions = regions;
			memoryRegionsReceived.Set();
		}

		private void EndProfiling( EventHandler handler )
		{
			// If the connection ends during a collection, the pending collectFinished callback is
			// called instead of the event, so its caller is not left waiting.
			bool wasCollecting = isCollecting;

			isStarted = false;
			isCollecting = false;

			// After Stop or Cancel the end is expected, so nothing is raised.
			if( isStopped )
				return;

			Dispose();

			if( wasCollecting )
				collectFinished( this, EventArgs.Empty );
			else
				Raise( handler );
		}

		/// <summary>
		/// Returns the memory that the profiler itself uses in the profiled process.
		/// </summary>
		public MemoryRegion[] GetMemoryRegions()
		{
			// Reset before sending, so an earlier answer cannot satisfy this wait.
			memoryRegionsReceived.Reset();
			Send( ProfilerCmd.GetMemoryRegions );

			if( !memoryRegionsReceived.WaitOne( AnswerTimeout ) )
				throw new ProfilerException( "The profiled process does not answer." );

			return memoryRegions;
		}

		#endregion

		#region Snapshots

		/// <summary>
		/// Asks for a heap snapshot; <paramref name="collectFinished"/> is called when it is the current snapshot
		/// (or when the profiled process ended first).
		/// </summary>
		public void CollectHeapSnapshot( EventHandler collectFinished )
		{
			this.collectFinished = collectFinished;

			runtime.Stop();
			// The new snapshot is built from the current one and records the run time up to now.
			// The runtime stopwatch restarts in FinishCollect.
			collectingSnapShot = new SnapShotData( currentSnapShot );
			collectingSnapShot.SetAccumulatedRuntime( runtime.Elapsed );
			collectingObjects = new IntHashtable();
			isCollecting = true;

			OnStateChanged( ProfilerState.Collecting, null );
			Send( ProfilerCmd.CollectHeapSnapshot );
		}

		private void FinishCollect( int gcCount )
		{
			// Inverts the reference lists: each object is added as a referee of every object it
			// references. Numbers with no object in this snapshot are skipped.
			foreach( ObjectInfo objInfo in collectingObjects.Values )
			{
				uint[] references = objInfo.InternalGetReferences();
				for( int i = 0; i < objInfo.ReferencesCount; i++ )
				{
					ObjectInfo referenced = (ObjectInfo) collectingObjects[(int) references[i]];
					if( referenced != null )
						referenced.AddReferee( objInfo.ObjectNo );
				}
			}

			collectingSnapShot.SetGcCount( gcCount );

			try
			{
				// Uses the regions from the last GetMemoryRegions answer, or the empty array if
				// none was asked for.
				UnmanagedMemoryTracker tracker = new UnmanagedMemoryTracker( new ProcessInfo( profiledProcess, true, true ), memoryRegions );
				collectingSnapShot.SetPhysicalMemoryEntries( tracker.GetPhysicalMemoryInfo() );
				collectingSnapShot.SetCommittedMemoryEntries( tracker.GetCommittedMemoryInfo() );
			}
			catch( UnmanagedMemoryTrackerException )
			{
				// The snapshot is kept without memory information.
			}

			// Makes the old current snapshot and objects the previous ones, so PreviousSnapShot
			// and PreviousObjects lag one collection behind.
			previousSnapShot = currentSnapShot;
			previousObjects = currentObjects;
			currentSnapShot = collectingSnapShot;
			currentObjects = collectingObjects;

			isCollecting = false;
			runtime.Start();

			// The form's handler may ask the profiled process for more, so it must not hold up this thread.
			EventHandler handler = collectFinished;
			ThreadPool.QueueUserWorkItem( delegate
			{
				handler( this, EventArgs.Empty );
				// Running is reported only after the handler returns.
				OnStateChanged( ProfilerState.Running, null );
			} );
		}

		#endregion

		#region Properties

		public bool IsStarted
		{
			get { return isStarted; }
		}

		public bool IsCollecting
		{
			get { return isCollecting; }
		}

		public bool IsStopping
		{
			get { return isStopping; }
		}

		public Process ProfiledProcess
		{
			get { return profiledProcess; }
		}

		public SnapShotData CurrentSnapShot
		{
			get { return currentSnapShot; }
		}

		public SnapShotData PreviousSnapShot
		{
			get { return previousSnapShot; }
		}

		public IntHashtable CurrentObjects
		{
			get { return currentObjects; }
		}

		public IntHashtable PreviousObjects
		{
			get { return previousObjects; }
		}

		#endregion
	}
}
