/*
 * Stores profiler snapshots in one binary file with a fixed header of six ints: the magic value,
 * the version, two reserved ints, the static-data offset and the snapshot-header-table offset.
 * Snapshot records follow the header, and saving adds the header table and static session data at
 * the end. A new instance builds the file as a temp file listed in the current user's registry;
 * WriteSnapShot appends records, and WriteSession finishes the file, moves it to the chosen name
 * and reopens it read-only. Each record stores full data only for objects that changed since the
 * previous written snapshot, so ReadSnapShot walks back through earlier records to recover the
 * rest.
 */
namespace GaltaVan.NetMemProfiler {
	using System;
	using System.IO;
	using System.Collections;

	using Microsoft.Win32;

	using GaltaVan.Util;

	public class ProfilerSessionFile : IDisposable  {
		/// <summary>
		/// ReadHeaders rejects any file whose first int differs from this value.
		/// </summary>
		const int Magic = 1605480260;
		const int CurrentVersion = 0x100;

		/// <summary>
		/// True while the session is still being built in the temp file; CanWriteSnapShot requires
		/// it, ReadSession refuses it, and Close deletes the file only while it is set.
		/// </summary>
		bool isTemporaryFile;

		FileStream fileStream;
		string fileName;
		BinaryReader reader;
		BinaryWriter writer;
		/// <summary>
		/// Both offsets are zero in the placeholder header and get their real values only in
		/// WriteSession or ReadHeaders.
		/// </summary>
		int snapShotHeadersOffset;
		SnapShotHeader[] snapShotHeaders;
		int staticDataOffset;
		/// <summary>
		/// Objects of the last written snapshot, keyed by object number; WriteSnapShot compares
		/// against them to find unchanged objects, and it is null before the first write.
		/// </summary>
		IntHashtable previousObjects;
		/// <summary>
		/// Snapshot numbers must strictly increase; 0 means nothing written yet, so a snapshot
		/// numbered 0 or less can never be written.
		/// </summary>
		int lastWrittenSnapShotNo = 0;

		int version;

		/// <summary>
		/// The temp file is registered before anything is written, and the placeholder header
		/// reserves the first 24 bytes so snapshot records start after it.
		/// </summary>
		public ProfilerSessionFile() {
			fileName = Path.GetTempFileName();
			isTemporaryFile = true;

			fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
			reader = new BinaryReader(fileStream);
			writer = new BinaryWriter(fileStream);

			this.version = CurrentVersion;

			// Lets CleanupLeftOverFiles delete the file if the process ends without Close.
			AddTemporaryFile(fileName);

			snapShotHeaders = new SnapShotHeader[0];
			WriteEmptyHeader();
		}

		/// <summary>
		/// Opens a saved session read-only; no writer is created, so WriteSnapShot throws
		/// NotSupportedException on such an instance.
		/// </summary>
		public ProfilerSessionFile(string fileName) {
			this.fileName = fileName;

			fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

			reader = new BinaryReader(fileStream);

			try {
				ReadHeaders();
			} catch {
				// Closing here stops an invalid file from staying open, since the constructor
				// fails and no instance is returned to close it.
				fileStream.Close();
				throw;
			}
		}

		/// <summary>
		/// Deletes each file listed under TemporarySessionFiles and ignores failures, then removes
		/// the whole value, so a file that could not be deleted is no longer listed.
		/// </summary>
		public static void CleanupLeftOverFiles() {
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProfilerSettings.BaseKeyName, true)) {
				if (key != null) {
					string[] files = (string[])key.GetValue("TemporarySessionFiles", new string[0]);

					foreach(string fileName in files) {
						try {
							File.Delete(fileName);
						} catch (Exception) {
						}
					}
					key.DeleteValue("TemporarySessionFiles", false);
				}
			}
		}

		private void AddTemporaryFile(string fileName) {
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProfilerSettings.BaseKeyName)) {
				string[] files = (string[])key.GetValue("TemporarySessionFiles", new string[0]);

				// Appends to the multi-string value; CreateSubKey creates the key when it is
				// missing.
				files = (string[])ArrayUtilities.Add(files, fileName);

				key.SetValue("TemporarySessionFiles", files);
			}
		}

		/// <summary>
		/// The file is deleted first, and only when that succeeds or the file is already gone is
		/// its name dropped from the registry list.
		/// </summary>
		private void RemoveTemporaryFile(string fileName) {
			try {
				if (File.Exists(fileName)) {
					File.Delete(fileName);
				}
			} catch (Exception) {
				// Keep the file in the registry, so that CleanupLeftOverFiles deletes it later
				return;
			}
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProfilerSettings.BaseKeyName)) {
					string[] files = (string[])key.GetValue("TemporarySessionFiles", new string[0]);
					if (files.Length > 0) {
						string[] newFiles = new string[files.Length-1];
						int fileNo = 0;
						// Copies entries before the first match, skips the match, then shifts the
						// rest down one; e.g. [a, b, c] without b gives newFiles [a, c]. The guard
						// keeps the last entry from overflowing newFiles when nothing matches.
						while (fileNo < files.Length && files[fileNo] != fileName) {
							if (fileNo < newFiles.Length) {
								newFiles[fileNo] = files[fileNo];
							}
							fileNo++;
						}
						// When the name is not found, files stays unchanged and is written back as
						// is.
						if (fileNo < files.Length) {
							fileNo++;

							while (fileNo < files.Length) {
								newFiles[fileNo-1] = files[fileNo];
								fileNo++;
							}
							files = newFiles;
						}
					}

					// An empty list deletes the value rather than storing an empty array.
					if (files.Length > 0) {
						key.SetValue("TemporarySessionFiles", files);
					} else {
						key.DeleteValue("TemporarySessionFiles", false);
					}
				}
			}
		}

		/// <summary>
		/// The header table and static data go after all snapshot records, and the header at offset
		/// 0 is then overwritten with their offsets. Every stream must be closed before File.Move
		/// can move the file. After the move the file is reopened read-only with no writer, so
		/// later WriteSnapShot calls throw.
		/// </summary>
		public void WriteSession(ProfilerSession profilerSession, string fileName) {
			writer.BaseStream.Seek(0, SeekOrigin.End);

			snapShotHeadersOffset = (int)writer.BaseStream.Position;
			WriteSnapShotHeaders();

			staticDataOffset = (int)writer.BaseStream.Position;
			profilerSession.WriteStaticData(writer);

			writer.BaseStream.Seek(0, SeekOrigin.Begin);

			// Field order must match ReadHeaders.
			writer.Write(Magic);
			writer.Write(CurrentVersion);
			writer.Write(0); //Reserved
			writer.Write(0); //Reserved
			writer.Write(staticDataOffset);
			writer.Write(snapShotHeadersOffset);

			reader.Close();
			writer.Close();
			fileStream.Close();
			reader = null;
			writer = null;
			fileStream = null;
			
			if (File.Exists(fileName)) {
				File.Delete(fileName);
			}

			File.Move(this.fileName, fileName);
			// After the move the temp path no longer exists, so this only drops its registry
			// entry.
			RemoveTemporaryFile(this.fileName);
			this.fileName = fileName;
			this.isTemporaryFile = false;
			
			fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read);
			reader = new BinaryReader(fileStream);
			ReadHeaders();
		}

		public ProfilerSession ReadSession() {
			if (this.isTemporaryFile) {
				throw new InvalidOperationException("Cannot read a session when building a session.");
			}
			// Only valid once the file is saved or opened, because staticDataOffset is zero until
			// then.
			fileStream.Seek(this.staticDataOffset, SeekOrigin.Begin);
			return new ProfilerSession(reader);
		}

		/// <summary>
		/// Appends a record: the snapshot data relative to the last written number, then at
		/// objectsOffset four sections: a count and full records of new or changed objects; a count
		/// and numbers of unchanged objects; the root referee total and one object number per root
		/// referee; and the identified total with pairs of object number and referee. The header is
		/// added only in memory; WriteSession writes the table.
		/// </summary>
		public void WriteSnapShot(SnapShotData snapShot, ICollection objects) {
			if (writer == null) {
				throw new NotSupportedException("Cannot write to a previous session file, or to a closed session file");
			}

			if (snapShot == null || objects == null) {
				throw new ArgumentNullException("Cannot supply null arguments to WriteSnapShot");
			}

			if (snapShot.SnapShotNumber <= lastWrittenSnapShotNo) {
				throw new InvalidOperationException("Cannot save a snapshot that is older than a previously saved snapshot");
			}

            writer.BaseStream.Seek(0, SeekOrigin.End);

			int startPos = (int)writer.BaseStream.Position;

			snapShot.Write(writer, lastWrittenSnapShotNo);

			int objectsOffset = (int)writer.BaseStream.Position;

			//Divide the objects into new objects and objects that doesn't need to be saved
			ArrayList unmodifiedObjects = new ArrayList(objects.Count);
			ArrayList newObjects = new ArrayList(objects.Count);
			int rootRefereesCount = 0;
			int identifiedRootRefereesCount = 0;

			foreach (ObjectInfo obj in objects) {
				ObjectInfo prevObj = null;

				if (previousObjects != null) {
					prevObj = (ObjectInfo)previousObjects[(int)obj.ObjectNo];
				}

				// Before the first write, previousObjects is null, so every object is stored in
				// full.
				if (prevObj != null && prevObj.Equals(obj)) {
					unmodifiedObjects.Add(obj);
				} else {
					newObjects.Add(obj);
				}

				// The totals cover all objects, not only new ones, because the referee sections
				// list every object.
				rootRefereesCount += obj.RootRefereesCount;
				identifiedRootRefereesCount += obj.IdentifiedRootRefereesCount;
			}

			writer.Write(newObjects.Count);
			for (int objNo = 0; objNo < newObjects.Count; objNo++) {
				ObjectInfo obj = (ObjectInfo)newObjects[objNo];
				obj.Write(writer);
			}

			writer.Write(unmodifiedObjects.Count);
			for (int objNo = 0; objNo < unmodifiedObjects.Count; objNo++) {
				ObjectInfo obj = (ObjectInfo)unmodifiedObjects[objNo];
				writer.Write(obj.ObjectNo);
			}

			writer.Write(rootRefereesCount);
			foreach (ObjectInfo obj in objects) {
				for (int refereeNo = 0; refereeNo < obj.RootRefereesCount; refereeNo++) {
					// The object number repeats once per root referee, so the reader restores the
					// count by calling AddRootReferee once per entry.
					writer.Write(obj.ObjectNo);
				}
			}

			writer.Write(identifiedRootRefereesCount);
			foreach (ObjectInfo obj in objects) {
				RootReferee[] referees = obj.InternalGetIdentifiedRootReferees();
				for (int refereeNo = 0; refereeNo < obj.IdentifiedRootRefereesCount; refereeNo++) {
					writer.Write(obj.ObjectNo);
					referees[refereeNo].Write(writer);
				}
			}

			int totalSize = (int)writer.BaseStream.Position - startPos;

            SnapShotHeader header = new SnapShotHeader(snapShot.Name, snapShot.Comment, snapShot.SnapShotNumber, startPos, objectsOffset, totalSize);

			snapShotHeaders = (SnapShotHeader[])MemUtilities.realloc(snapShotHeaders, snapShotHeaders.Length + 1);
			snapShotHeaders[snapShotHeaders.Length - 1] = header;

			lastWrittenSnapShotNo = snapShot.SnapShotNumber;

			// Rebuilt from this snapshot's objects so the next call compares against them.
			previousObjects = new IntHashtable(objects.Count);
			foreach (ObjectInfo objInfo in objects) {
				previousObjects[(int)objInfo.ObjectNo] = new ObjectInfo(objInfo);
			}
		}


		/// <summary>
		/// Each record was written relative to the snapshot before it, so all records are read in
		/// order up to the requested one, passing the previous SnapShotData along. Headers are
		/// matched by reference, so the header must be an instance taken from this file's table, or
		/// ArgumentException is thrown.
		/// </summary>
		public SnapShotData ReadSnapShot(SnapShotHeader header, IntHashtable objects, IStaticProfilerDataProvider staticDataProvider) {
			SnapShotData snapShot = null;

			//Locate the snapshot header
			int headerNo = 0;
			while (headerNo < snapShotHeaders.Length) {
				SnapShotHeader tmpHeader = snapShotHeaders[headerNo];

				fileStream.Seek(tmpHeader.SnapShotOffset, SeekOrigin.Begin);

				snapShot = new SnapShotData(reader, snapShot, tmpHeader != header);

				if (tmpHeader == header) {
					break;
				}

				headerNo++;
			}

			if (headerNo >= snapShotHeaders.Length) {
				throw new ArgumentException("The supplied header is not part of saved snapshots");
			}

			fileStream.Seek(header.ObjectsOffset, SeekOrigin.Begin);

			int newObjectsCount = reader.ReadInt32();

			for (int objNo = 0; objNo < newObjectsCount; objNo++) {
				ObjectInfo obj = new ObjectInfo(reader);

				snapShot.AddInstance(obj);

				if (objects != null) {
					objects[(int)obj.ObjectNo] = obj;
				}
			}

			int unmodifiedObjectsCount = reader.ReadInt32();
			// A shared placeholder value; only the keys of unmodifiedObjectNos are used.
			object unmodifiedReadObject = new object();
			IntHashtable unmodifiedObjectNos = new IntHashtable(unmodifiedObjectsCount);
			for (int i = 0; i < unmodifiedObjectsCount; i++) {
				unmodifiedObjectNos[(int)reader.ReadUInt32()] = unmodifiedReadObject;
			}

			// Marks the start of the root referee sections, since the walk back below moves the
			// stream.
			int objsOffset = (int)fileStream.Position;

			// Walks back through earlier records and reads only their new-object sections. Each
			// unchanged object comes from the most recent earlier record that stored it in full.
			// For example, if object 7 is unchanged in records 2 and 3, a read of record 3 finds
			// it in record 1. Each listed number must appear in some earlier record.
			while (unmodifiedObjectNos.Count > 0) {
				--headerNo;

				fileStream.Seek(snapShotHeaders[headerNo].ObjectsOffset, SeekOrigin.Begin);

				int objectCount = reader.ReadInt32();

				// Records are read one after another because their lengths vary; the loop stops
				// once every number is found.
				for (int objNo = 0; objNo < objectCount; objNo++) {
					ObjectInfo obj = new ObjectInfo(reader);
					if (unmodifiedObjectNos.Contains((int)obj.ObjectNo)) {
						snapShot.AddInstance(obj);

						if (objects != null) {
							objects[(int)obj.ObjectNo] = obj;
						}

						unmodifiedObjectNos.Remove((int)obj.ObjectNo);
						if (unmodifiedObjectNos.Count == 0) {
							break;
						}
					}
				}
			}

			// With a null table, referees and references are not restored; only the snapshot's
			// instances are filled.
			if (objects != null) {
				//Read root referees
				fileStream.Seek(objsOffset, SeekOrigin.Begin);

				int rootRefereesCount = reader.ReadInt32();

				for (int refereeNo = 0; refereeNo < rootRefereesCount; refereeNo++) {
					uint objectNo = reader.ReadUInt32();
					ObjectInfo obj = (ObjectInfo)objects[(int)objectNo];
					obj.AddRootReferee();
				}

				//Read identified root referees
				int identifiedRootRefereesCount = reader.ReadInt32();

				for (int refereeNo = 0; refereeNo < identifiedRootRefereesCount; refereeNo++) {
					uint objectNo = reader.ReadUInt32();
					RootReferee referee = RootReferee.Read(reader, staticDataProvider);
					ObjectInfo obj = (ObjectInfo)objects[(int)objectNo];

					obj.AddIdentifiedRootReferee(referee);
				}

				//Link references
				foreach (ObjectInfo srcObj in objects.Values) {
					uint srcObjNo = srcObj.ObjectNo;
					int srcReferencesCount = srcObj.ReferencesCount;
					uint[] references = srcObj.InternalGetReferences();
					for (int refNo = 0; refNo < srcReferencesCount; refNo++) {
						ObjectInfo destObj = (ObjectInfo)objects[(int)references[refNo]];

						destObj.AddReferee(srcObjNo);
					}
				}
			}

			return snapShot;
		}


		/// <summary>
		/// Reads the six header ints in the order WriteSession writes them; the version is stored
		/// but not checked.
		/// </summary>
		private void ReadHeaders() {
			int magic = reader.ReadInt32();

			if (magic != Magic) {
				throw new IOException("Invalid file format");
			}

			this.version = reader.ReadInt32();

			reader.ReadInt32(); //Reserved
			reader.ReadInt32();

			staticDataOffset = reader.ReadInt32();
			snapShotHeadersOffset = reader.ReadInt32();

			ReadSnapShotHeaders();
		}

		private void WriteEmptyHeader() {
			writer.Write(Magic);
			writer.Write(CurrentVersion);
			writer.Write(0);	//Reserved
			writer.Write(0);
			writer.Write(0);
			writer.Write(0);
		}

		/// <summary>
		/// The table holds a count followed by that many headers.
		/// </summary>
		private void ReadSnapShotHeaders() {
			reader.BaseStream.Seek(this.snapShotHeadersOffset, SeekOrigin.Begin);
			
			int count = reader.ReadInt32();

			snapShotHeaders = new SnapShotHeader[count];

			for (int headerNo = 0; headerNo < count; headerNo++) {
				snapShotHeaders[headerNo] = new SnapShotHeader(reader);
			}
		}

		private void WriteSnapShotHeaders() {
			writer.Write(snapShotHeaders.Length);

			for (int headerNo = 0; headerNo < snapShotHeaders.Length; headerNo++) {
				snapShotHeaders[headerNo].Write(writer);
			}
		}

		public bool CanWriteSnapShot(SnapShotData snapShot) {
			// Matches the number check in WriteSnapShot and also needs the temp file, so it is
			// false for an opened or saved session.
			return (snapShot.SnapShotNumber > lastWrittenSnapShotNo) && this.isTemporaryFile;
		}

		public bool IsSnapShotSaved(SnapShotData snapShot) {
			for (int headerNo = 0; headerNo < snapShotHeaders.Length; headerNo++) {
				if (snapShotHeaders[headerNo].SnapShotNumber == snapShot.SnapShotNumber) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only WriteSnapShot changes lastWrittenSnapShotNo, so this is false for a file opened
		/// from disk.
		/// </summary>
		public bool HasSavedSnapShot {
			get { 
				return (lastWrittenSnapShotNo != 0);
			}
		}

		public bool HasSnapShot(SnapShotData snapShot) {
			for (int headerNo = 0; headerNo < snapShotHeaders.Length; headerNo++) {
				if (snapShotHeaders[headerNo].SnapShotNumber == snapShot.SnapShotNumber) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when no header has that number.
		/// </summary>
		public SnapShotHeader GetSnapShotHeader(int snapShotNo) {
			for (int headerNo = 0; headerNo < snapShotHeaders.Length; headerNo++) {
				if (snapShotHeaders[headerNo].SnapShotNumber == snapShotNo) {
					return snapShotHeaders[headerNo];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a new array so callers cannot change the table, but it holds the same header
		/// instances, which ReadSnapShot needs for its reference match.
		/// </summary>
		public SnapShotHeader[] GetSnapShotHeaders() {
			SnapShotHeader[] retVal = new SnapShotHeader[snapShotHeaders.Length];
			snapShotHeaders.CopyTo(retVal,0);
			return retVal;
		}

		/// <summary>
		/// The fields are set to null so a second call skips the close calls; a saved file is kept,
		/// and only a temp file is deleted.
		/// </summary>
		public void Close() {
			if (reader != null) {
				reader.Close();
			}

			if (writer != null) {
				writer.Close();
			}

			if (fileStream != null) {
				fileStream.Close();
			}

			reader = null;
			writer = null;
			fileStream = null;

			if (this.isTemporaryFile) {
				RemoveTemporaryFile(fileName);
			}
		}

		#region IDisposable Members

		void IDisposable.Dispose() {
			this.Close();
		}

		#endregion
	}

	/// <summary>
	/// Holds one entry of the snapshot header table; Write and the reading constructor use the same
	/// field order.
	/// </summary>
	public class SnapShotHeader {
		string name;
		string comment;
		int snapShotNo;
		/// <summary>
		/// The snapshot record starts at this position, and its object sections start at
		/// objectsOffset.
		/// </summary>
		int snapShotOffset;
		int objectsOffset;
		int totalSize;

		internal SnapShotHeader(BinaryReader reader) {
			name = reader.ReadString();
			comment = reader.ReadString();
			snapShotNo = reader.ReadInt32();
			snapShotOffset = reader.ReadInt32();
			objectsOffset = reader.ReadInt32();
			totalSize = reader.ReadInt32();
		}

		internal SnapShotHeader(string name, string comment, int snapShotNo, int snapShotOffset, int objectsOffset, int totalSize) {
			// Null becomes an empty string because BinaryWriter.Write(string) throws on null.
			this.name = (name != null ? name : "");
			this.comment = (comment != null ? comment : "");
			
			this.snapShotNo = snapShotNo;
			this.snapShotOffset = snapShotOffset;
			this.objectsOffset = objectsOffset;
			this.totalSize = totalSize;
		}

		internal void Write(BinaryWriter writer) {
			writer.Write(name);
			writer.Write(comment);
			writer.Write(snapShotNo);
			writer.Write(snapShotOffset);
			writer.Write(objectsOffset);
			writer.Write(totalSize);
		}

		public string Name {
			get {
				return name;
			}
		}

		public string Comment {
			get {
				return comment;
			}
		}

		internal int SnapShotOffset {
			get {
				return snapShotOffset;
			}
		}

		internal int ObjectsOffset {
			get {
				return objectsOffset;
			}
		}

		public int TotalSize {
			get {
				return totalSize;
			}
		}

		internal int SnapShotNumber {
			get {
				return snapShotNo;
			}
		}

	}
}
