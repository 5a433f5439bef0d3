/*
 * Keeps profiler options and last-used folders in static fields. Each value is loaded from the
 * current user's registry key on first read and written back when it changes. The flags default to
 * true when the key or value is missing, and the folders default to My Documents. The same key
 * also holds the temporary session file list that ProfilerSessionFile keeps.
 */
namespace GaltaVan.NetMemProfiler {
	using System;

	using Microsoft.Win32;

	using GaltaVan.Util;
	public class ProfilerSettings {
        /// <summary>
        /// Opened under HKEY_CURRENT_USER; ProfilerSessionFile uses the same key.
        /// </summary>
        public const string BaseKeyName = @"Software\GaltaVan\MemProfiler";

        /// <summary>
        /// Each flag needs a loaded marker because false is a valid value, while the string fields
        /// use null to mean not loaded.
        /// </summary>
        private static bool hasEnableDelayedObjectCleanup;
		private static bool enableDelayedObjectCleanup;

		private static bool enableRootIdentification;
		private static bool hasEnableRootIdentification;

		private static string lastSessionFileFolder;
		private static string lastProfiledAppFolder;

		/// <summary>
		/// All members are static, so no instance is ever created.
		/// </summary>
		private ProfilerSettings() {
		}

		public static bool EnableDelayedObjectCleanup {
			get {
				if (!hasEnableDelayedObjectCleanup) {
					using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BaseKeyName))
                    {
						if (key != null) {
                            // The value is stored as an int where any non-zero value means
                            // enabled, and a missing value reads as 1.
                            enableDelayedObjectCleanup = ((int)key.GetValue("EnableDelayedObjectCleanup", 1)) != 0;
						} else {
							enableDelayedObjectCleanup = true;
						}
					}
					hasEnableDelayedObjectCleanup = true;
				}
				return enableDelayedObjectCleanup;
			}
			set {
				// Calling the getter first loads the stored value, so the registry is written only
				// when the setting really changes.
				if (EnableDelayedObjectCleanup != value)
				{
					enableDelayedObjectCleanup = value;
					hasEnableDelayedObjectCleanup = true;
					using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BaseKeyName))
                    {
						key.SetValue("EnableDelayedObjectCleanup", enableDelayedObjectCleanup ? 1 : 0);
					}
				}
			}
		}

		public static bool EnableRootIdentification {
			get {
				if (!hasEnableRootIdentification) {
					using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BaseKeyName))
                    {
						if (key != null) {
							// Follows the same int rules as EnableDelayedObjectCleanup.
							enableRootIdentification = ((int)key.GetValue("EnableRootIdentification", 1)) != 0;
						} else {
							enableRootIdentification = true;
						}
					}
					hasEnableRootIdentification = true;
				}
				return enableRootIdentification;
			}
			set {
                if (EnableRootIdentification != value)
				{
					enableRootIdentification = value;
					hasEnableRootIdentification = true;
					using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BaseKeyName))
                    {
						key.SetValue("EnableRootIdentification", enableRootIdentification ? 1 : 0);
					}
				}
			}
		}

		public static string LastProfiledAppFolder {
			get {
				if (lastProfiledAppFolder == null) {
					using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BaseKeyName))
                    {
						if (key != null) {
							lastProfiledAppFolder = (string)key.GetValue("LastProfiledAppFolder", null);
						}
					}
					// A missing key or value falls back to My Documents, which is cached but not
					// written to the registry.
					if (lastProfiledAppFolder == null) {
						lastProfiledAppFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
					}
				}

				return lastProfiledAppFolder;
			}
			set {
				// Compares with the cached field, so a value differing from it is written even if
				// the getter has never run.
				if (value != lastProfiledAppFolder)
				{
					lastProfiledAppFolder = value;
					using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BaseKeyName))
                    {
						key.SetValue("LastProfiledAppFolder", lastProfiledAppFolder);
					}
				}
			}
		}

		public static string LastSessionFileFolder {
			get {
				if (lastSessionFileFolder == null) {
					using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BaseKeyName))
                    {
						if (key != null) {
							lastSessionFileFolder = (string)key.GetValue("LastSessionFileFolder", null);
						}
					}
					if (lastSessionFileFolder == null) {
						lastSessionFileFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
					}
				}
				return lastSessionFileFolder;
			}
			set {
				// Writes only when the value differs from the cached field, as
				// LastProfiledAppFolder does.
				if (value != lastSessionFileFolder) {
					lastSessionFileFolder = value;
					using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BaseKeyName)) {
						key.SetValue("LastSessionFileFolder", lastSessionFileFolder);
					}
				}
			}
		}
	}
}
