namespace Zalvazo.Branding.Mainstream.Profiles
{
	using System;
    using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
    using Zalvazo.ProfileLinking;
    using Zalvazo.DeviceSeeds;
    using Drawing = System.Drawing;
    using Pr0file = ProfileEditorControl;
    using MsgBox = Zalvazo.MessageBox.RtlAwareMessageBox;
    using com = Zalvazo.CustomArgs;
    using resx = Pr0fileEditorForms;
    using Helper = Zalvazo.Helpers;
    using System.ComponentModel;
    using Microsoft.Win32.SafeHandles;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Classic Profile Class. This is the class that will be used by our Core Mainstream Profiles. The reason for this class
    /// is to maintain a clean interface between our Mainstream Branded profiles while keeping our class reusable.
    /// </summary>
    public class ClassicProfile : IDisposable
    {
        #region Data
        private bool                                    m_disposed;
        private List<MenuItem>                          m_myProfileLinkMenuItems = new List<MenuItem>();
        private ProfileLinkCollection m_profileLinkCollection;
        private List<ProfileLink>                       s_profileLinkList = new List<ProfileLink>();
        private string                                  m_profileName;
        private string                                  m_filename;
        private string                                  m_resetProfile;


		#endregion

		#region Events.
        // This is Used by Profile Application GUI clients. We Need to present our UI correctly if the client wants to change the profile name.
        public event EventHandler<EventArgs>    Rename;
        #endregion


        #region Constructor / Destructor
        /// <summary>
        /// Classic Profile Constructor. 
        /// </summary>
        public ClassicProfile() 
        { 
            CommandContextMenu                      = new ContextMenu();
            MenuItem_LinkToProgram                  = new MenuItem();
            MenuItem_SetAsDefault                   = new MenuItem();
            MenuItem_Apply                          = new MenuItem();
            MenuItem_Reset                          = new MenuItem();
            MenuItem_Rename                         = new MenuItem();
            MenuItem_Delete                         = new MenuItem();
            MenuItem_Print                          = new MenuItem();
            MenuItem_Test                           = new MenuItem();
        }

        ~ClassicProfile() { Dispose(); }
        #endregion

        #region Overrides
        public string DefaultProfile { get { return m_resetProfile; } set { m_resetProfile = value; } }
        
        internal Style ToolTipStyle { get; set; }
        internal Style MenuItemStyle { get; set; }
        internal Style ContextMenuStyle { get; set; }
        internal Style SeparatorStyle { get; set; }
        internal ControlTemplate MenuItemTemplate { get; set; }

        internal ContextMenu CommandMenu { get { return CommandContextMenu; } }

        internal System.Windows.Media.FontFamily FontFamily { get { return CommandContextMenu.FontFamily; } set { CommandContextMenu.FontFamily = value; } }
        #endregion

        #region Internal Implementation
        /// <summary>
        /// Properties That were unto themselves never setters needed to be.
        /// </summary>
        internal ProfileLinkCollection LinkCollection
        {
            get { return this.m_profileLinkCollection; }
            set
            {
                // Unsubscribe from the previous collection first, so a replaced collection can no
                // longer add or remove menu entries on this profile.
                if (m_profileLinkCollection != null)
                {
                    m_profileLinkCollection.ProfileLinkAdded    -= new EventHandler<ProfileLinkEventArgs>(Event_ProfileLink_Added);
                    m_profileLinkCollection.ProfileLinkRemoved  -= new EventHandler<ProfileLinkEventArgs>(Event_ProfileLink_Removed);
                }
                m_profileLinkCollection = value;
                if (m_profileLinkCollection != null)
                {
                    m_profileLinkCollection.ProfileLinkAdded    += new EventHandler<ProfileLinkEventArgs>(Event_ProfileLink_Added);
                    m_profileLinkCollection.ProfileLinkRemoved  += new EventHandler<ProfileLinkEventArgs>(Event_ProfileLink_Removed);
                    // Rebuilds the link menu entries from the links the new collection holds for
                    // this file. m_filename should be set before the collection is assigned, or
                    // the lookup uses an old or null name.
                    this.ProfileLinkList = m_profileLinkCollection.FindProfile(this.m_filename);
                }
                else
                {
                    this.ProfileLinkList = null;
                }
            }
        }

        /// <summary>
        /// When the client sends us a new Profile Link, We must update our UI.
        /// </summary>
        internal List<ProfileLink> ProfileLinkList
        {
            get { return s_profileLinkList; }
            set
            {
                // Remove our Current Links
                foreach(MenuItem menuItem in m_myProfileLinkMenuItems) { this.CommandContextMenu.Items.Remove(menuItem); }
                m_myProfileLinkMenuItems.Clear();

                s_profileLinkList = value;

                if (s_profileLinkList != null)
                {
                    // Update our menu Collection
                    foreach (ProfileLink profileLink in s_profileLinkList) { AddNewProfileLinkToContextMenu(profileLink); }
                }
                else
                {
                    // A null assignment is stored as an empty list. The getter then never returns
                    // null, so Delete and the link events can enumerate it without a check.
                    s_profileLinkList = new List<ProfileLink>();
                }
            }
        }

        /// <summary>
        /// The Name of the Profile we want to present in our Application
        /// If the file was created by Mainstream Branding than this is most certainly the case.
        /// </summary>
        [System.ComponentModel.Category("Profile")]
        [System.ComponentModel.DisplayName("Name")]
        internal string ProfileName
        {
            get { 
                if(string.IsNullOrEmpty(m_profileName))
                {
                    // With no explicit name, the display name falls back to the file name. For
                    // example "C:\Profiles\Racing.xml" shows as "Racing".
                    return Path.GetFileNameWithoutExtension(m_filename);
                }
                return m_profileName; 

            }
            set
            {
                // Rename and Delete are offered only while no explicit name is set. IsRenameable
                // reads this visibility back.
                m_profileName = value;
                // If the Profile has not been given a name. Make sure we set it Renameable
                if (string.IsNullOrEmpty(m_profileName))
                {
                    MenuItem_Rename.Visibility = Visibility.Visible;
                    MenuItem_Delete.Visibility = Visibility.Visible;
                }
                else
                {
                    MenuItem_Rename.Visibility = Visibility.Collapsed;
                    MenuItem_Delete.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The Filename of the Profile This UI represents.
        /// </summary>
        [System.ComponentModel.Category("Profile")]
        [System.ComponentModel.DisplayName("Filename of the profile that this user control represents")]
        internal string Filename
        {
            get { return m_filename; }
            set
            {
                // Setting the file re-reads the startup profile from the registry, so the Set As
                // Default check follows the new file.
                m_filename = value;
                // A new profile has been given to this UI. Update our Default Profile Button.
                UpdateDefaultProfileFromRegistry();
            }
        }

        /// <summary>
        /// Tell the Client if we would like to Renamed Based on Default Zalvazo Naming Convention.
        /// If we return true the client should show us a textbox and allow the user to rename this profile.
        /// </summary>
        internal bool IsRenameable
        {
            // Rename availability comes from the menu item's visibility, which the ProfileName
            // setter controls.
            get { return this.MenuItem_Rename.Visibility == Visibility.Visible; }
        }

        #endregion

        #region Protected Members
        protected ContextMenu CommandContextMenu { get; set; }
        protected MenuItem MenuItem_LinkToProgram { get; set; }
        protected MenuItem MenuItem_SetAsDefault { get; set; }
        protected MenuItem MenuItem_Apply { get; set; }
        protected MenuItem MenuItem_Reset { get; set; }
        protected MenuItem MenuItem_Rename { get; set; }
        protected MenuItem MenuItem_Delete { get; set; }
        protected MenuItem MenuItem_Print { get; set; }
        protected MenuItem MenuItem_Test { get; set; }
        #endregion


        #region Static Profile Commands

        /// <summary>
        /// Static Method to Load a Profile and Set it up to the Profile Environment
        /// </summary>
        /// <param name="filename">File Name of the Profile</param>
        public static void Load(string filename)
        {
            try
            {
                Mainstream.Instance.Cursor  = System.Windows.Input.Cursors.Wait;
                // Opens into the shared document singleton. OnNewDoc is raised only after a
                // successful open.
                if (Pr0file.ProfileDoc.Instance.Profile.Doc.File.Open(filename))
                {
                    Pr0file.ProfileDoc.Instance.Profile.OnNewDoc();
                }
                else
                {
                    MessageBox.Show(resx.Localize.FileOpenFailed, "Load: Error");
                }
                // The cursor is restored on both the normal path and the exception path.
                Mainstream.Instance.Cursor = System.Windows.Input.Cursors.Arrow;
                
            }
            catch (Exception e)
            {
                MsgBox.MessageBoxOK(e.Message, "Load: Error");
                Mainstream.Instance.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Static Method to Save our Current Profile to the Profile Environment
        /// </summary>
        public static void Save()
        {
            // Does nothing when no profile is loaded or when the current document has no path.
            if (Pr0file.ProfileDoc.Instance.Profile.IsProfileLoaded)
            {
                // Check if the current profile has been loaded. Need to make sure we are saving a Current Profile
                if (string.IsNullOrEmpty(Pr0file.ProfileDoc.Instance.Profile.Doc.Title.Path) == false)
                {
                    // Notify the application before we serialize a profile.
                    Pr0file.ProfileDoc.Instance.Profile.OnSavingDoc(Pr0file.ProfileDoc.Instance.Profile.Doc.Title.Path);

                    // Serialize the Profile
                    Pr0file.ProfileDoc.Instance.Profile.Doc.File.Save(Pr0file.ProfileDoc.Instance.Profile.Doc.Title.Path);

                    // Save Any outstanding Registry Changes we have made.
                    ProfileEvents.EventsInstance.Events.Command_SaveProfile.Broadcast(null);
                }
            }
        }

        #endregion

        #region AbstractInterface Implementation Requirements

        public virtual void Delete()
        {
            try
            {
                // ToArray takes a snapshot because Remove raises ProfileLinkRemoved, whose handler
                // removes the link from ProfileLinkList while this loop is still running.
                foreach(ProfileLink link in ProfileLinkList.ToArray()) // Get the Profile Links and Remove them from our Collection
                {
                    m_profileLinkCollection.Remove(link);
                }
                m_profileLinkCollection.Save(); // Serialize once, so we do not thrash the drive when saving each profile.
                ProfileEvents.EventsInstance.Events.Command_DeleteProfile.Broadcast(new com.DeleteProfileEventArgs(m_filename)); // Delete our Profile
                // A failure part-way leaves the profile undisposed, and its message is shown.
                Dispose(); // Dispose of the object that called us.
            } catch (Exception e) { MsgBox.MessageBoxOK(e.Message, "Delete: Error"); }
        }

        public virtual void Reset()
        {
            // With no stored default text, the file is rebuilt from a new empty document under the
            // same path. The current document is saved first so its edits survive File.New
            // replacing it.
            if (m_resetProfile == null)
            {
                Save();
                Pr0file.ProfileDoc.Instance.Profile.Doc.File.New();
                Pr0file.ProfileDoc.Instance.Profile.Doc.Title.Path = m_filename;
                Pr0file.ProfileDoc.Instance.Profile.OnNewDoc();
                Pr0file.ProfileDoc.Instance.Profile.OnSavingDoc(m_filename);
                Pr0file.ProfileDoc.Instance.Profile.Doc.File.Save(m_filename);
            }
            else
            {
                // Otherwise the stored default text overwrites the file (append is false). The
                // file is then reopened as the current document.
                StreamWriter file = new StreamWriter(m_filename, false);
                file.Write(m_resetProfile);
                file.Flush();
                file.Close();

                if (!Pr0file.ProfileDoc.Instance.Profile.Doc.File.Open(m_filename))
                    MsgBox.MessageBoxOK(resx.Localize.FileOpenFailed,"SaveCleanProfile: Error");
                else
                    Pr0file.ProfileDoc.Instance.Profile.OnNewDoc();
            }
            // Reassigning the same file name re-reads the startup profile, which refreshes the Set
            // As Default check.
            Filename = m_filename;
        }

        public virtual void Apply()
        {
            ProfileEvents.EventsInstance.Events.Command_ActivateProfile.Broadcast(new com.NoArgs());
        }

        public virtual void Print()
        {
            ProfileEvents.EventsInstance.Events.Command_PrintProfile.Broadcast(new com.NoArgs());
        }

        public virtual void Load()
        {
            // Save the old profile first, unless we are selecting the current profile. Then load ours.
            if (string.CompareOrdinal(Pr0file.ProfileDoc.Instance.Profile.Doc.Title.Path, this.m_filename) != 0)
            {
                Save(); // Save the old profile, before we dispose of it.
            }
            Load(this.m_filename);
        }

        public virtual void Dispose()
        {
            // This guard makes repeated calls, including the one from the finalizer, return
            // without unregistering a second time.
            if (m_disposed) { return; }

            // Remove Our Event Handlers
            MenuItem_LinkToProgram.Click                    -= new RoutedEventHandler(Event_LinkToProgram_Click); 
            MenuItem_SetAsDefault.Click                     -= new RoutedEventHandler(Event_SetAsDefault_Click); 
            MenuItem_Apply.Click                            -= new RoutedEventHandler(Event_Apply_Click);
            MenuItem_Reset.Click                            -= new RoutedEventHandler(Event_Reset_Click);
            MenuItem_Rename.Click                           -= new RoutedEventHandler(Event_Rename_Click);
            MenuItem_Delete.Click                           -= new RoutedEventHandler(Event_Delete_Click);
            MenuItem_Print.Click                            -= new RoutedEventHandler(Event_Print_Click);
            MenuItem_Test.Click                             -= new RoutedEventHandler(Event_Test_Click); 
            CommandContextMenu.Opened                       -= new RoutedEventHandler(Event_ContextMenu_Opened);
            ProfileEvents.EventsInstance.Events.ProfileButtonActivatedChanged.Unregister(Event_ProfileButtonActivatedChanged);
            ProfileEvents.EventsInstance.Events.StartupProfileChanged.Unregister(Event_StartupProfileChanged);
            ProfileEvents.EventsInstance.Events.DeviceChanged.Unregister(Event_DeviceChanged);
            ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguagedChanged);
            LinkCollection = null; // The collection outlives us; stop following its links.

            m_disposed = true;
        }

        internal virtual ClassicProfile Clone()
        {
            // The base clone is a fresh, unconfigured instance. It copies no file, name, styles or
            // handlers.
            return new ClassicProfile();
        }

        internal virtual void SetupFinished()
        {
            // Styles must be set before the menu is built, because separators and link entries
            // read SeparatorStyle and MenuItemStyle when they are created.
            SetStyles();

            MenuItem_LinkToProgram.Click                    += new RoutedEventHandler(Event_LinkToProgram_Click); 
            MenuItem_SetAsDefault.Click                     += new RoutedEventHandler(Event_SetAsDefault_Click); 
            MenuItem_Apply.Click                            += new RoutedEventHandler(Event_Apply_Click);
            MenuItem_Reset.Click                            += new RoutedEventHandler(Event_Reset_Click);
            MenuItem_Rename.Click                           += new RoutedEventHandler(Event_Rename_Click);
            MenuItem_Delete.Click                           += new RoutedEventHandler(Event_Delete_Click);
            MenuItem_Print.Click                            += new RoutedEventHandler(Event_Print_Click);
            MenuItem_Test.Click                             += new RoutedEventHandler(Event_Test_Click);                       
            // Checkable, so a click toggles IsChecked before Event_SetAsDefault_Click reads it.
            MenuItem_SetAsDefault.IsCheckable               = true;

            SetupCommandContextMenu();
            UpdateMenuOptionsStatus();

            // Opened and the global events are hooked last, after the menu and its enabled state
            // exist.
            CommandContextMenu.Opened                       += new RoutedEventHandler(Event_ContextMenu_Opened);
            ProfileEvents.EventsInstance.Events.ProfileButtonActivatedChanged.Register(Event_ProfileButtonActivatedChanged);
            ProfileEvents.EventsInstance.Events.StartupProfileChanged.Register(Event_StartupProfileChanged);
            ProfileEvents.EventsInstance.Events.DeviceChanged.Register(Event_DeviceChanged);
            ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguagedChanged);
        }

        /// <summary>
        /// The Client Has Added a new Profile-Process Link. We need to save this link to our collection. 
        /// Callee must delete this object.
        /// </summary>
        /// <param name="newLink">The Link Object</param>
        internal void AddNewProfileLink(ProfileLink newLink)
        {
            // Requires LinkCollection to be set. The store is written only when Add returns true.
            // The menu entry comes from the collection's ProfileLinkAdded event, not from this
            // method.
            if (m_profileLinkCollection.Add(newLink))
            {
                m_profileLinkCollection.Save(); // Tell The Collection To Serialize to our File Store.
            }
        }
        #endregion

        #region Protected Implmentation
        /// <summary>
        /// Attach appropriate strings to the Context Menu items
        /// </summary>
        protected virtual void ApplyLocalizationStrings()
        {
            // Link entries are relabelled as well, so they follow a language change.
            foreach (MenuItem item in m_myProfileLinkMenuItems)
            {
                SetProfileLinkContextMenuText(item);
            }

            this.MenuItem_LinkToProgram.Header  = resx.Localize.LinkToProgram;
            this.MenuItem_SetAsDefault.Header   = resx.Localize.SetAsDefault;
            this.MenuItem_Apply.Header          = resx.Localize.Apply;
            this.MenuItem_Reset.Header          = resx.Localize.Reset;
            this.MenuItem_Rename.Header         = resx.Localize.Rename;
            this.MenuItem_Delete.Header         = resx.Localize.Delete;
            this.MenuItem_Print.Header          = resx.Localize.Print;
            this.MenuItem_Test.Header           = resx.Localize.Test;
        }

        protected virtual void SetStyles()
        {
            this.CommandContextMenu.Style = ContextMenuStyle;

            this.MenuItem_LinkToProgram.Style = MenuItemStyle;
            this.MenuItem_SetAsDefault.Style = MenuItemStyle;
            this.MenuItem_Apply.Style = MenuItemStyle;
            this.MenuItem_Reset.Style = MenuItemStyle;
            this.MenuItem_Rename.Style = MenuItemStyle;
            this.MenuItem_Delete.Style = MenuItemStyle;
            this.MenuItem_Print.Style = MenuItemStyle;
            this.MenuItem_Test.Style = MenuItemStyle;

            this.MenuItem_LinkToProgram.Template = MenuItemTemplate;
            this.MenuItem_SetAsDefault.Template = MenuItemTemplate;
            this.MenuItem_Apply.Template = MenuItemTemplate;
            this.MenuItem_Reset.Template = MenuItemTemplate;
            this.MenuItem_Rename.Template = MenuItemTemplate;
            this.MenuItem_Delete.Template = MenuItemTemplate;
            this.MenuItem_Print.Template = MenuItemTemplate;
            this.MenuItem_Test.Template = MenuItemTemplate;
        }

        /// <summary>
        /// Setup the Context Menu for the Mainstream Command Buttons.
        /// </summary>
        protected virtual void SetupCommandContextMenu()
        {
            // Clearing first lets this run again without duplicating the fixed entries.
            CommandContextMenu.Items.Clear();

            // Localize Our String Names
            ApplyLocalizationStrings();

            // Setup our Menu
            CommandContextMenu.Items.Add(MenuItem_LinkToProgram);
            CommandContextMenu.Items.Add(new Separator() { Style = this.SeparatorStyle });
            CommandContextMenu.Items.Add(MenuItem_SetAsDefault);
            CommandContextMenu.Items.Add(MenuItem_Apply);
            CommandContextMenu.Items.Add(MenuItem_Reset);
            CommandContextMenu.Items.Add(new Separator() { Style = this.SeparatorStyle });
            CommandContextMenu.Items.Add(MenuItem_Rename);
            CommandContextMenu.Items.Add(MenuItem_Delete);               
            CommandContextMenu.Items.Add(MenuItem_Print);    
            CommandContextMenu.Items.Add(MenuItem_Test);               
        }

        // Language has been changed. Change the local context menus.
        protected virtual void Event_LanguagedChanged(com.NoArgs args)
        {
            ApplyLocalizationStrings();
        }


        protected virtual void Event_Delete_Click(object sender, RoutedEventArgs e) { Delete(); e.Handled = true;  }
        protected virtual void Event_Rename_Click(object sender, RoutedEventArgs e)
        {
            if (IsRenameable)
            {
                if (Rename != null)
                {
                    Rename(this, null);
                }
                e.Handled = true;
            }
        }
        protected virtual void Event_Reset_Click(object sender, RoutedEventArgs e) { Reset(); e.Handled = true; }
        protected virtual void Event_Apply_Click(object sender, RoutedEventArgs e) { Apply(); e.Handled = true;}
        protected virtual void Event_SetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            // Handled is set first because every path below completes the click.
            e.Handled = true;
            // IsChecked already holds the toggled state. If the registry call fails, it is set
            // back so the check matches the registry.
            if (MenuItem_SetAsDefault.IsChecked)
            {
                // profile is to be set as default.
                if (Registry.SetStartupProfile(Mainstream.Alias, m_filename) == false)
                {
                    // Failed to set our Profile as default. Uncheck and get out of here.
                    MenuItem_SetAsDefault.IsChecked = false;
                }
            }
            else
            {
                // profile is no longer to be startup.
                if (!Registry.RemoveStartupProfile(Mainstream.Alias))
                {
                    // Registry call failed, Set our Button to IsChecked.
                    MenuItem_SetAsDefault.IsChecked = true;
                }
            }
        }
        protected virtual void Event_LinkToProgram_Click(object sender, RoutedEventArgs e)
        {
            // Search the the desktop, in-case the Application the user wants to Link to is in the 
            // Public or private Desktop Directory. 
            Microsoft.Win32.OpenFileDialog linkFileDialog = new Microsoft.Win32.OpenFileDialog();
            // Starts in the desktop folder, where program shortcuts commonly sit.
            linkFileDialog.InitialDirectory = Zalvazo.Folders.GetFolder(SafeNativeMethods.FolderID.Desktop);
            linkFileDialog.DefaultExt = ".exe";
            // Both executables and shortcuts can be picked.
            linkFileDialog.Filter = "(*.exe;*.lnk)|*.exe;*.lnk";

            if (linkFileDialog.ShowDialog() == true)
            {
                var newLink = new ProfileLink(linkFileDialog.FileName, m_filename);
                // Only a link whose program resolved to a non-empty value is stored.
                if (string.IsNullOrEmpty(newLink.Program) == false)
                    AddNewProfileLink(newLink);
            }
            e.Handled = true;
        }
        protected virtual void Event_Print_Click(object sender, RoutedEventArgs e) { Print(); e.Handled = true; }
        protected virtual void Event_Test_Click(object sender, RoutedEventArgs e) { ProfileEvents.EventsInstance.Events.Command_TestProfile.Broadcast(new com.NoArgs()); e.Handled = true;     }
        #endregion

        #region Private Implementation
        private void SetProfileLinkContextMenuText(MenuItem item)
        {
            if (item == null) { return; }

            var profileLink = item.Tag as ProfileLink;
            string fileName = string.Empty;

            if ((profileLink != null) && !string.IsNullOrEmpty(profileLink.Program))
            {
                fileName = System.IO.Path.GetFileNameWithoutExtension(profileLink.Program);
            }

            // RemoveLinkTo is a format string. {0} receives the program name without its
            // extension, or an empty string when there is none.
            item.Header = string.Format(resx.Localize.RemoveLinkTo, (string.IsNullOrEmpty(fileName)) ? string.Empty : fileName);
        }

        private void AddNewProfileLinkToContextMenu(ProfileLink newLink)
        {
            MenuItem menuItem   = new MenuItem(); // Our New ContextMenu_Entry. 
            menuItem.Click      += new RoutedEventHandler(Event_RemoveProfileToProgramLink);
            menuItem.Tag        = newLink; // attach the ProfileLink to the Menu Item for Courtsey
            menuItem.Style      = this.MenuItemStyle;
            menuItem.Template   = this.MenuItemTemplate;
            SetProfileLinkContextMenuText(menuItem); // Set The Text of our Profile

            // Add our Context Menu to the Parents ContextMenu
            m_myProfileLinkMenuItems.Add(menuItem);

            // The 48x48 icon feeds the tooltip and the 16x16 icon feeds the menu entry. Each
            // native icon and its bitmap are released once converted to a bitmap source. A missing
            // icon only leaves that image unset.
            Drawing.Icon icon       = ProfileLinking.FileIcon.GetFileIcon(newLink.Program, ProfileLinking.FileIcon.Size.Size48x48);
            ImageSource imageSource;
            ToolTip_Command command = new ToolTip_Command();
            command.Title           = System.IO.Path.GetFileNameWithoutExtension(newLink.Program);
            command.Description     = newLink.Program;
            menuItem.ToolTip        = new ToolTip() { Content = command, Style = this.ToolTipStyle };
            if (icon != null) 
            { 
                using (Drawing.Bitmap bitmap = icon.ToBitmap()) { imageSource = Helper.ImageHelpers.ConvertToBitmapSource(bitmap); }
                command.ImageSource = imageSource; 
                ProfileLinking.FileIcon.DestroyIcon(icon); 
            }

            icon                    = ProfileLinking.FileIcon.GetFileIcon(newLink.Program, ProfileLinking.FileIcon.Size.Size16x16);
            if (icon != null) 
            { 
                using (Drawing.Bitmap bitmap = icon.ToBitmap()) { imageSource = Helper.ImageHelpers.ConvertToBitmapSource(bitmap); }
                menuItem.Icon       = new Image() { Source = imageSource }; 
                ProfileLinking.FileIcon.DestroyIcon(icon); 
            }

            // Inserted directly after Link To Program, so the newest link appears first among the
            // link entries.
            CommandContextMenu.Items.Insert(CommandContextMenu.Items.IndexOf(this.MenuItem_LinkToProgram) + 1, menuItem);
        }

        /// <summary>
        /// This Profile Link is removed from the collection. Have the UI remove it from the ContextMenu, if it's there.
        /// </summary>
        private void RemoveProfileLinkFromContextMenu(ProfileLink link)
        {
            foreach (MenuItem item in m_myProfileLinkMenuItems.ToArray())
            {
                // Reference comparison: only the same ProfileLink instance matches.
                if(item.Tag as ProfileLink == link)
                {
                    m_myProfileLinkMenuItems.Remove(item);
                    CommandContextMenu.Items.Remove(item);
                    break;
                }
            }
        }

        private void RemoveProfileToProgramLink(MenuItem menuItem)
        {
            // Without a collection there is nothing to remove from or save.
            if (this.m_profileLinkCollection == null) { return; }

            // extract the link from the tag. It's correct, as we will not be showing the menu Item if it's wrong.
            if (menuItem == null) { return; }
            var link = menuItem.Tag as ProfileLink;

            // Remove the Link From the Collection. I.E "Our Main List"
            m_profileLinkCollection.Remove(link);
            m_profileLinkCollection.Save();                    // Finally, Serialize the list to file.
        }

        /// <summary>
        /// Read or profile from the Registry, and set our IsChecked Property
        /// </summary>
        private void UpdateDefaultProfileFromRegistry()
        {
            string strProfile = null;
            // If the registry read fails, the check is left as it was.
            if (Registry.GetStartupProfile(Mainstream.Alias, out strProfile))
            {
                SetDefaultProfileChecked(strProfile);
            }
        }

        /// <summary>
        /// Pass in a Profile. Our Menu Option will be checked to signify that the current Profile if the startup profile.
        /// </summary>
        /// <param name="profile">Filename of the Startup Profile</param>
        private void SetDefaultProfileChecked(string profile)
        {
            if (string.IsNullOrEmpty(profile))
            {
                MenuItem_SetAsDefault.IsChecked = false;
            }
            else if (string.Compare(profile, m_filename, false, CultureInfo.InvariantCulture) == 0)
            {
                // The Profile is the Startup Profile. Check off the Menu Options.
                MenuItem_SetAsDefault.IsChecked = true;
            }
            else
            {
                MenuItem_SetAsDefault.IsChecked = false;
            }
        }

        private void UpdateMenuOptionsStatus()
        {
            // Test and Apply need the current device to be plugged in.
            if (!Seeds.Instance.CurSeedPluggedIn)
            {
                MenuItem_Test.IsEnabled = false;
                MenuItem_Apply.IsEnabled = false;
            }
            else
            {
                MenuItem_Test.IsEnabled = true;
                MenuItem_Apply.IsEnabled = true;
            }
        }

        #endregion

        #region Event Handling
        /// <summary>
        /// Handle the Event For Profile-Process Link. This Event comes from our Menu Item, where the user wants to break the link between the process
        /// and this profile.
        /// </summary>
        private void Event_RemoveProfileToProgramLink(object sender, RoutedEventArgs e)
        {
            RemoveProfileToProgramLink(sender as MenuItem);
            e.Handled = true;
        }


        private void Event_ProfileButtonActivatedChanged(Zalvazo.CustomArgs.ProfileButtonActivatedChanged args)
        {
            UpdateMenuOptionsStatus(); // Enable/Disable the Context Menu Option.
        }

        /// <summary>
        /// a new Profile has been set as default for the given alias.
        /// </summary>
        private void Event_StartupProfileChanged(Zalvazo.CustomArgs.StartupProfileChangedEventArgs args)
        {
            // Startup changes for other aliases are ignored.
            if (args.Alias != Mainstream.Alias) { return; }  // Not this users alias. Get out.
            SetDefaultProfileChecked(args.Profile);
        }

        private void Event_DeviceChanged(Zalvazo.CustomArgs.DeviceChangedArgs args)
        {
            // Force MVVM Update
            UpdateDefaultProfileFromRegistry();
        }

        private void Event_ProfileLink_Added(object sender, ProfileLinkEventArgs args)
        {
            // We're the Lord of this profile, so if we don't match oh well.
            if (string.Compare(args.Link.Profile, m_filename, false, CultureInfo.InvariantCulture) == 0)
            {
                this.ProfileLinkList.Add(args.Link);
                this.AddNewProfileLinkToContextMenu(args.Link);
            }
        }

        private void Event_ProfileLink_Removed(object sender, ProfileLinkEventArgs args)
        {
            // Iterates over a snapshot because the matching link is removed inside the loop.
            foreach (ProfileLink pl in this.ProfileLinkList.ToArray())
            {
                if (pl == args.Link)
                {
                    this.ProfileLinkList.Remove(pl);
                    RemoveProfileLinkFromContextMenu(pl);
                    break;
                }
            }
        }

        /// <summary>
        /// On Showing of the Context Menu, Check the Profile for IsStartup and Check our Option.
        /// </summary>
        private void Event_ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            string strProfile = string.Empty;
            if (Registry.GetStartupProfile(Mainstream.Alias, out strProfile))
            {
                // A culture-sensitive, case-sensitive comparison of this file against the registry
                // value.
                bool fChecked           = ((string.Compare(m_filename, strProfile) == 0) ? true : false);

                // The event is broadcast only when the check disagrees with the registry. The
                // StartupProfileChanged handlers, this one included, then set the check.
                if ((MenuItem_SetAsDefault.IsChecked && !fChecked) ||
                    (!MenuItem_SetAsDefault.IsChecked && fChecked))
                {
                    // kick off our Rules broadcast. Menu option changed.
                    Zalvazo.ProfileEvents.EventsInstance.Events.StartupProfileChanged.Broadcast(
                        new Zalvazo.CustomArgs.StartupProfileChangedEventArgs(Mainstream.Alias, strProfile)
                    );
                }
            }
        }
        #endregion
    }
}
