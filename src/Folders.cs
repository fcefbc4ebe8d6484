using System;
using System.IO;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Folders and file names the program keeps its own files in. Paths are returned without a
    /// trailing separator; callers append "\" + name.
    /// </summary>
    public static class Folders
    {
        private const string CompanyFolder = "Zalvazo";
        private const string ProductFolder = "Mainstream";

        /// <summary>
        /// Extension of profile files, without the dot.
        /// </summary>
        public static string Pr0fileExtension
        {
            get { return "pr0"; }
        }

        /// <summary>
        /// Folder of the user's command-group XML files (favorites and imported groups), under
        /// the user's application data. Created if missing.
        /// </summary>
        public static string GalraZoCommands
        {
            get
            {
                return GetFolder(Environment.SpecialFolder.ApplicationData, "Commands");
            }
        }

        /// <summary>
        /// Profile folder under the user's documents. Created if missing.
        /// </summary>
        public static string Profile
        {
            get
            {
                return GetFolder(Environment.SpecialFolder.MyDocuments, "Profiles");
            }
        }

        private static string GetFolder(Environment.SpecialFolder root, string name)
        {
            string folder = Path.Combine(Environment.GetFolderPath(root), CompanyFolder, ProductFolder, name);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
