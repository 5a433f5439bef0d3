/*
 * Holds a profiling run's static metadata (class infos, method infos, call stacks and static
 * fields, each keyed by an IntPtr id) and answers queries that compare a current snapshot with a
 * previous one. The tables are filled either through the Add methods or by the BinaryReader
 * constructor, and WriteStaticData emits them in the same order that constructor reads them. Most
 * query methods walk the current snapshot's class/call-stack records, subtract the matching
 * previous record's allocation counts when one exists, and sum the results in a hashtable keyed by
 * class, stack or method. GetRootPaths instead walks object referee links breadth-first to collect
 * paths to roots.
 */
using System;
using System.Collections;

using System.IO;
using GaltaVan.Util;

namespace GaltaVan.NetMemProfiler
{
	public class ProfilerSession : IStaticProfilerDataProvider
	{
        /// <summary>
        /// Method infos keyed by method id; GetFunctionNames and GetAllMethods resolve the function
        /// ids stored in call stacks through this table.
        /// </summary>
        private IntPtrHashtable methodInfos = new IntPtrHashtable();
		/// <summary>
		/// Call stacks keyed by stack id; snapshot records carry a StackId that the query methods
		/// resolve here.
		/// </summary>
		private IntPtrHashtable callStacks = new IntPtrHashtable();
		/// <summary>
		/// Class metadata keyed by class id, used to attach a StaticClassInfo to every ClassInfo
		/// and StackClassInfo built below.
		/// </summary>
		private IntPtrHashtable staticClassInfos = new IntPtrHashtable();
		private IntPtrHashtable staticFields = new IntPtrHashtable();

        /// <summary>
        /// Scratch table used only by CompareInstances, which clears and refills it on each call,
        /// so its contents never carry over between calls.
        /// </summary>
        private IntHashtable idHash = new IntHashtable();
        /// <summary>
        /// Placeholder value stored where only membership of an id matters, not the value held
        /// under it.
        /// </summary>
        private object dummyObject = new object();

		public ProfilerSession()
		{
		}

		/// <summary>
		/// Reads four count-prefixed sections in a fixed order: class infos, method infos, call
		/// stacks, static fields. The order must stay in step with WriteStaticData. Method infos
		/// and static fields are handed this session while they are constructed, and class infos
		/// are already loaded by then.
		/// </summary>
		internal ProfilerSession( BinaryReader reader )
		{

			int nStaticClassInfos = reader.ReadInt32();
           
			this.staticClassInfos = new IntPtrHashtable( nStaticClassInfos );
			for ( int i = 0; i < nStaticClassInfos; i++ )
			{
				StaticClassInfo sci = new StaticClassInfo( reader );
                staticClassInfos[sci.Id] = sci;
			}

            int nMethodInfos = reader.ReadInt32();
            this.methodInfos = new IntPtrHashtable( nMethodInfos );
            for ( int i = 0; i < nMethodInfos; i++ )
            {
                MethodInfo mi = new MethodInfo( reader, this );
                this.methodInfos[mi.Id] = mi;
            }

			int nCallStacks = reader.ReadInt32();
			this.callStacks = new IntPtrHashtable( nCallStacks );
			for ( int i = 0; i < nCallStacks; i++ )
			{
				// The stack id is stored as a 32-bit int ahead of the stack body, matching the
				// (int) cast in WriteStaticData.
				IntPtr id = (IntPtr)reader.ReadInt32();
				CallStack cs = new CallStack( reader );
                callStacks[id] = cs;
			}

			int staticFieldsCount = reader.ReadInt32();
			this.staticFields = new IntPtrHashtable( staticFieldsCount );
			for ( int i = 0; i < staticFieldsCount; i++ )
			{
				StaticField sf = new StaticField( reader, this );
                staticFields[sf.Id] = sf;
			}
		}
		
		/// <summary>
		/// Each Add method stores by indexer, so a second item with the same id replaces the first.
		/// </summary>
		internal void AddStaticClassInfo(StaticClassInfo sci)
		{
            staticClassInfos[sci.Id] = sci;
		}

        internal void AddMethodInfo(MethodInfo mi)
        {
            methodInfos[mi.Id] = mi;
        }

		internal void AddCallStack( IntPtr id, CallStack cs )
		{
            callStacks[id] = cs;
		}

		internal void AddStaticField(StaticField sf)
		{
            staticFields[sf.Id] = sf;
        }
		
		/// <summary>
		/// Section order and count prefixes here must match the reading constructor exactly, or
		/// later sections would be read from the wrong offsets.
		/// </summary>
		internal void WriteStaticData( BinaryWriter writer )
		{

			writer.Write( staticClassInfos.Count );
			foreach( StaticClassInfo sci in staticClassInfos.Values )
			{
				sci.Write(writer);
			}

            writer.Write(methodInfos.Count);
            foreach (MethodInfo mi in methodInfos.Values)
            {
                mi.Write(writer);
            }

			writer.Write( callStacks.Count );
			// Call stack ids are not carried by CallStack itself, so each key is written first and
			// the stack is then looked up by it.
			foreach( IntPtrHashtable.IntPtrObject entry in callStacks.Keys )
			{
				writer.Write((int)entry.Value);
				CallStack cs = (CallStack)callStacks[ entry.Value ];
				cs.Write( writer );
			}

			writer.Write( staticFields.Count );
			foreach( StaticField sf in staticFields.Values )
			{
				sf.Write(writer);
			}
		}
        		
		/// <summary>
		/// Counts how many ids in currInstances are absent from prevInstances (new) and how many
		/// ids in prevInstances are absent from currInstances (removed). For example, current
		/// {1,2,3} and previous {2,3,4} give nNewInstances 3-2=1 and nRemovedInstances 3-2=1. When
		/// currentObjects is supplied, it also flags each current object as new or not. Each
		/// duplicate occurrence of an id decrements the counts again, so the counts assume ids are
		/// unique within each list.
		/// </summary>
		private void CompareInstances(IntVector currInstances, IntVector prevInstances, IntHashtable currentObjects, out int nNewInstances, out int nRemovedInstances)
		{
			// A null list is treated as empty, so a class missing from one snapshot counts all its
			// instances as new or removed.
			int nCurrInstances = currInstances != null ? currInstances.Count : 0;
			int nPrevInstances = prevInstances != null ? prevInstances.Count : 0;

			nNewInstances = nCurrInstances;
			idHash.Clear();
            for (int i = 0; i < nCurrInstances; i++)
            {
                ObjectInfo currObject=null;
                int currId = currInstances[i];
                if (currentObjects != null)
                {
                    currObject = (ObjectInfo)currentObjects[currId];
                    // Every current object is first marked new; the loop over previous ids then
                    // clears the flag for those that already existed.
                    currObject.SetNewInstance(true);

                    idHash[currId] = currObject;
                }
                else
                {
                    // Without an object table, membership is still tracked through the placeholder
                    // so the new-instance count stays correct.
                    idHash[currId] = dummyObject;
                }
            }

			for( int i = 0; i < nPrevInstances; i++)
			{
				int prevId = prevInstances[i];
                object prevObject = idHash[prevId];
                if (prevObject != null)
                {
                    ObjectInfo prevObjectInfo = prevObject as ObjectInfo;
                    if (prevObjectInfo != null)
                        prevObjectInfo.SetNewInstance(false);

                    // Each previous id that is also current lowers the count from its starting
                    // value of all current instances.
                    nNewInstances--;
                }
			}


			// Second pass reuses the same table, now holding previous ids, and counts the reverse
			// direction.
			nRemovedInstances = nPrevInstances;
			idHash.Clear();
			for( int i = 0; i < nPrevInstances; i++ )
			{
				idHash[ prevInstances[i] ] = dummyObject;
			}

			for( int i = 0; i < nCurrInstances; i++)
			{
				if (idHash.Contains( currInstances[i] ) )
				{
					nRemovedInstances--;
				}
			}
		}
	
		/// <summary>
		/// Builds one ClassInfo per class id seen in the current snapshot's class/call-stack
		/// records. The first record of a class supplies live-instance counts, sizes and
		/// new/removed counts. Every record of that class then adds its allocation delta against
		/// the previous snapshot. A null previous snapshot makes all counts absolute.
		/// </summary>
		public ClassInfo[] CompareSnapshots(SnapShotData current, SnapShotData previous, IntHashtable currentObjects)
		{
			ICollection snapShotClassCallStacks = current.SnapShotClassCallStacks;
			IntPtrHashtable classInfos = new IntPtrHashtable( snapShotClassCallStacks.Count );
            
			foreach( SnapShotClassCallStack sidsc in snapShotClassCallStacks )
			{
				IntPtr id = sidsc.ClassId;

                // A class appears in one record per allocating stack, so the ClassInfo is created
                // only on the first record and reused afterwards.
                ClassInfo ci = (ClassInfo)classInfos[id];
                if (ci == null)
                {
                    SnapShotClassInfo ssci = (SnapShotClassInfo)current.SnapShotClassInfos[id];
                    SnapShotClassInfo prevSsci = previous != null ? (SnapShotClassInfo)previous.SnapShotClassInfos[id] : null;

                    int nInstances = ssci != null ? ssci.LiveInstances.Count : 0;
                    int prevnInstances = prevSsci != null ? prevSsci.LiveInstances.Count : 0;

                    int nNewInstances, nRemovedInstances;

                    CompareInstances(ssci != null ? ssci.LiveInstances : null, prevSsci != null ? prevSsci.LiveInstances : null, currentObjects, out nNewInstances, out nRemovedInstances);

                    StaticClassInfo sci = (StaticClassInfo)staticClassInfos[id];

                    // Min and max sizes come only from the current snapshot; total size is given
                    // for both snapshots.
                    ci = new ClassInfo(sci, nInstances, prevnInstances, nNewInstances, nRemovedInstances, ssci != null ? ssci.TotalSize : 0, prevSsci != null ? prevSsci.TotalSize : 0, ssci != null ? ssci.MinSize : 0, ssci != null ? ssci.MaxSize : 0);
                    classInfos[id] = ci;
                }

				// Allocation counters are cumulative per class and stack, so the difference is
				// what was allocated between snapshots. For example, 10 instances and 400 bytes
				// now against 6 and 240 before adds 4 instances and 160 bytes.
				SnapShotClassCallStack prevSidsc = previous != null ? previous.GetSnapShotClassCallStack( sidsc.ClassId, sidsc.StackId ) : null;

                if (prevSidsc != null)
                {
                    ci.AddInstances(sidsc.AllocatedInstancesCount - prevSidsc.AllocatedInstancesCount, sidsc.AllocatedBytesCount - prevSidsc.AllocatedBytesCount);
                }
                else
                {
                    // A stack with no record in the previous snapshot contributes its full counts.
                    ci.AddInstances(sidsc.AllocatedInstancesCount, sidsc.AllocatedBytesCount);
                }

			}

			// Result order follows hashtable enumeration and is not sorted.
			ClassInfo[] classInfoArray = new ClassInfo[ classInfos.Count ];
			classInfos.Values.CopyTo( classInfoArray, 0 );
			return classInfoArray;
		}
			
		public StaticField GetStaticField(IntPtr fieldId)
		{
            return (StaticField)staticFields[fieldId];
        }

        public MethodInfo GetMethodInfo(IntPtr methodId)
        {
            return (MethodInfo)methodInfos[methodId];
        }

		public StaticClassInfo GetStaticClassInfo(IntPtr classId)
		{
            return (StaticClassInfo)staticClassInfos[classId];
        }
		
		/// <summary>
		/// Produces "Class.Method" for each function id on the stack, or the bare method name when
		/// the method has no class info. Each id is looked up in methodInfos and the result is used
		/// directly, so every id must be present there.
		/// </summary>
		public string[] GetFunctionNames( CallStack callStack )
		{
			IntPtr[] functionIds = callStack.GetFunctions();
			string[] functionNames= new string[ functionIds.Length ];
			
            for( int i = 0; i < functionIds.Length; i++ )
			{
                MethodInfo methodInfo = (MethodInfo)methodInfos[functionIds[i]];

                StaticClassInfo sci = methodInfo.ClassInfo;
                if (sci != null)
                {
                    string classname = sci.Name;
                    functionNames[i] = classname + "." + methodInfo.MethodName;
                }
                else
                {
                    functionNames[i] = methodInfo.MethodName;
                }
			}

			return functionNames;
		}

		/// <summary>
		/// Sums allocation deltas and retained instances for one class, grouped by call stack. When
		/// stackDepth is zero or more, each stack is first cut to that depth. The CallStack is used
		/// as the Hashtable key, so two records merge only when CallStack's own equality treats
		/// them as the same. Unlike CompareSnapshots, previous is dereferenced here and must not be
		/// null.
		/// </summary>
		public ClassCallStack[] GetCallStacks( IntPtr classId, int stackDepth, SnapShotData current, SnapShotData previous, IntHashtable objects)
		{
			Hashtable hash = new Hashtable( 1000 );
			
			foreach( SnapShotClassCallStack sidsc in current.SnapShotClassCallStacks )
			{
 				if ( sidsc.ClassId == classId )
				{
                    CallStack cs = (CallStack)callStacks[sidsc.StackId];
					SnapShotClassCallStack prevSidsc = previous.GetSnapShotClassCallStack( classId, sidsc.StackId );

                    int allocatedInstances;
                    long allocatedBytes;
					if ( prevSidsc != null )
					{
						allocatedInstances = sidsc.AllocatedInstancesCount - prevSidsc.AllocatedInstancesCount;
						allocatedBytes = sidsc.AllocatedBytesCount - prevSidsc.AllocatedBytesCount;
					}
					else
					{
						allocatedInstances = sidsc.AllocatedInstancesCount;
						allocatedBytes = sidsc.AllocatedBytesCount;
					}

                    // Retained instances are the current snapshot's live objects for this class
                    // and stack, with no subtraction of the previous snapshot.
                    int retainedInstances = current.GetLiveInstancesCount(sidsc.ClassId, sidsc.StackId);

					CallStack stack = stackDepth >= 0 ? new CallStack( cs, stackDepth) : cs;
					ClassCallStack clsCs = (ClassCallStack)hash[stack];
					if ( clsCs != null )
					{
						clsCs.AddInstances( allocatedInstances, allocatedBytes, retainedInstances );
					}
					else
					{
						hash[stack] = new ClassCallStack(allocatedInstances, allocatedBytes, retainedInstances, stack);
					}
				}
			}

			ClassCallStack[] result = new ClassCallStack[ hash.Values.Count ];
            hash.Values.CopyTo( result, 0 );
			return result;
		}

        /// <summary>
        /// Same aggregation as GetCallStacks, but over the records of every class, so one grouped
        /// stack can mix allocations of different classes.
        /// </summary>
        public ClassCallStack[] GetAllCallStacks( int stackDepth, SnapShotData current, SnapShotData previous, IntHashtable objects)
        {
            Hashtable hash = new Hashtable(1000);

            foreach (SnapShotClassCallStack sidsc in current.SnapShotClassCallStacks)
            {
                CallStack cs = (CallStack)callStacks[sidsc.StackId];
                SnapShotClassCallStack prevSidsc = previous.GetSnapShotClassCallStack(sidsc.ClassId, sidsc.StackId);

                int allocatedInstances;
                long allocatedBytes;
                if (prevSidsc != null)
                {
                    allocatedInstances = sidsc.AllocatedInstancesCount - prevSidsc.AllocatedInstancesCount;
                    allocatedBytes = sidsc.AllocatedBytesCount - prevSidsc.AllocatedBytesCount;
                }
                else
                {
                    allocatedInstances = sidsc.AllocatedInstancesCount;
                    allocatedBytes = sidsc.AllocatedBytesCount;
                }

                int retainedInstances = current.GetLiveInstancesCount(sidsc.ClassId, sidsc.StackId);

                CallStack stack = stackDepth >= 0 ? new CallStack(cs, stackDepth) : cs;
                ClassCallStack clsCs = (ClassCallStack)hash[stack];
                if (clsCs != null)
                {
                    clsCs.AddInstances(allocatedInstances, allocatedBytes, retainedInstances);
                }
                else
                {
                    hash[stack] = new ClassCallStack(allocatedInstances, allocatedBytes, retainedInstances, stack);
                }
            }

            ClassCallStack[] result = new ClassCallStack[ hash.Values.Count ];
            hash.Values.CopyTo( result, 0 );
            return result;
        }

        /// <summary>
        /// Returns list of all calls.
        /// </summary>
        public ClassCallStack[] GetAllMethods( bool includeChildAllocs, SnapShotData current, SnapShotData previous, IntHashtable objects)
        {
            // Keyed by function id, so each entry is a per-method total; the result wraps each id
            // in a one-element CallStack.
            IntPtrHashtable hash = new IntPtrHashtable( 1000 );

            foreach (SnapShotClassCallStack sidsc in current.SnapShotClassCallStacks)
            {
                CallStack cs = (CallStack)callStacks[sidsc.StackId];
                SnapShotClassCallStack prevSidsc = previous.GetSnapShotClassCallStack(sidsc.ClassId, sidsc.StackId);

                int allocatedInstances;
                long allocatedBytes;
                if (prevSidsc != null)
                {
                    allocatedInstances = sidsc.AllocatedInstancesCount - prevSidsc.AllocatedInstancesCount;
                    allocatedBytes = sidsc.AllocatedBytesCount - prevSidsc.AllocatedBytesCount;
                }
                else
                {
                    allocatedInstances = sidsc.AllocatedInstancesCount;
                    allocatedBytes = sidsc.AllocatedBytesCount;
                }

                int retainedInstances = current.GetLiveInstancesCount(sidsc.ClassId, sidsc.StackId);

                IntPtr[] functions = cs.GetFunctions();

                if ( functions.Length > 0 )
                {
                    //If includeChildAllocs is true, we need to list all functions,
                    //otherwise only the top.
                    for( int i = 0; i < (includeChildAllocs ? functions.Length : 1); i++ )
                    {
                        IntPtr functionId = functions[i];

                        // This is a trick to make sure that recursive calls are only included once...									
                        bool bFoundEquivalent = false;
                        // Stops a recursive method from being counted twice for one record. With
                        // functions [A, B, A] and includeChildAllocs set, i=2 finds A at j=0, so A
                        // gets this record's counts once.
                        for( int j = 0; j < i; j++ )
                        {
                            if ( functions[j] == functionId )
                            {
                                bFoundEquivalent = true;
                                break;
                            }
                        }
                    
                        if (!bFoundEquivalent)
                        {
                            ClassCallStack clsCs = (ClassCallStack)hash[ functionId ];
                            if ( clsCs != null )
                            {
                                clsCs.AddInstances( allocatedInstances, allocatedBytes, retainedInstances );
                            }
                            else
                            {
                                // The one-element stack stands for the method alone; callers read
                                // the method id from it.
                                hash[functionId] = new ClassCallStack(allocatedInstances, allocatedBytes, retainedInstances, new CallStack( new IntPtr[]{functionId} ));
                            }
                        }
                    }
                }
            }

            ClassCallStack[] result = new ClassCallStack[ hash.Values.Count ];
            hash.Values.CopyTo( result, 0 );
            return result;
        }

		/// <summary>
		/// Sums allocations per class over all recorded stacks that match callStack. A depth of -1
		/// compares whole stacks; any other depth cuts the query stack first and passes that depth
		/// to Equals for each comparison. Needs a non-null previous snapshot.
		/// </summary>
		public StackClassInfo[] GetCallStackDetails(CallStack callStack, int depth, SnapShotData current, SnapShotData previous)
		{
			IntPtrHashtable classInfoHash = new IntPtrHashtable();

			if (depth!=-1) callStack = new CallStack(callStack, depth);

			foreach( SnapShotClassCallStack sidsc in current.SnapShotClassCallStacks )
			{
                CallStack cs = (CallStack)callStacks[sidsc.StackId];

                if (callStack.Equals(cs,depth))
				{
                    SnapShotClassCallStack prevSidsc = previous.GetSnapShotClassCallStack( sidsc.ClassId, sidsc.StackId );
				    int allocatedInstances;
				    long allocatedBytes;
					if ( prevSidsc != null )
					{
						allocatedInstances = sidsc.AllocatedInstancesCount - prevSidsc.AllocatedInstancesCount;
						allocatedBytes = sidsc.AllocatedBytesCount - prevSidsc.AllocatedBytesCount;
					}
					else
					{
						allocatedInstances = sidsc.AllocatedInstancesCount;
						allocatedBytes = sidsc.AllocatedBytesCount;
					}

                    int retainedInstances = current.GetLiveInstancesCount(sidsc.ClassId, sidsc.StackId);

					StackClassInfo classInfo = (StackClassInfo)classInfoHash[ sidsc.ClassId ];
					if ( classInfo != null )
					{
						classInfo.AddInstances( allocatedInstances, allocatedBytes, retainedInstances );
					}
					else
					{
						// Each StackClassInfo carries the query stack (cut to depth when one is
						// given), not the individual recorded stacks it sums.
						classInfo = new StackClassInfo( (StaticClassInfo)staticClassInfos[ sidsc.ClassId ],callStack, allocatedInstances, allocatedBytes, retainedInstances );
						classInfoHash[ sidsc.ClassId ] = classInfo;
					}
				}
			}

			StackClassInfo[] result = new StackClassInfo[ classInfoHash.Count ];
			classInfoHash.Values.CopyTo( result, 0 );
			return result;
		}
		

        /// <summary>
        /// Like GetCallStackDetails, but matches every recorded stack containing methodId at any
        /// position. Allocations made further down from that method are therefore included. The
        /// results carry a one-element stack holding just the method.
        /// </summary>
        public StackClassInfo[] GetMethodDetailsWithChildren(IntPtr methodId, SnapShotData current, SnapShotData previous)
        {
            IntPtrHashtable classInfoHash = new IntPtrHashtable();

            CallStack callStack = new CallStack(new IntPtr[] {methodId});

            foreach( SnapShotClassCallStack sidsc in current.SnapShotClassCallStacks )
            {
                CallStack cs = (CallStack)callStacks[sidsc.StackId];

                if(cs.Contains(methodId))
                {
                    SnapShotClassCallStack prevSidsc = previous.GetSnapShotClassCallStack( sidsc.ClassId, sidsc.StackId );
                    int allocatedInstances;
                    long allocatedBytes;
                    if ( prevSidsc != null )
                    {
                        allocatedInstances = sidsc.AllocatedInstancesCount - prevSidsc.AllocatedInstancesCount;
                        allocatedBytes = sidsc.AllocatedBytesCount - prevSidsc.AllocatedBytesCount;
                    }
                    else
                    {
                        allocatedInstances = sidsc.AllocatedInstancesCount;
                        allocatedBytes = sidsc.AllocatedBytesCount;
                    }

                    int retainedInstances = current.GetLiveInstancesCount(sidsc.ClassId, sidsc.StackId);

                    StackClassInfo classInfo = (StackClassInfo)classInfoHash[ sidsc.ClassId ];
                    if ( classInfo != null )
                    {
                        classInfo.AddInstances( allocatedInstances, allocatedBytes, retainedInstances );
                    }
                    else
                    {
                        classInfo = new StackClassInfo( (StaticClassInfo)staticClassInfos[ sidsc.ClassId ], callStack, allocatedInstances, allocatedBytes, retainedInstances );
                        classInfoHash[ sidsc.ClassId ] = classInfo;
                    }
                }
            }

            StackClassInfo[] result = new StackClassInfo[ classInfoHash.Count ];
            classInfoHash.Values.CopyTo( result, 0 );
            return result;
        }
		
		public CallStack GetCallStack(IntPtr callStackId)
		{
			return (CallStack)callStacks[callStackId];
		}

		/// <summary>
		/// Finds paths from fromObject to root objects by a breadth-first walk over referee links.
		/// Each queue entry keeps the queue index of the entry it was reached from. Each object is
		/// queued once, the first time it is seen, so each path found is a shortest one in link
		/// count. The walk continues past roots, so roots reached through other roots are also
		/// reported.
		/// </summary>
		public RootPath[] GetRootPaths(IntHashtable objects, ObjectInfo fromObject, bool onlyIncludeStaticRoots)
		{
			// This is pretty much a copy of a recursive function,
			// but one that doesn't use recursive calls (as we need
			// to be able to handle large memory allocations, and
			// then we can run out of stack)

			ArrayList rootPaths = new ArrayList();
			// Capacities only presize the collections; they are not limits.
			ArrayList objectQueue = new ArrayList( 100000 );
			IntVector temp = new IntVector(100);
			// Read cursor into objectQueue. Entries are never removed, so parent indexes stay
			// valid while the queue grows.
			int nextChildStart = 0;

			IntHashtable usedObjectNos = new IntHashtable( 100000 );

			objectQueue.Add( new RootQueueEntry( fromObject.ObjectNo, -1 ) );
            // Marking the start object keeps a referee cycle from queuing it again.
            usedObjectNos[(int)fromObject.ObjectNo] = dummyObject;

			while ( nextChildStart < objectQueue.Count )
			{
				int entryIndex = nextChildStart;
					
				RootQueueEntry rqe = (RootQueueEntry)objectQueue[ nextChildStart++ ];

				ObjectInfo oi = (ObjectInfo)objects[ (int)rqe.objNo ];
				
				// With onlyIncludeStaticRoots set, only objects with identified root referees
				// count as roots.
				if (oi.IdentifiedRootRefereesCount > 0 || 
                    (!onlyIncludeStaticRoots && oi.RootRefereesCount > 0))
				{
					// We have found an actual root, so let's build up the list...
					while( true )
					{
						// The walk stops at the start entry without adding it. For queue S(0,-1),
						// A(1,0), R(2,1), finding R yields the chain [R, A], root side first. If
						// fromObject is itself a root, the chain is empty.
						if ( rqe.parentIndex == -1 )
							break;

						// Add the object itself to the path...
						temp.Add( (int)rqe.objNo );

						rqe = (RootQueueEntry)objectQueue[ rqe.parentIndex ];
					}
				
					ObjectInfo[] chain = new ObjectInfo[ temp.Count ];
					for( int i = 0; i < chain.Length; i++)
					{
						chain[i] = (ObjectInfo)objects[ temp[i] ];
					}

					// temp is shared across iterations, so it must be emptied before the next root
					// builds its chain.
					temp.Clear();

                    // One RootPath per identified root referee, all sharing the same chain array.
                    if (oi.IdentifiedRootRefereesCount > 0)
                    {
                        for (int i = 0; i < oi.IdentifiedRootRefereesCount; i++)
                        {
                            RootReferee rr = oi.InternalGetIdentifiedRootReferees()[i];
                            rootPaths.Add( new RootPath( chain, rr ) );
                        }
					}
                    // When some root referees are not identified, one extra path with a null
                    // referee stands for them.
                    if (!onlyIncludeStaticRoots && oi.RootRefereesCount > oi.IdentifiedRootRefereesCount) 
					{
                        rootPaths.Add( new RootPath(chain, null) );
                    }
				}

                // Referees go to the back of the queue with this entry's index as parent, giving
                // breadth-first order.
                uint[] referees = oi.InternalGetReferees();
				for( uint j = 0; j < oi.RefereesCount; j++ )
				{
                    uint refereeNo = referees[j];
					if ( !usedObjectNos.Contains( (int)refereeNo ) )
					{
						objectQueue.Add( new RootQueueEntry( refereeNo, entryIndex ) );
						usedObjectNos[ (int)refereeNo ] = dummyObject;
					}
				}
			}

			RootPath[] result = new RootPath[ rootPaths.Count ];
			rootPaths.CopyTo( result );
			return result;
		}

		/// <summary>
		/// Linear scan of every object in currentObjects, keeping those whose ClassId equals the
		/// class info's Id. Result order follows hashtable enumeration.
		/// </summary>
		public ObjectInfo[] GetClassInstances(ClassInfo classInfo, IntHashtable currentObjects)
		{
			ArrayList temp = new ArrayList();
			
			foreach( ObjectInfo oi in currentObjects.Values )
			{
				if ( oi.ClassId == classInfo.Id )
				{
                    temp.Add( oi );
				}
			}

			ObjectInfo[] result = new ObjectInfo[ temp.Count ];
			temp.CopyTo( result );
			return result;
		}

		/// <summary>
		/// Queue node for GetRootPaths. parentIndex is an index into objectQueue, or -1 for the
		/// start object.
		/// </summary>
		private class RootQueueEntry
		{
			internal uint objNo;
			internal int parentIndex;

			internal RootQueueEntry(uint objNo, int parentIndex)
			{
				this.objNo = objNo;
				this.parentIndex = parentIndex;
			}
		}
    }
	
	/// <summary>
	/// A chain of objects leading back toward the searched object, paired with the root referee
	/// that holds it. A null referee stands for roots that were not identified.
	/// </summary>
	public class RootPath
	{
		private ObjectInfo[] objectEntries;
		private RootReferee rootReferee;
		public RootPath(ObjectInfo[] objectEntries, RootReferee rootReferee)
		{
			this.objectEntries = objectEntries;
			this.rootReferee = rootReferee;
		}

		/// <summary>
		/// Returns the stored array itself, so changes made by a caller show up in this path.
		/// </summary>
		public ObjectInfo[] GetObjectEntries() 
		{
            return this.objectEntries;
		}
		
		public RootReferee RootReferee
		{
			get{ return this.rootReferee; }
		}
	}
} 
