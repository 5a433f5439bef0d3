/*
 * Holds the state-change event arguments and two tables of short numeric codes, one for commands
 * and one for reports. Only the code numbers identify a message, so both sides must keep the
 * values unchanged.
 */
namespace GaltaVan.NetMemProfiler
{
	public sealed class ProfilerStateChangedEventArgs
	{
		ProfilerState state;
		string stateInfo;

		/// <summary>
		/// The constructor is internal, so only this assembly creates these arguments; outside code
		/// reads State and StateInfo but cannot change them.
		/// </summary>
		internal ProfilerStateChangedEventArgs( ProfilerState state, string stateInfo )
		{
			this.state = state;
			this.stateInfo = stateInfo;
		}
		
		public ProfilerState State
		{
			get
			{
				return state;
			}
		}
		
		public string StateInfo
		{
			get
			{
				return stateInfo;
			}
		}
	}
	
	internal sealed class ProfilerCmd
	{
		/// <summary>
		/// Values run densely from 0 to 10, so a code can index a table directly.
		/// </summary>
		public const short CollectHeapSnapshot = 0;
		public const short GetNewClasses       = 1;
		public const short GetSnapshotClasses  = 2;
		public const short GetCallStacks       = 3;
		public const short GetCallStack        = 4;
		public const short GetCallStackAllocCount = 5;
		public const short GetClassInstances      = 6;
		public const short GetObjectInfo          = 7;
		public const short GetRootPaths           = 8;
		public const short Disconnect             = 9;
		public const short GetMemoryRegions       = 10;
	}
	
	internal sealed class ProfilerReportCmd
	{
		/// <summary>
		/// Report codes leave gaps (3, 4 and 6 are absent), so code that indexes arrays by report
		/// code must allow for unused slots.
		/// </summary>
		public const short NewClass           = 0;		
		public const short NewMethod          = 1;
		public const short NewCallStack       = 2;
		public const short ObjectInfo         = 5;		
		public const short RootReferences     = 7;
		public const short ClassCallStack     = 8;
		public const short CollectFinished    = 9;
		public const short Disconnect         = 10;		
		public const short NewStaticField     = 11;				
		public const short ArgumentRootReference = 12;		
		public const short LocalRootReference    = 13;	
		public const short StaticRootReference   = 14;
		public const short MemoryRegions         = 15;
		public const short ProfilerConnected     = 16;
		public const short UnloadedModule        = 17;
		public const short EvaluationError       = 18;	
	}
}
