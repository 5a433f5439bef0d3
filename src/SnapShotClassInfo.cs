/*
 * Collects the live instances of one class while a snapshot is built: each AddInstance appends the
 * object number and folds its size into the total, minimum and maximum.
 */
using System;

using GaltaVan.Util;

namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// The live instances of one class in a snapshot.
	/// </summary>
	internal sealed class SnapShotClassInfo
	{
		IntVector liveInstances = new IntVector();
		int totalSize;
		/// <summary>
		/// Until the first AddInstance, MinSize reads int.MaxValue and MaxSize reads 0.
		/// </summary>
		int minSize = int.MaxValue;
		int maxSize;

		internal void AddInstance( ObjectInfo objInfo )
		{
			liveInstances.Add( (int) objInfo.ObjectNo );
			totalSize += objInfo.Size;
			minSize = Math.Min( minSize, objInfo.Size );
			maxSize = Math.Max( maxSize, objInfo.Size );
		}

		internal IntVector LiveInstances
		{
			get { return liveInstances; }
		}

		internal int TotalSize
		{
			get { return totalSize; }
		}

		internal int MinSize
		{
			get { return minSize; }
		}

		internal int MaxSize
		{
			get { return maxSize; }
		}
	}
}
