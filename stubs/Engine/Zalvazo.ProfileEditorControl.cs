// Stand-in for the host program's profile editor (Zalvazo.ProfileEditorControl): the one profile
// document that is open, its file and title, and the notices the application gives it. The
// profile's contents are the in-memory parts of Zalvazo.ProfileControl.ProfileParts, stored in
// the file as XML. A change of the open file (followed through opening and renaming) by another
// program is broadcast as ProfileModifiedExternally; the document's own saves are not.
using System;
using System.Xml.Linq;
using Zalvazo.CustomArgs;
using Zalvazo.ProfileControl;

namespace Zalvazo.ProfileEditorControl
{
    public class ProfileDoc
    {
        private static readonly ProfileDoc s_instance = new ProfileDoc();

        private readonly ProfileDocument m_profile = new ProfileDocument();

        private ProfileDoc()
        {
        }

        public static ProfileDoc Instance
        {
            get { return s_instance; }
        }

        public ProfileDocument Profile
        {
            get { return m_profile; }
        }
    }

    /// <summary>The open profile document.</summary>
    public class ProfileDocument
    {
        private readonly ProfileInfo m_currentProfile = new ProfileInfo();
        private readonly DocumentData m_doc;

        internal ProfileDocument()
        {
            m_doc = new DocumentData(this);
        }

        public DocumentData Doc
        {
            get { return m_doc; }
        }

        public ProfileInfo CurrentProfile
        {
            get { return m_currentProfile; }
        }

        /// <summary>True once a document was opened or created.</summary>
        public bool IsProfileLoaded { get; internal set; }

        /// <summary>The application's notice that a document was opened or created: broadcasts NewProfileData.</summary>
        public void OnNewDoc()
        {
            ProfileEvents.EventsInstance.Events.NewProfileData.Broadcast(new NewProfileDataArgs());
        }

        /// <summary>The application's notice before the document is written to path: an unnamed profile takes the file's name.</summary>
        public void OnSavingDoc(string path)
        {
            if (string.IsNullOrEmpty(CurrentProfile.Name) && !string.IsNullOrEmpty(path))
            {
                CurrentProfile.Name = System.IO.Path.GetFileNameWithoutExtension(path);
            }
        }

        /// <summary>Writes an empty profile, named after the file, to path; the open document stays.</summary>
        public void SaveEmptyProfile(string path)
        {
            XElement root = new ProfileParts().ToXml(System.IO.Path.GetFileNameWithoutExtension(path));
            new XDocument(root).Save(path);
        }
    }

    public class ProfileInfo
    {
        public string Name { get; set; }
    }

    public class DocumentData
    {
        private readonly DocumentTitle m_title;
        private readonly DocumentFile m_file;

        internal DocumentData(ProfileDocument owner)
        {
            m_file = new DocumentFile(owner);
            m_title = new DocumentTitle(m_file);
        }

        public DocumentTitle Title
        {
            get { return m_title; }
        }

        public DocumentFile File
        {
            get { return m_file; }
        }
    }

    public class DocumentTitle
    {
        private readonly DocumentFile m_file;
        private string m_path;

        internal DocumentTitle(DocumentFile file)
        {
            m_file = file;
        }

        /// <summary>File of the open document; empty for a new one not yet saved. The document watches this file.</summary>
        public string Path
        {
            get { return m_path; }
            set
            {
                m_path = value;
                m_file.Watch(value);
            }
        }
    }

    public class DocumentFile
    {
        private readonly ProfileDocument m_owner;
        private readonly object m_lock = new object();
        private System.IO.FileSystemWatcher m_watcher;
        private DateTime m_lastWrite;

        internal DocumentFile(ProfileDocument owner)
        {
            m_owner = owner;
        }

        /// <summary>Makes the profile file at path the open document; false (document unchanged) when it cannot be read as one.</summary>
        public bool Open(string path)
        {
            try
            {
                XDocument document = XDocument.Parse(System.IO.File.ReadAllText(path));
                ProfileParts.Instance.Load(document.Root);
                string name = (string)document.Root.Attribute("Name");
                m_owner.CurrentProfile.Name = string.IsNullOrEmpty(name) ? System.IO.Path.GetFileNameWithoutExtension(path) : name;
                m_owner.Doc.Title.Path = path;
                m_owner.IsProfileLoaded = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Writes the open document to path; the watcher, waiting on the lock, takes this write as the document's own.</summary>
        public void Save(string path)
        {
            lock (m_lock)
            {
                new XDocument(ProfileParts.Instance.ToXml(m_owner.CurrentProfile.Name)).Save(path);
                m_lastWrite = System.IO.File.GetLastWriteTimeUtc(path);
            }
        }

        /// <summary>Replaces the open document with an empty, untitled one.</summary>
        public void New()
        {
            ProfileParts.Instance.Reset();
            m_owner.CurrentProfile.Name = string.Empty;
            m_owner.Doc.Title.Path = string.Empty;
            m_owner.IsProfileLoaded = true;
        }

        /// <summary>Watches the file at path (none for an empty path) instead of the one watched so far; a write that this document did not make is broadcast.</summary>
        internal void Watch(string path)
        {
            lock (m_lock)
            {
                if (m_watcher != null)
                {
                    m_watcher.Dispose();
                    m_watcher = null;
                }
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                m_lastWrite = System.IO.File.GetLastWriteTimeUtc(path);
                m_watcher = new System.IO.FileSystemWatcher(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)), System.IO.Path.GetFileName(path));
                m_watcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
                m_watcher.Changed += Event_FileChanged;
                m_watcher.EnableRaisingEvents = true;
            }
        }

        private void Event_FileChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            lock (m_lock)
            {
                // A late event of a file no longer watched (or of an own save) is not reported.
                DateTime lastWrite = System.IO.File.GetLastWriteTimeUtc(e.FullPath);
                if (sender != m_watcher || lastWrite == m_lastWrite)
                {
                    return;
                }
                m_lastWrite = lastWrite;
            }
            ProfileEvents.EventsInstance.Events.ProfileModifiedExternally.Broadcast(new NoArgs());
        }
    }
}
