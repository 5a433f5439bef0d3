// Stand-in for a program profiled by .NET Memory Profiler, with the product's in-process profiler in it: the CLR
// profiling API that the real profiler is built on does not exist here. Started by ProfilerClient as the profiled
// application, it connects back over the named pipe that NETMEMPROFILER_CHANNEL names and plays the heap described
// in the text file given as its argument, line by line (the README gives the format):
//   class, method, field and stack lines are reported at once, as the runtime loads them;
//   alloc, object, root, staticroot, argroot, localroot, gc and region lines describe the next snapshot, which
//   "collect" reports when the profiler asks for a heap snapshot;
//   "unload" and "evalerror" report an unloaded module and a failed evaluation of static fields; "exit" ends it.
// After the last line, every collect reports the last heap again, until the profiler disconnects.
// With NETMEMPROFILER_ROOTIDENTIFICATION=0 (or after "evalerror") no identified roots are reported.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace GaltaVan.NetMemProfiler.ProfiledApp
{
	internal static class ProfiledApp
	{
		// The codes of ProfilerReportCmd and ProfilerCmd.
		private const short NewClass = 0, NewMethod = 1, NewCallStack = 2, ObjectInfo = 5, RootReferences = 7,
			ClassCallStack = 8, CollectFinished = 9, Disconnect = 10, NewStaticField = 11, ArgumentRootReference = 12,
			LocalRootReference = 13, StaticRootReference = 14, MemoryRegions = 15, ProfilerConnected = 16,
			UnloadedModule = 17, EvaluationError = 18;
		private const short CollectHeapSnapshotCmd = 0, DisconnectCmd = 9, GetMemoryRegionsCmd = 10;

		private static BinaryWriter writer;
		private static AutoResetEvent collectRequested = new AutoResetEvent(false);
		private static volatile bool detached;
		private static bool identifyRoots;
		private static List<string[]> regions = new List<string[]>();

		private static int Main(string[] args)
		{
			string channel = Environment.GetEnvironmentVariable("NETMEMPROFILER_CHANNEL");
			identifyRoots = Environment.GetEnvironmentVariable("NETMEMPROFILER_ROOTIDENTIFICATION") != "0";

			if (channel != null)
			{
				NamedPipeClientStream pipe = new NamedPipeClientStream(".", channel, PipeDirection.InOut);
				pipe.Connect(30000);
				writer = new BinaryWriter(pipe);
				Report(ProfilerConnected, w => w.Write(Process.GetCurrentProcess().Id));

				Thread thread = new Thread(() => ReadCommands(new BinaryReader(pipe)));
				thread.IsBackground = true;
				thread.Start();
			}
			else
			{
				detached = true;
			}

			List<string[]> heap = new List<string[]>();
			List<string[]> lastHeap = heap;
			foreach (string line in File.ReadAllLines(args[0]))
			{
				string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0 || w[0].StartsWith("#"))
					continue;

				switch (w[0])
				{
					case "class":
						Report(NewClass, x => { x.Write(int.Parse(w[1])); x.Write(w[2]); });
						break;
					case "method":
					case "field":
						Report(w[0] == "method" ? NewMethod : NewStaticField, x => { x.Write(int.Parse(w[1])); x.Write(int.Parse(w[2])); x.Write(w[3]); });
						break;
					case "stack":
						Report(NewCallStack, x =>
						{
							x.Write(int.Parse(w[1]));
							x.Write(w.Length - 2);
							for (int i = 2; i < w.Length; i++)
								x.Write(int.Parse(w[i]));
						});
						break;
					case "collect":
						WaitForCollect(heap);
						lastHeap = heap;
						heap = new List<string[]>();
						break;
					case "unload":
						Report(UnloadedModule, null);
						break;
					case "evalerror":
						identifyRoots = false;
						Report(EvaluationError, null);
						break;
					case "exit":
						Report(Disconnect, null);
						return 0;
					default:
						heap.Add(w);
						break;
				}
			}

			if (heap.Count == 0)
				heap = lastHeap;
			while (!detached)
			{
				WaitForCollect(heap);
				heap = heap.FindAll(x => x[0] != "alloc");
			}
			return 0;
		}

		private static void WaitForCollect(List<string[]> heap)
		{
			while (!detached)
			{
				if (collectRequested.WaitOne(250))
				{
					ReportHeap(heap);
					return;
				}
			}
		}

		private static void ReportHeap(List<string[]> heap)
		{
			int gcCount = 0;
			regions = heap.FindAll(w => w[0] == "region");

			// The instances first, as the roots refer to them.
			foreach (string[] w in heap)
			{
				if (w[0] == "alloc")
					Report(ClassCallStack, x => { x.Write(int.Parse(w[1])); x.Write(int.Parse(w[2])); x.Write(int.Parse(w[3])); x.Write(long.Parse(w[4])); });
				else if (w[0] == "object")
					Report(ObjectInfo, x =>
					{
						x.Write(uint.Parse(w[1]));
						for (int i = 2; i < 6; i++)
							x.Write(int.Parse(w[i]));
						x.Write(w.Length - 6);
						for (int i = 6; i < w.Length; i++)
							x.Write(uint.Parse(w[i]));
					});
				else if (w[0] == "gc")
					gcCount = int.Parse(w[1]);
			}

			foreach (string[] w in heap)
			{
				if (w[0] == "root")
					Report(RootReferences, x => x.Write(int.Parse(w[1])));
				else if (identifyRoots && (w[0] == "staticroot" || w[0] == "argroot" || w[0] == "localroot"))
					Report(w[0] == "staticroot" ? StaticRootReference : w[0] == "argroot" ? ArgumentRootReference : LocalRootReference,
						x => { x.Write(int.Parse(w[1])); x.Write(int.Parse(w[2])); });
			}

			ReportRegions();
			Report(CollectFinished, x => x.Write(gcCount));
		}

		private static void ReportRegions()
		{
			List<string[]> reported = regions;
			Report(MemoryRegions, x =>
			{
				x.Write(reported.Count);
				foreach (string[] w in reported)
				{
					x.Write(int.Parse(w[1]));
					x.Write(int.Parse(w[2]));
					x.Write((uint)Convert.ToInt64(w[3], 16));
					x.Write((uint)Convert.ToInt64(w[4], 16));
					x.Write(w.Length > 6 ? w[6] : "");
					x.Write(w[5] == "1");
				}
			});
		}

		private static void Report(short code, Action<BinaryWriter> payload)
		{
			if (writer == null || detached)
				return;
			try
			{
				lock (writer)
				{
					writer.Write(code);
					if (payload != null)
						payload(writer);
					writer.Flush();
				}
			}
			catch (IOException)
			{
				detached = true;
			}
		}

		private static void ReadCommands(BinaryReader reader)
		{
			try
			{
				while (true)
				{
					short cmd = reader.ReadInt16();
					if (cmd == CollectHeapSnapshotCmd)
						collectRequested.Set();
					else if (cmd == GetMemoryRegionsCmd)
						ReportRegions();
					else if (cmd == DisconnectCmd)
						break;
				}
			}
			catch (IOException)
			{
			}
			detached = true;
		}
	}
}
