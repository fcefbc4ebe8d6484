// Stand-in for the host program's base library (namespace Zalvazo): the system folders, and the
// startup profile of each device alias, kept in a small settings file in the user's application
// data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Zalvazo
{
    public static class SafeNativeMethods
    {
        public enum FolderID
        {
            Desktop
        }
    }

    public static class Folders
    {
        public static string GetFolder(SafeNativeMethods.FolderID id)
        {
            switch (id)
            {
                case SafeNativeMethods.FolderID.Desktop:
                    return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                default:
                    throw new ArgumentOutOfRangeException("id");
            }
        }
    }

    /// <summary>
    /// The startup profile of each device alias, one "alias=profile file" a line. Every call
    /// returns false when the settings file cannot be read or written.
    /// </summary>
    public static class Registry
    {
        private static readonly object s_lock = new object();

        private static string SettingsFile
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zalvazo");
                return Path.Combine(folder, "StartupProfiles.txt");
            }
        }

        /// <summary>profile is the startup profile of alias, or empty when it has none.</summary>
        public static bool GetStartupProfile(Guid alias, out string profile)
        {
            profile = string.Empty;
            Dictionary<Guid, string> entries;
            if (!TryRead(out entries))
            {
                return false;
            }
            string stored;
            if (entries.TryGetValue(alias, out stored))
            {
                profile = stored;
            }
            return true;
        }

        public static bool SetStartupProfile(Guid alias, string profile)
        {
            if (string.IsNullOrEmpty(profile))
            {
                return RemoveStartupProfile(alias);
            }
            lock (s_lock)
            {
                Dictionary<Guid, string> entries;
                if (!TryRead(out entries))
                {
                    return false;
                }
                entries[alias] = profile;
                return TryWrite(entries);
            }
        }

        public static bool RemoveStartupProfile(Guid alias)
        {
            lock (s_lock)
            {
                Dictionary<Guid, string> entries;
                if (!TryRead(out entries))
                {
                    return false;
                }
                return !entries.Remove(alias) || TryWrite(entries);
            }
        }

        private static bool TryRead(out Dictionary<Guid, string> entries)
        {
            entries = new Dictionary<Guid, string>();
            try
            {
                lock (s_lock)
                {
                    if (!System.IO.File.Exists(SettingsFile))
                    {
                        return true;
                    }
                    foreach (string line in System.IO.File.ReadAllLines(SettingsFile))
                    {
                        int split = line.IndexOf('=');
                        Guid alias;
                        if (split > 0 && Guid.TryParse(line.Substring(0, split), out alias))
                        {
                            entries[alias] = line.Substring(split + 1);
                        }
                    }
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static bool TryWrite(Dictionary<Guid, string> entries)
        {
            try
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<Guid, string> entry in entries)
                {
                    lines.Add(entry.Key.ToString("D", CultureInfo.InvariantCulture) + "=" + entry.Value);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
                System.IO.File.WriteAllLines(SettingsFile, lines);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
