using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.ComponentModel;
using System.Timers;
using System.Threading;
using System.Globalization;

using Zalvazo.Devices;
using Zalvazo.ProfileEditorControl;
using Zalvazo.Branding.Mainstream.Profiles;
using Zalvazo.File;
using Pr0fileEditorForms;

namespace Zalvazo.Branding.Mainstream
{
	public partial class ProfileExplorer : UserControl
	{
        #region Variables
        /// <summary>
        /// Scan period in milliseconds for m_profileScanTimer.
        /// </summary>
        private const int PROFILE_SCAN_TICK = 1000;
        private const string DefaultProfileFile = "Default";

        private ProfileItem s_selectedProfileItem = null;
        private string s_profileRootDirectory = null;

        private ProfileItem m_profiledProfileItem = null;
        private Zalvazo.ProfileLinking.ProfileLinkCollection m_profileLinkCollection = null;
        private string m_profileLinksFilename = null;
        /// <summary>
        /// Elapsed runs on a thread-pool thread, so its handler marshals onto the UI dispatcher.
        /// </summary>
        private System.Timers.Timer m_profileScanTimer = new System.Timers.Timer(PROFILE_SCAN_TICK);
        private DateTime m_lastProfileDirectoryUpdate = DateTime.MinValue;
        private object m_profileListLock = new object();
        // Previous working directories, for going back up
        private Stack<string> m_history = null;
        #endregion

        #region Constructors
        public ProfileExplorer()
        {
            InitializeComponent();

            m_history = new Stack<string>();
            Mediator = new ClassicProfile();
            // Setting this also clears the profile stack and resets the working directory, so it
            // has to follow InitializeComponent.
            ProfileRootDirectory = Directory.GetCurrentDirectory();

            // The timer is created stopped; it only runs after Start.
            m_profileScanTimer.AutoReset = true;
            m_profileScanTimer.Elapsed += new System.Timers.ElapsedEventHandler(Event_ProfileScanTimer_Elapsed);
        }
        #endregion

        #region Properties
        /// <summary>The current default profile</summary>
        public ProfileItem DefaultProfile { get; private set; }

        /// <summary>The filename of the default profile, based off the current root directory</summary>
        public string DefaultProfileFilename { get { return ProfileRootDirectory + "\\" + DefaultProfileFile + "." + Folders.Pr0fileExtension; } }

        /// <summary>All the data we need to make the default profile</summary>
        public byte[] DefaultProfileData { get; set; }

        /// <summary>The current profile mediator</summary>
        public ClassicProfile Mediator { get; set; }

        /// <summary>The current working directory</summary>
        public string ProfileWorkingDirectory { get; private set; }

        /// <summary>Currently active profile links file</summary>
        public string ProfileLinksFilename
        {
            set
            {
                // Grab it
                m_profileLinksFilename = value;

                // Make sure its valid
                if (string.IsNullOrEmpty(m_profileLinksFilename))
                    m_profileLinkCollection = null;
                else
                {
                    // Make a new collection and load it
                    m_profileLinkCollection = new Zalvazo.ProfileLinking.ProfileLinkCollection();
                    // Items added later get this collection through AddProfileToProfileList; items
                    // already shown are updated in the loop below.
                    m_profileLinkCollection.Load(m_profileLinksFilename);
                }

                // Set it on all the profiles
                foreach (UIElement element in w_profileStack.Children)
                {
                    if (element is ProfileItem)
                        (element as ProfileItem).LinkCollection = m_profileLinkCollection;
                }
            }
        }

        /// <summary>The loaded ProfileItem</summary>
		public ProfileItem LoadedProfileItem
		{
			get { return s_selectedProfileItem; }
			// Keeps at most one item marked selected: the previous one is cleared before the new
			// one is set.
			private set
			{
                // Release the old one if its valid
				if (s_selectedProfileItem != null)
					s_selectedProfileItem.IsSelected = false;

                // Set the new one at its location
				s_selectedProfileItem = value;

                // Tell the profile its selected
				if (s_selectedProfileItem != null)
                    s_selectedProfileItem.IsSelected = true;
			}
		}

        /// <summary>The current device</summary>
        public TorontoDevice Device { get; set; }

        /// <summary>The current root directory</summary>
        public string ProfileRootDirectory
        {
            get { return s_profileRootDirectory; }
            set
            {
                // Make sure we take into acount the scan timer
                bool enabled = m_profileScanTimer.Enabled;
                m_profileScanTimer.Stop();

                // Reset the list of folders
                w_profileStack.Children.Clear();

                // Take on the root directory
                s_profileRootDirectory = value;
                // Going to a new root also resets the working directory, but m_history is kept.
                ProfileWorkingDirectory = value;

                // Validate the current directory
                if (string.IsNullOrEmpty(s_profileRootDirectory))
                    return;

                // Presto
                m_profileScanTimer.Enabled = enabled;
            }
        }

        /// <summary>The profile filename for the loaded profile</summary>
        private string LoadedProfileFileName
        {
            get { return ProfileDoc.Instance.Profile.Doc.Title.Path; }
        }

        /// <summary>The profile name for the loaded profile</summary>
        private string LoadedProfileName
        {
            get { return Path.GetFileNameWithoutExtension(LoadedProfileFileName); }
        }
        #endregion

        #region Functions
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Builds the list from disk on first template apply; this reaches
            // DefaultProfile.Filename during the add step.
            UpdateProfileList(true);
            ApplyLocalizationStrings();
        }

        public void Initialize()
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.NewProfileData.Register(Event_NewProfileData);
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            Zalvazo.ProfileEvents.EventsInstance.Events.Command_DeleteProfile.Register(Event_ProfileDeleted);
            Zalvazo.ProfileEvents.EventsInstance.Events.Command_ActivateProfile.Register(Event_ActivateProfile);
            Zalvazo.ProfileEvents.EventsInstance.Events.Command_ClearProfile.Register(Event_ClearProfile);
        }

        public void Uninitialize()
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.NewProfileData.Unregister(Event_NewProfileData);
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
            Zalvazo.ProfileEvents.EventsInstance.Events.Command_DeleteProfile.Unregister(Event_ProfileDeleted);
            Zalvazo.ProfileEvents.EventsInstance.Events.Command_ActivateProfile.Unregister(Event_ActivateProfile);
            Zalvazo.ProfileEvents.EventsInstance.Events.Command_ClearProfile.Unregister(Event_ClearProfile);
        }

        /// <summary>Start the profile scan timer</summary>
        public void Start()
        {
            // Start the timer
            m_profileScanTimer.Start();

            // The first two bytes of DefaultProfileData are skipped and the rest is decoded as
            // UTF-16; a null or one-byte array throws here after the timer has already started.
            CheckForDefaultProfile(Encoding.Unicode.GetString(DefaultProfileData, 2, DefaultProfileData.Length - 2));
        }

        /// <summary>Stop the profile scan timer</summary>
        public void Stop()
        {
            // Stop the timer
            m_profileScanTimer.Stop();
        }

        /// <summary>Rescan the current directory</summary>
        public void Rescan()
        {
            // The directory check can drop the loaded item, so the profiled mark is updated
            // afterwards.
            CheckProfileDirectoryForChanges();

            UpdateProfiledProfileItem();
        }
		#endregion

        #region Private methods
        private void ApplyLocalizationStrings()
        {
            if (DefaultProfile != null)
				DefaultProfile.ProfileName = Localize.GalraZoDefault;
			w_upOneDirectory.DisplayName = Localize.Back;
        }

        private void UpdateProfileList(bool rebuildList)
        {
            lock (m_profileListLock)
            {
                // Only files with the profile extension in the current working directory are
                // listed; subfolders are not searched.
                List<String> validProfileFiles = new List<string>(Directory.GetFiles(ProfileWorkingDirectory, "*." + Folders.Pr0fileExtension));
                // A full rebuild disposes every item except the loaded one, which is reused when
                // its file turns up again.
                if (rebuildList)
                {
                    // Run through the active list and dispose all the nodes
                    foreach (ProfileItem item in w_profileStack.Children)
                    {
                        if (LoadedProfileItem != item)
                            item.Dispose();
                    }
                    w_profileStack.Children.Clear();
                }
                else
                {
                    // Convert items to a list we can remove things from
                    List<ProfileItem> notFoundItems = new List<ProfileItem>();
                    // The foreach loops cast every child to ProfileItem, so w_profileStack must
                    // only hold ProfileItem instances.
                    foreach (ProfileItem item in w_profileStack.Children)
                    {
                        notFoundItems.Add(item);
                    }

                    // Run through the items list
                    foreach (ProfileItem profileItem in notFoundItems.ToArray())
                    {
                        // Run through the valid directories list
                        foreach (string profileFilename in validProfileFiles.ToArray())
                        {
                            // If a match is found...
                            if (string.Compare(profileFilename, profileItem.Filename, true, CultureInfo.InvariantCulture) == 0)
                            {
                                // the item is already in the valid directories list, so remove it from both lists
                                validProfileFiles.Remove(profileFilename);
                                notFoundItems.Remove(profileItem);

                                // and move-on...
                                break;
                            }
                        }
                    }

                    // Remove any invalid items
                    foreach (ProfileItem item in notFoundItems)
                    {
                        // The loaded item is cleared through the property so it is deselected
                        // before it is released.
                        if (item == LoadedProfileItem)
                            LoadedProfileItem = null;

                        // Release the UI
                        w_profileStack.Children.Remove(item);

                        // Release the item
                        item.Delete();
                        item.Dispose();
                    }
                }

                // Add any new items
                foreach (string profileFilename in validProfileFiles)
                {
                    // The default profile file gets a clone of DefaultProfile inserted at the top.
                    // DefaultProfile must already exist here or this throws.
                    if (string.Compare(DefaultProfile.Filename, profileFilename) == 0)
                        AddProfileToProfileList(DefaultProfile.Clone(), 0);
                    else if ((LoadedProfileItem != null) && (string.Compare(LoadedProfileItem.Filename, profileFilename) == 0))
                    {
                        // Use the currnetly loaded profile
                        AddProfileToProfileList(LoadedProfileItem);
                        // Marked directly because the LoadedProfileItem setter is not run for it
                        // here.
                        LoadedProfileItem.IsSelected = true;
                    }
                    else
                    {
                        ProfileItem item = new ProfileItem(Mediator.Clone());
                        item.Filename = profileFilename;
                        AddProfileToProfileList(item);
                    }
                }

                // If we have a loaded profile, find its entry and make it loaded...
                if (!string.IsNullOrEmpty(LoadedProfileFileName))
                {
                    foreach (ProfileItem profileItem in w_profileStack.Children)
                    {
                        // The match here is ordinal and case-sensitive, while the scan compares
                        // file names ignoring case.
                        if (String.CompareOrdinal(profileItem.Filename, LoadedProfileFileName) == 0)
                        {
                            LoadedProfileItem = profileItem;
                            break;
                        }
                    }
                }

                // EXceptional/Lose attempt to cope with profiles loaded from other directories
				if ((w_profileStack.Children.Count > 0) && (LoadedProfileItem == null) && (!System.IO.File.Exists(ProfileDoc.Instance.Profile.Doc.Title.Path)))
				{
					(w_profileStack.Children[w_profileStack.Children.Count - 1] as ProfileItem).Load();
				}
            }
        }

        private void UpdateDirectoryList()
        {
            // The back item is shown only when there is a directory to go back to.
            if (m_history.Count == 0)
                w_upOneDirectory.Visibility = System.Windows.Visibility.Collapsed;
            else
                w_upOneDirectory.Visibility = System.Windows.Visibility.Visible;

            // Update all the valid directories list
            List<string> validDirectories = new List<string>(Directory.GetDirectories(ProfileWorkingDirectory));

            // Add directory shortcuts
            foreach (var filename in new List<string>(Directory.GetFiles(ProfileWorkingDirectory, "*.lnk")))
            {
                // Muscle it open
                Zalvazo.File.ShortcutInformation shortcutInfo = Zalvazo.File.Shortcut.GetShortcutInformation(filename);
                // Only shortcuts that resolve to an existing folder are listed, and they are keyed
                // by the .lnk path, not the target.
                if ((shortcutInfo != null) && (Directory.Exists(shortcutInfo.TargetPath)))
                    validDirectories.Add(filename);
            }
            // Sort them
            validDirectories.Sort();

            // Convert items to a list we can remove things from
            List<DirectoryItem> notFoundItems = new List<DirectoryItem>();
            foreach (DirectoryItem item in w_directoryStack.Children)
            {
                notFoundItems.Add(item);
            }

            // Run through the items list
            foreach (DirectoryItem item in notFoundItems.ToArray())
            {
                // Run through the valid directories list
                foreach (string directory in validDirectories.ToArray())
                {
                    // If a match is found...
                    if (string.Compare(item.Path, directory, true, CultureInfo.InvariantCulture) == 0)
                    {
                        // the item is already in the valid directories list, so remove it from both lists
                        notFoundItems.Remove(item);
                        // The directory is removed right after its match, so each path can pair
                        // with one item only.
                        validDirectories.Remove(directory);

                        // and move-on...
                        break;
                    }
                }
            }

            // Remove any invalid items
            foreach (DirectoryItem item in notFoundItems)
            {
                // The handler is removed so the dropped item does not keep calling into this
                // control.
                item.Click -= Event_Directory_Click;
                w_directoryStack.Children.Remove(item);
            }

            // Add/Insert any new items
            foreach (string directory in validDirectories)
            {
                DirectoryItem item = new DirectoryItem(directory);
                item.Click += Event_Directory_Click;
                w_directoryStack.Children.Add(item);
            }
        }

        private void AddProfileToProfileList(ProfileItem profileItem)
        {
            AddProfileToProfileList(profileItem, -1);
        }

        /// <summary>
        /// A negative index appends the item; any other index inserts it at that position.
        /// </summary>
        private void AddProfileToProfileList(ProfileItem profileItem, int index)
        {
            // Are we addind the item or at an index?
            if (index < 0)
                w_profileStack.Children.Add(profileItem);
            else
                w_profileStack.Children.Insert(index, profileItem);

            // Give it the link collection
            profileItem.LinkCollection = m_profileLinkCollection;
        }

        private void CheckProfileDirectoryForChanges()
        {
            // Make sure the profile working directory is valid
            if (!Directory.Exists(ProfileWorkingDirectory))
                return;

            // Add any new directories
            DateTime lastWriteTime = Directory.GetLastWriteTime(ProfileWorkingDirectory);
            // A loaded profile whose file has vanished is released and forces a rebuild even when
            // the folder time has not changed.
            if (LoadedProfileItem != null && !System.IO.File.Exists(LoadedProfileItem.Filename))
            {
                // Taken out of the list here, so the rebuild below does not release it again.
                w_profileStack.Children.Remove(LoadedProfileItem);
                LoadedProfileItem.Delete();
                LoadedProfileItem.Dispose();
                LoadedProfileItem = null;
            }
            else if (m_lastProfileDirectoryUpdate == lastWriteTime)
                return;

            // The folder write time is used as a change marker, so the lists are only rebuilt when
            // it differs from the last scan.
            m_lastProfileDirectoryUpdate = lastWriteTime;

            UpdateProfileList(false);
            UpdateDirectoryList();
        }

        private void UpdateProfiledProfileItem()
        {
            if (Device == null)
                return;

            // Device.Profile names the profile active on the device; an empty value clears the
            // profiled mark.
            string profileFilename = Device.Profile.Trim();
            if (string.IsNullOrEmpty(profileFilename) && (m_profiledProfileItem != null))
            {
                m_profiledProfileItem.IsProfiled = false;
                m_profiledProfileItem = null;
                return;
            }

            if (!string.IsNullOrEmpty(profileFilename))
            {
                // Mark the profiled one
                foreach (UIElement element in w_profileStack.Children)
                {
                    if (element is ProfileItem)
                    {
                        ProfileItem item = element as ProfileItem;
                        // Every other item is cleared in the same pass, so at most one item shows
                        // as profiled.
                        if (string.Compare(item.Filename, profileFilename, true, CultureInfo.InvariantCulture) == 0)
                        {
                            if (m_profiledProfileItem != null)
                                m_profiledProfileItem.IsProfiled = false;

                            m_profiledProfileItem = item;
                            m_profiledProfileItem.IsProfiled = true;
                        }
                        else
                            item.IsProfiled = false;
                    }
                }
            }
        }

        private void CheckForDefaultProfile(string defaultProfile)
        {
            // Check for the default profile and make the default if we dont have one
            if (string.IsNullOrEmpty(ProfileRootDirectory))
                return;

            if (defaultProfile == null)
            {
                return;
            }

            // The default file sits in the root directory, not in the working directory.
            string filename = DefaultProfileFilename;

            // If it doesnt exist, just write it
            if (!System.IO.File.Exists(filename))
            {
                StreamWriter defaultProfileFile = new StreamWriter(filename, false, Encoding.Unicode);
                defaultProfileFile.Write(defaultProfile);
                defaultProfileFile.Flush();
                defaultProfileFile.Close();
            }
            // There's a file there, lets see if its viable first
            else if (ProfileDoc.Instance.Profile.Doc.File.Open(filename) == false)
            {
                System.IO.File.Delete(filename);
                StreamWriter defaultProfileFile = new StreamWriter(filename, false, Encoding.Unicode);
                defaultProfileFile.Write(defaultProfile);
                defaultProfileFile.Flush();
                defaultProfileFile.Close();
            }
  

            // The same DefaultProfile instance is reused on later calls and only its filename and
            // reset data are refreshed.
            if (DefaultProfile == null)
                DefaultProfile = new ProfileItem(Mediator.Clone());

            DefaultProfile.Filename = filename;
            DefaultProfile.ResetProfile = defaultProfile;
        }
        #endregion
        
        #region UI Callbacks
		private void Event_Directory_Click(object sender, RoutedEventArgs e)
		{
			DirectoryItem item = (sender as DirectoryItem);
            
            // The current folder is pushed so the back item can return to it.
            m_history.Push(ProfileWorkingDirectory);
            
			ProfileWorkingDirectory = item.ResolvedPath;
			UpdateProfileList(true);
			UpdateDirectoryList();
		}

        private void Event_UpOneDirectory_Click(object sender, RoutedEventArgs e)
        {
            // The back item is only visible while m_history has entries, so Pop has something to
            // return.
            ProfileWorkingDirectory = m_history.Pop();
            UpdateProfileList(true);
            UpdateDirectoryList();
        }

        private void Event_ProfileScanTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Dispatch it over
            this.Dispatcher.Invoke(new Action(
                delegate()
                {
                    Rescan();
                }
            ));
        }

        private void Event_NewProfileData(Zalvazo.CustomArgs.NewProfileDataArgs args)
        {
            foreach (ProfileItem profileItem in w_profileStack.Children)
            {
                // Unlike the scan, this match ignores case.
                if (string.Compare(profileItem.Filename, LoadedProfileFileName, true, CultureInfo.InvariantCulture) == 0)
                {
                    LoadedProfileItem = profileItem;
                    break;
                }
            }
        }

        private void Event_LanguageChanged(Zalvazo.CustomArgs.NoArgs args)
        {
			ApplyLocalizationStrings();
        }

        private void Event_ProfileDeleted(Zalvazo.CustomArgs.DeleteProfileEventArgs args)
        {
            // The ProfileItem handles the UI, but the Linking database needs to clean up
            if (m_profileLinkCollection != null)
                m_profileLinkCollection.Remove(args.Filename);
        }

		private void Event_ActivateProfile(Zalvazo.CustomArgs.NoArgs args)
		{
			UpdateProfiledProfileItem();
		}

		private void Event_ClearProfile(Zalvazo.CustomArgs.NoArgs args)
		{
			UpdateProfiledProfileItem();
		}
        #endregion

        #region Drag/Dropable
        private void Event_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // We accept the folders from explorer
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                e.Effects = DragDropEffects.All;
            else
                e.Effects = DragDropEffects.None;
        }

        private void Event_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Only dropped folders become shortcuts in the working directory; dropped files are
            // skipped.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            // One ShortcutInformation instance is set up again for each dropped folder.
            ShortcutInformation shortcutInfo = new ShortcutInformation();
            foreach (string fileDirectory in files)
            {
                if (System.IO.Directory.Exists(fileDirectory))
                {
                    shortcutInfo.SetupDirectoryInfo(fileDirectory, ProfileWorkingDirectory);
                    shortcutInfo.CreateShortcut();
                }
            }
        }
        #endregion
    }
}
