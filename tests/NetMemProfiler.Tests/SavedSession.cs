using System;
using GaltaVan.Util;

namespace GaltaVan.NetMemProfiler.Tests
{
	/// <summary>
	/// A session file read as the main form reads it when it is opened.
	/// </summary>
	internal sealed class SavedSession
	{
		internal readonly ProfilerSessionFile File;
		internal readonly ProfilerSession Session;
		internal readonly SnapShotHeader[] Headers;
		internal IntHashtable Objects;

		internal SavedSession(string fileName)
		{
			File = new ProfilerSessionFile(fileName);
			Session = File.ReadSession();
			Headers = File.GetSnapShotHeaders();
			// Reversed so that index 0 is the newest snapshot.
			Array.Reverse(Headers);
		}

		internal SnapShotData Read(int index)
		{
			// Objects is replaced on every read and afterwards holds only the last snapshot read.
			Objects = new IntHashtable();
			return index < Headers.Length ? File.ReadSnapShot(Headers[index], Objects, Session) : SnapShotData.Empty;
		}

		/// <summary>
		/// Compares the snapshots at the indexes of <see cref="Headers"/> (newest first; past the end is Empty).
		/// </summary>
		internal ClassInfo[] Compare(int previous, int current)
		{
			// Read first so that Objects ends up holding the current snapshot's objects, which
			// CompareSnapshots is given.
			SnapShotData previousSnapShot = Read(previous);
			return Session.CompareSnapshots(Read(current), previousSnapShot, Objects);
		}
	}
}
