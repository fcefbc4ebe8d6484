// Stand-in for the host program's shortcut library (Zalvazo.File): Windows shortcuts (.lnk), read
// and written through the shell's WScript.Shell object (late bound, target path only). Where that
// object is missing (not Windows), a shortcut reads as none (null) and none is written.
using System;
using System.IO;

namespace Zalvazo.File
{
    public static class Shortcut
    {
        internal const string Extension = ".lnk";

        /// <summary>The shortcut read from path; null when it is missing or not a shortcut.</summary>
        public static ShortcutInformation GetShortcutInformation(string path)
        {
            try
            {
                dynamic link = System.IO.File.Exists(path) ? Open(path) : null;
                string target = (link == null) ? null : (string)link.TargetPath;
                if (!string.IsNullOrEmpty(target))
                {
                    return new ShortcutInformation(path, target);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>The shell's shortcut object for path (read from the file when it exists); null without WScript.Shell.</summary>
        internal static object Open(string path)
        {
            Type shellType = Type.GetTypeFromProgID("WScript.Shell");
            if (shellType == null)
            {
                return null;
            }
            dynamic shell = Activator.CreateInstance(shellType);
            return shell.CreateShortcut(path);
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
        /// shortcut gets a numbered name ("Games (2).lnk"). Without WScript.Shell nothing is written.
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

            dynamic link = Shortcut.Open(path);
            if (link != null)
            {
                link.TargetPath = TargetPath;
                link.Save();
                m_shortcutPath = path;
            }
        }
    }
}
