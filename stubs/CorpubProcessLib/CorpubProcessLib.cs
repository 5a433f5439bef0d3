// Stand-in for CorpubProcessLib, the COM interop of the runtime's process-publishing API (ICorPublish), which
// only Windows has. Only what the profiler calls is here. It lists this machine's managed processes for real:
// those that have a Mono or .NET runtime loaded, read from /proc.
using System;
using System.Collections;
using System.IO;

namespace CorpubProcessLib
{
	public enum COR_PUB_ENUMPROCESS
	{
		COR_PUB_MANAGEDONLY = 1
	}

	public interface ICorPublish
	{
		void EnumProcesses(COR_PUB_ENUMPROCESS Type, out ICorPublishProcessEnum ppIEnum);
	}

	public interface CorpubPublish : ICorPublish
	{
	}

	public interface ICorPublishProcess
	{
		void GetProcessID(out uint pid);
	}

	public interface ICorPublishProcessEnum
	{
		void GetCount(out uint pcelt);
		void Next(uint celt, out ICorPublishProcess objects, out uint pceltFetched);
	}

	public class CorpubPublishClass : CorpubPublish
	{
		private static readonly string[] RuntimeFiles = { "libmonosgen", "libmono-2.0", "mono-sgen", "libcoreclr.so" };

		public void EnumProcesses(COR_PUB_ENUMPROCESS Type, out ICorPublishProcessEnum ppIEnum)
		{
			ArrayList pids = new ArrayList();
			foreach (string dir in Directory.GetDirectories("/proc"))
			{
				uint pid;
				if (uint.TryParse(Path.GetFileName(dir), out pid) && IsManaged(dir))
					pids.Add(pid);
			}
			ppIEnum = new ProcessEnum(pids);
		}

		private static bool IsManaged(string dir)
		{
			try
			{
				string maps = File.ReadAllText(Path.Combine(dir, "maps"));
				foreach (string runtimeFile in RuntimeFiles)
					if (maps.IndexOf(runtimeFile, StringComparison.Ordinal) >= 0)
						return true;
			}
			catch (Exception)
			{
				// The process has ended, or its maps may not be read.
			}
			return false;
		}

		private sealed class ProcessEnum : ICorPublishProcessEnum
		{
			private ArrayList pids;
			private int index;

			internal ProcessEnum(ArrayList pids)
			{
				this.pids = pids;
			}

			public void GetCount(out uint pcelt)
			{
				pcelt = (uint)pids.Count;
			}

			public void Next(uint celt, out ICorPublishProcess objects, out uint pceltFetched)
			{
				objects = null;
				pceltFetched = 0;
				if (index < pids.Count)
				{
					objects = new PublishProcess((uint)pids[index++]);
					pceltFetched = 1;
				}
			}
		}

		private sealed class PublishProcess : ICorPublishProcess
		{
			private uint pid;

			internal PublishProcess(uint pid)
			{
				this.pid = pid;
			}

			public void GetProcessID(out uint pid)
			{
				pid = this.pid;
			}
		}
	}
}
