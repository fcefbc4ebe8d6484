// Stand-in for the host program's shortcut library (Zalvazo.File). No available package reads
// Windows .lnk files, so this writes and reads its own small text format under the .lnk name
// the profile explorer scans for:
//   [ZalvazoShortcut]
//   Target=<full path of the folder>
// A file in any other format (a real Windows shortcut too) reads as no shortcut (null).
using System;
using System.IO;

namespace Zalvazo.File
{
    public static class Shortcut
    {
        internal const string Header = "[ZalvazoShortcut]";
        internal const string TargetKey = "Target=";
        internal const string Extension = ".lnk";

        /// <summary>The shortcut read from path; null when it is missing or not a shortcut.</summary>
        public static ShortcutInformation GetShortcutInformation(string path)
        {
            try
            {
                FileInfo file = new FileInfo(path);
                if (!file.Exists || file.Length > 16 * 1024)
                {
                    return null;
                }

                string[] lines = System.IO.File.ReadAllLines(path);
                if (lines.Length < 2 || lines[0].Trim() != Header)
                {
                    return null;
                }

                foreach (string line in lines)
                {
                    if (line.StartsWith(TargetKey, StringComparison.Ordinal))
                    {
                        string target = line.Substring(TargetKey.Length).Trim();
                        if (target.Length == 0)
                        {
                            return null;
                        }
                        return new ShortcutInformation(path, target);
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }

    public class ShortcutInformation
    {
        private string m_shortcutPath;

        public ShortcutInformation()
        {
        }

        internal ShortcutInformation(string shortcutPath, string targetPath)
        {
            m_shortcutPath = shortcutPath;
            TargetPath = targetPath;
        }

        /// <summary>Full path of the folder or file the shortcut points to.</summary>
        public string TargetPath { get; private set; }

        /// <summary>
        /// Sets up a shortcut to folder dir, placed in shortcutFolder and named after dir
        /// ("Games" gives "Games.lnk").
        /// </summary>
        public void SetupDirectoryInfo(string dir, string shortcutFolder)
        {
            TargetPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dir));
            string name = Path.GetFileName(TargetPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            if (string.IsNullOrEmpty(name))
            {
                // A drive root such as "D:\" is named after its letters.
                name = TargetPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, Path.VolumeSeparatorChar);
            }
            m_shortcutPath = Path.Combine(shortcutFolder, name + Shortcut.Extension);
        }

        /// <summary>
        /// Writes the shortcut. A file of that name pointing elsewhere is kept, and the new
        /// shortcut gets a numbered name ("Games (2).lnk").
        /// </summary>
        public void CreateShortcut()
        {
            if (string.IsNullOrEmpty(m_shortcutPath) || string.IsNullOrEmpty(TargetPath))
            {
                throw new InvalidOperationException("SetupDirectoryInfo must be called first.");
            }

            string folder = Path.GetDirectoryName(m_shortcutPath);
            string name = Path.GetFileNameWithoutExtension(m_shortcutPath);
            string path = m_shortcutPath;
            for (int number = 2; System.IO.File.Exists(path); number++)
            {
                ShortcutInformation existing = Shortcut.GetShortcutInformation(path);
                if (existing != null && string.Equals(existing.TargetPath, TargetPath, StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                path = Path.Combine(folder, name + " (" + number + ")" + Shortcut.Extension);
            }

            System.IO.File.WriteAllLines(path, new string[] { Shortcut.Header, Shortcut.TargetKey + TargetPath });
            m_shortcutPath = path;
        }
    }
}
