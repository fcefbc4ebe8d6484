// Stand-in for the host program's profile linking library (Zalvazo.ProfileLinking): links from a
// program to the profile that goes with it, kept in an XML file (the links of a renamed profile
// follow it), and the icons of those programs.
// File format:
//   <ProfileLinks>
//     <Link Program="C:\Games\Game.exe" Profile="C:\Profiles\Game.pr0" />
//   </ProfileLinks>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Zalvazo.CustomArgs;

namespace Zalvazo.ProfileLinking
{
    public class ProfileLink
    {
        /// <summary>
        /// A program given as a shortcut this library can read is stored as the shortcut's target.
        /// </summary>
        public ProfileLink(string program, string profile)
        {
            Program = program;
            if (!string.IsNullOrEmpty(program) && program.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
            {
                Zalvazo.File.ShortcutInformation shortcut = Zalvazo.File.Shortcut.GetShortcutInformation(program);
                if (shortcut != null)
                {
                    Program = shortcut.TargetPath;
                }
            }
            Profile = profile;
        }

        public string Program { get; private set; }

        public string Profile { get; private set; }
    }

    public class ProfileLinkEventArgs : EventArgs
    {
        public ProfileLinkEventArgs(ProfileLink link)
        {
            Link = link;
        }

        public ProfileLink Link { get; private set; }
    }

    /// <summary>
    /// All links, one profile per program. Paths compare without case. The events hand out the
    /// stored ProfileLink objects, the same ones FindProfile returns.
    /// </summary>
    public class ProfileLinkCollection
    {
        private readonly List<ProfileLink> m_links = new List<ProfileLink>();
        private string m_file;

        public ProfileLinkCollection()
        {
            ProfileEvents.EventsInstance.Events.ProfileRenamed.Register(Event_ProfileRenamed);
        }

        public event EventHandler<ProfileLinkEventArgs> ProfileLinkAdded;
        public event EventHandler<ProfileLinkEventArgs> ProfileLinkRemoved;

        /// <summary>
        /// Replaces the links with those of file, which Save writes from then on. A missing or
        /// unreadable file gives no links.
        /// </summary>
        public void Load(string file)
        {
            m_file = file;
            m_links.Clear();
            try
            {
                if (!System.IO.File.Exists(file))
                {
                    return;
                }
                XDocument document = XDocument.Load(file);
                foreach (XElement element in document.Root.Elements("Link"))
                {
                    string program = (string)element.Attribute("Program");
                    string profile = (string)element.Attribute("Profile");
                    if (!string.IsNullOrEmpty(program) && !string.IsNullOrEmpty(profile) && IndexOfProgram(program) < 0)
                    {
                        m_links.Add(new ProfileLink(program, profile));
                    }
                }
            }
            catch (Exception)
            {
                m_links.Clear();
            }
        }

        /// <summary>Writes the links to the file given to Load.</summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(m_file))
            {
                return;
            }
            XElement root = new XElement("ProfileLinks");
            foreach (ProfileLink link in m_links)
            {
                root.Add(new XElement("Link", new XAttribute("Program", link.Program), new XAttribute("Profile", link.Profile)));
            }
            string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(m_file));
            System.IO.Directory.CreateDirectory(folder);
            new XDocument(root).Save(m_file);
        }

        /// <summary>
        /// Adds link; false when the program already goes with that profile. A link of the
        /// program to another profile is removed first.
        /// </summary>
        public bool Add(ProfileLink link)
        {
            if (link == null || string.IsNullOrEmpty(link.Program) || string.IsNullOrEmpty(link.Profile))
            {
                return false;
            }

            int index = IndexOfProgram(link.Program);
            if (index >= 0)
            {
                if (SamePath(m_links[index].Profile, link.Profile))
                {
                    return false;
                }
                Remove(m_links[index]);
            }

            m_links.Add(link);
            Raise(ProfileLinkAdded, link);
            return true;
        }

        public void Remove(ProfileLink link)
        {
            if (link != null && m_links.Remove(link))
            {
                Raise(ProfileLinkRemoved, link);
            }
        }

        /// <summary>
        /// Removes every link to profile (a deleted profile) and saves when any was removed.
        /// </summary>
        public void Remove(string profile)
        {
            List<ProfileLink> links = FindProfile(profile);
            foreach (ProfileLink link in links)
            {
                Remove(link);
            }
            if (links.Count > 0)
            {
                Save();
            }
        }

        /// <summary>A new list of the stored links to profile.</summary>
        public List<ProfileLink> FindProfile(string profile)
        {
            List<ProfileLink> found = new List<ProfileLink>();
            foreach (ProfileLink link in m_links)
            {
                if (SamePath(link.Profile, profile))
                {
                    found.Add(link);
                }
            }
            return found;
        }

        /// <summary>Points the links of the renamed profile's old file to its new file and saves when any moved.</summary>
        private void Event_ProfileRenamed(ProfileRenamedEventArgs args)
        {
            List<ProfileLink> links = FindProfile(args.OldFilename);
            foreach (ProfileLink link in links)
            {
                Remove(link);
                Add(new ProfileLink(link.Program, args.NewFilename));
            }
            if (links.Count > 0)
            {
                Save();
            }
        }

        private int IndexOfProgram(string program)
        {
            return m_links.FindIndex(l => SamePath(l.Program, program));
        }

        private static bool SamePath(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private void Raise(EventHandler<ProfileLinkEventArgs> handler, ProfileLink link)
        {
            if (handler != null)
            {
                handler(this, new ProfileLinkEventArgs(link));
            }
        }
    }

    /// <summary>
    /// The icon the shell shows for a file, at a given size. Each icon returned must be given
    /// back to DestroyIcon.
    /// </summary>
    public static class FileIcon
    {
        public enum Size
        {
            Size16x16,
            Size48x48
        }

        /// <summary>The icon of the file at path in the given size; null when there is none.</summary>
        public static Icon GetFileIcon(string path, Size size)
        {
            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                return null;
            }

            int pixels = (size == Size.Size16x16) ? 16 : 48;
            try
            {
                using (Icon associated = Icon.ExtractAssociatedIcon(path))
                {
                    if (associated == null)
                    {
                        return null;
                    }
                    using (Bitmap bitmap = new Bitmap(pixels, pixels))
                    {
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            graphics.DrawIcon(associated, new Rectangle(0, 0, pixels, pixels));
                        }
                        return Icon.FromHandle(bitmap.GetHicon());
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Frees the native icon behind an icon from GetFileIcon.</summary>
        public static void DestroyIcon(Icon icon)
        {
            if (icon == null)
            {
                return;
            }
            IntPtr handle = icon.Handle;
            icon.Dispose();
            NativeDestroyIcon(handle);
        }

        [DllImport("user32.dll", EntryPoint = "DestroyIcon", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeDestroyIcon(IntPtr handle);
    }
}
