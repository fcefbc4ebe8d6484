/*
 * Shows one profile entry as a WPF user control and hands almost every profile operation to a
 * ClassicProfile mediator. The constructor passes the control's XAML styles to the mediator and
 * subscribes to the mediator's Rename event and command-menu keys; Dispose removes those
 * subscriptions again. Mouse handling tracks whether a press began inside the control, so that
 * only a press and release both inside count as a click. Such a click loads an unselected profile,
 * starts an inline rename on a selected one, or opens the command menu on right-click. A confirmed
 * rename moves the file on disk, updates the current profile and broadcasts the change. Dropped
 * .exe and .lnk files become links to this profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Zalvazo.ProfileEditorControl;
using Zalvazo.ProfileEvents;

namespace Zalvazo.Branding.Mainstream.Profiles
{
	/// <summary>
	/// Interaction logic for ProfileItem.xaml
	/// </summary>
	public partial class ProfileItem : UserControl, IDisposable
    {
        /// <summary>
        /// Once the rename text reaches this many characters, PreviewKeyDown swallows every key
        /// except the editing keys listed there.
        /// </summary>
        const int MAX_PATH = 238;

        /// <summary>
        /// Makes Dispose run its unhooking and mediator disposal at most once, whether it is called
        /// directly or from the finalizer.
        /// </summary>
        private bool m_disposed;

        // This is set to true when the LeftMouseDown or RightMouseDown
        // mouse event occurred inside this control.  When the mouse is
        // released, it is only considered "clicked" if this was true.
        private bool m_clickedInControl;

		public ProfileItem(ClassicProfile mediator)
        {
			this.InitializeComponent();
			// Clone passes its own mediator here, so several items can hold the same mediator.
			// Each one adds its own Rename handler and sets the styles again on that shared
			// mediator.
			this.Mediator = mediator;			
			this.Mediator.Rename += this.Event_Mediator_Rename;
			this.Mediator.MenuItemStyle = this.Resources["ContextMenu_Style1_MenuItem"] as Style;
			this.Mediator.MenuItemTemplate = this.Resources["ContextMenu_ControlTemplate1_MenuItem"] as ControlTemplate;
			this.Mediator.ContextMenuStyle = this.Resources["ContextMenu_Style1"] as Style;
			this.Mediator.SeparatorStyle = this.Resources["ContextMenu_Style1_Separator"] as Style;
			this.Mediator.ToolTipStyle = this.Resources["ToolTip_Style1"] as Style;			
			this.Mediator.SetupFinished();

			// Make sure we're not selected, since the user can clone profiles that are selected.
			this.IsSelected = false;

			// Hide the profiled indicator until we know if it is profiled or not.
			this.w_isProfiled.Visibility = Visibility.Hidden;

			// Update the Mediator with the current font family.
            this.Mediator.FontFamily = this.FontFamily;

			// Subscribe to it's keyboard events.
			this.Mediator.CommandMenu.KeyUp += this.Event_Keyboard_KeyUp;
			// The arrow's context menu is the mediator's command menu itself, so the arrow click
			// and the right-click both open that same menu.
			this.w_commandMenuArrow.ContextMenu = this.Mediator.CommandMenu;
            this.w_renameTextBox.Visibility = Visibility.Collapsed;
            
            // The control and the open command menu both route KeyUp to one handler, so F2 and
            // Ctrl+P work whether focus is on the item or in the menu.
            this.KeyUp += this.Event_Keyboard_KeyUp;
		}

        ~ProfileItem()
        {
            this.Dispose();
        }

        /// <summary>
        /// The flag is stored only as the indicator's visibility. Hidden, rather than Collapsed,
        /// keeps the indicator's layout space while it is not shown.
        /// </summary>
        public bool IsProfiled
        {
            get
            {
                return (this.w_isProfiled.Visibility == Visibility.Visible);
            }
            set
            {                
                this.w_isProfiled.Visibility = (value == true) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// The setter stores the name in the mediator and then shows the mediator's value, so the
        /// label reflects whatever the mediator keeps.
        /// </summary>
        public string ProfileName
        {
            get
            {
                return this.Mediator.ProfileName;
            }
            set
            {
                this.Mediator.ProfileName = value;
                this.w_name.Content = this.Mediator.ProfileName;
            }
        }

        /// <summary>
        /// Setting a path refreshes the label from the mediator's ProfileName and then shows or
        /// collapses the item. For example, a path to a deleted file, or an empty path, collapses
        /// the item.
        /// </summary>
        public string Filename
        {
            get
            {
                return this.Mediator.Filename;
            }
            set
            {
                this.Mediator.Filename = value;
                
                // Update the profile name based on the new filename.
                this.w_name.Content = this.Mediator.ProfileName;

                // Auto-hide profiles that no longer exist.
                if (String.IsNullOrEmpty(this.Mediator.Filename) || !System.IO.File.Exists(this.Mediator.Filename))
                {
                    this.Visibility = Visibility.Collapsed;
                    return;
                }
                this.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Selection is stored as the visibility of w_selected. Selecting clears the hover
        /// background and takes keyboard focus, so F2 and Ctrl+P reach KeyUp. Deselecting closes
        /// any open rename box.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return (this.w_selected.Visibility == Visibility.Visible);
            }
            set
            {
                if (value == true)
                {
                    this.w_selected.Visibility = Visibility.Visible;
                    this.w_nameGrid.Background = null;
                    Keyboard.Focus(this);
                }
                else
                {
                    this.w_selected.Visibility = Visibility.Hidden;                    
                    this.CancelRename();
                }                
            }
        }

        internal string ResetProfile
        {
            get { return this.Mediator.DefaultProfile; }
            set { this.Mediator.DefaultProfile = value; }
        }

        internal Zalvazo.ProfileLinking.ProfileLinkCollection LinkCollection
        {
            get { return this.Mediator.LinkCollection; }
            set { this.Mediator.LinkCollection = value; }
        }

        private ClassicProfile Mediator
        {
            get;
            set;
        }

        #region Methods

        /// <summary>
        /// Returns a clone, sharing a reference to the same update mediator.
        /// </summary>
        public ProfileItem Clone()
        {
			// The object initializer sets Filename after the constructor has run, so the copy gets
			// its own file-existence check and starts unselected.
			return new ProfileItem(this.Mediator) { Filename = this.Filename, ResetProfile = this.ResetProfile };
        }

        /// <summary>
        /// Because clones share the mediator, disposing any one item also disposes the mediator
        /// held by all of them.
        /// </summary>
        public void Dispose()
        {
            if (this.m_disposed == true) return;
            this.Mediator.CommandMenu.KeyUp -= this.Event_Keyboard_KeyUp;
            this.Mediator.Rename -= this.Event_Mediator_Rename;
            this.Mediator.Dispose();
            this.KeyUp -= this.Event_Keyboard_KeyUp;
            this.m_disposed = true;
        }

        public void Rename()
        {
            // Does nothing when the mediator reports the profile as not renameable. Otherwise the
            // box is seeded with the shown name and its text selected, so typing replaces the
            // whole name.
            if (this.Mediator.IsRenameable == false) return;
            this.w_renameTextBox.Text = this.w_name.Content as string;
            this.w_renameTextBox.Visibility = Visibility.Visible;
            this.w_renameTextBox.SelectAll();
            this.w_renameTextBox.Focus();
            Keyboard.Focus(this.w_renameTextBox);
        }

        public void Delete()
        {
            this.Mediator.Delete();
        }

        public void Reset()
        {
            this.Mediator.Reset();
        }

        public void Apply()
        {
            this.Mediator.Apply();
        }

        public void Load()
        {
            this.Mediator.Load();
            // Makes the item visible even if the Filename check collapsed it earlier.
            this.Visibility = Visibility.Visible;
        }

        #endregion

        #region "Events

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // Uses the preview event so the flag is set even when a child element handles the
            // press.
            this.m_clickedInControl = true;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            // A click inside the open rename box is left to the box, so the caret can be placed.
            if (this.w_renameTextBox.IsMouseOver) return;

            // If the mouse down/up both occurred inside this control, consider it clicked.
            if (this.m_clickedInControl && this.IsSelected)
            {
                this.Rename();
                e.Handled = true;
            }
            else if (this.m_clickedInControl)
            {                
                this.Load();
                e.Handled = true;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Only unselected items get the hover highlight; a selected item keeps the background
            // that IsSelected cleared.
            if (this.IsSelected) return;
            this.w_nameGrid.Background = (SolidColorBrush)this.Resources["MenuMouseOverBrush"];
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Clearing the flag means that a press inside followed by a release outside the
            // control is not treated as a click.
            this.m_clickedInControl = false;
            if (this.IsSelected) return;
            this.w_nameGrid.Background = null;            
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            this.m_clickedInControl = true;
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonUp(e);

            // An unselected item is loaded before its menu opens; a selected item only opens the
            // menu. The flag is cleared afterwards in both cases.
            if (this.m_clickedInControl && !this.IsSelected)
            {                
                this.Load();
                this.w_commandMenuArrow.ContextMenu.IsOpen = true;
                e.Handled = true;
            }

            if (this.m_clickedInControl && this.IsSelected)
            {
                this.w_commandMenuArrow.ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            this.m_clickedInControl = false;
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            // Only file drops show the link cursor; any other data shows none.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            List<string> dropFiles = GetDropFiles(e);
            string extension;
            foreach (string file in dropFiles )
            {
                // The extension is lower-cased, so ".EXE" or ".LNK" is linked as well; other files
                // are skipped.
                extension = Path.GetExtension(file).ToLowerInvariant();
                if (string.Equals(extension, ".exe") | string.Equals(extension, ".lnk"))
                {
                    // For example, "Game.EXE" gives ".exe" and is linked to this profile's
                    // Filename, while "notes.txt" is ignored.
                    Mediator.AddNewProfileLink(new ProfileLinking.ProfileLink(file, Filename));
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Extract all filenames from a WPF DragEventArgs e
        /// </summary>
        /// <param name="e">drop event argument reference</param>
        /// <returns>List of filenames. Returns an empty list if no filenames were in the Clipboard DataFormat.FileDrop</returns>
        private static List<string> GetDropFiles(DragEventArgs e)
        {
            // Copies the dropped paths into a new list, which is empty when no FileDrop data is
            // present. The true argument lets WPF convert the data to that format.
            List<string> paths = new List<string>();
            string[] fileNames = null;
            DataObject dataObject = e.Data as DataObject;
            string[] format = dataObject.GetFormats();
            
            if (dataObject.GetDataPresent(DataFormats.FileDrop))
            {
                fileNames = dataObject.GetData(DataFormats.FileDrop, true) as string[];
                // at least one file has been dropped
                if (fileNames.Length>0)
                {
                    foreach (string fileName in fileNames)
                        paths.Add(fileName);
                }
            }
            return paths;
        }

        private void Event_Mediator_Rename(object sender, EventArgs e)
        {
            // Lets the mediator start the inline rename.
            this.Rename();
        }

        private void CancelRename()
        {
            this.w_renameTextBox.Visibility = Visibility.Collapsed;
            // Moves keyboard focus to w_keyboardFocus so the box really loses focus. The typed
            // text is dropped without being applied.
            Keyboard.Focus(this.w_keyboardFocus);
        }

        private void FinishRename()
        {
            // Empty text is ignored and the box stays open.
            if (String.IsNullOrEmpty(this.w_renameTextBox.Text)) return;
            try
            {
                // Rename the profile name.
                string newName = this.w_renameTextBox.Text;
                // The old name comes from ProfileDoc's current profile, not from this item's
                // label.
                string oldName = ProfileDoc.Instance.Profile.CurrentProfile.Name;

                // Rename the file.
                string oldFilename = this.Filename;
                // Keeps the directory and extension and swaps only the base name. For example,
                // "C:\P\Old.xml" renamed to "New" becomes "C:\P\New.xml".
                string newFilename = Path.GetDirectoryName(this.Filename) + "\\" + newName + Path.GetExtension(this.Filename);
                // The file is moved first. The profile name, Filename, title path and the
                // broadcast only happen if the move succeeds.
                System.IO.File.Move(this.Filename, newFilename);
                ProfileDoc.Instance.Profile.CurrentProfile.Name = newName;
                this.Filename = newFilename;
                if (this.IsSelected)
                {
                    // The document title follows the new path only when this item is the selected
                    // one.
                    ProfileDoc.Instance.Profile.Doc.Title.Path = this.Filename;
                }
                this.w_renameTextBox.Visibility = Visibility.Collapsed;

                // notify the profile linking system that we have changed the profile name
                ProfileEvents.EventsInstance.Events.ProfileRenamed.Broadcast(
                    new CustomArgs.ProfileRenamedEventArgs(oldFilename, newFilename, oldName, newName ));
                // redirect focus from profile title
                Keyboard.Focus(this.w_keyboardFocus);
            }
            catch (Exception e)
            {
                // On failure the box stays open with its text, and focus goes back to it so the
                // user can correct the name.
                MessageBox.Show( Pr0fileEditorForms.Localize.Rename, e.Message); 
                this.w_renameTextBox.Focus();
            }
        }

        private void Event_CommandMenuArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the arrow opens the same command menu as a right-click.
            this.w_commandMenuArrow.ContextMenu.IsOpen = true;
            e.Handled = true;
        }

        private void Event_RenameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clicking anywhere else discards the edit.
            this.CancelRename();
        }

        private void Event_RenameTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Return is marked handled so it goes no further once the rename has been
                    // tried.
                    e.Handled = true;
                    this.FinishRename();
                    break;

                case Key.Escape:
                case Key.Cancel:
                    this.CancelRename();                
                    break;

                // Allow special characters.
                case Key.LeftShift:
                // These editing keys bypass the length check, so text at the limit can still be
                // shortened or navigated.
                case Key.RightShift:
                case Key.Left:
                case Key.Right:
                case Key.Back:
                case Key.Delete:
                    // no need to test any other conditions
                    break;

                default:
                    // At the limit, every other key is swallowed before it reaches the box.
                    if (this.w_renameTextBox.Text.Length >= MAX_PATH)
                    {
                        e.Handled = true;
                    }
                    break;  
            }
        }

        private void Event_RenameTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects a typed character if it is one that file names cannot contain. Keys filtered
            // by PreviewKeyDown never get here.
            char[] invalidFilenameChars = Path.GetInvalidFileNameChars();
            // Only the first character of the input is checked against the invalid file-name set,
            // e.g. '\' or ':'. An empty composition has nothing to check.
            if (String.IsNullOrEmpty(e.Text)) return;
            char enteredChar = e.Text[0];

            foreach (char invalidChar in invalidFilenameChars)
            {
                if (invalidChar == enteredChar)
                {
                    e.Handled = true;
                    break;
                }
            }
        }

        private void Event_Keyboard_KeyUp(object sender, KeyEventArgs e)
        {
            // If we are able to rename, start renaming.
            if (e.Key == Key.F2 && this.Mediator.IsRenameable)
            {
                // F2 starts a rename only when the mediator allows it.
                this.Rename();
                e.Handled = true;
            }

            // Detecting when the CTRL + P key sequence has been released is used to Print the profile.
            if (e.Key == Key.P && ((Keyboard.GetKeyStates(Key.RightCtrl) | Keyboard.GetKeyStates(Key.LeftCtrl)) & KeyStates.Down) == KeyStates.Down)
            {
                // The states of both Ctrl keys are combined with OR, so holding either the left or
                // the right Ctrl when P is released prints.
                this.Mediator.Print();
                e.Handled = true;
            }
        }
		
		#endregion



    }
}
