using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using BraveRia.Schema.SD;
using Pr0fileEditorForms;
using Zalvazo.Helpers;
using Zalvazo.ProfileControl;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Edits the name, the icon and, for a CommandAction, the keystroke of a command.
    /// </summary>
    public partial class CommandEditor : UserControl
    {
        public CommandEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised by the OK button; the sender is the editor.
        /// </summary>
        public event EventHandler Accepted;

        /// <summary>
        /// Raised by the Cancel button; the sender is the editor.
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// The setter takes a working copy of the command (same Guid) and fills the fields from
        /// it; the caller's object is never changed. OK writes the edits into the copy, which the
        /// getter returns, so the caller copies what changed to the profile's own command, and
        /// Cancel leaves every command as it was.
        /// </summary>
        public Command Command
        {
            get { return m_command; }
            set
            {
                m_command = (value == null) ? null : Copy(value);
                NameUpdated = false;
                ImageUpdated = false;
                CommandUpdated = false;
                m_image = null;
                if (m_command != null && m_command.Icon != Guid.Empty)
                {
                    m_image = ProfileOperations.GetBitmapFromBlast(m_command.Icon);
                }
                CommandAction action = m_command as CommandAction;
                m_keystroke = (action == null) ? null : action.Keystroke;

                w_name.Text = (m_command == null) ? string.Empty : m_command.Name;
                w_keystroke.Text = m_keystroke;
                UpdateIcon();
                UpdateKeystrokeVisibility();
            }
        }

        /// <summary>
        /// The icon chosen by the user, or else the command's icon when it had one; may be null.
        /// </summary>
        public System.Drawing.Bitmap Image
        {
            get { return m_image; }
        }

        /// <summary>
        /// True hides the keystroke part; false shows everything the command has.
        /// </summary>
        public bool IsAdvanced
        {
            set
            {
                m_isAdvanced = value;
                UpdateKeystrokeVisibility();
            }
        }

        /// <summary>
        /// True when OK changed the name since Command was set.
        /// </summary>
        public bool NameUpdated { get; private set; }

        /// <summary>
        /// True when an image file was chosen since Command was set.
        /// </summary>
        public bool ImageUpdated { get; private set; }

        /// <summary>
        /// True when OK changed the keystroke since Command was set.
        /// </summary>
        public bool CommandUpdated { get; private set; }

        public void ApplyLocalizationStrings()
        {
            w_imageButton.Content = Localize.Import.ToUpper();
            w_clearKeystrokeButton.Content = Localize.Clear.ToUpper();
            w_okButton.Content = Localize.OK.ToUpper();
            w_cancelButton.Content = Localize.Cancel.ToUpper();
        }

        private static Command Copy(Command command)
        {
            CommandAction action = command as CommandAction;
            Command copy;
            if (action != null)
            {
                copy = new CommandAction(action.Guid) { Keystroke = action.Keystroke };
            }
            else
            {
                copy = new Command(command.Guid);
            }
            copy.Name = command.Name;
            copy.Icon = command.Icon;
            return copy;
        }

        private void UpdateIcon()
        {
            System.Drawing.Bitmap shown = (m_image != null) ? m_image : Properties.Resources.DefaultCommandIcon;
            w_icon.Source = ImageHelpers.ConvertToBitmapSource(shown);
        }

        private void UpdateKeystrokeVisibility()
        {
            Visibility visibility = (!m_isAdvanced && m_command is CommandAction) ? Visibility.Visible : Visibility.Collapsed;
            w_keystrokeLabel.Visibility = visibility;
            w_keystroke.Visibility = visibility;
            w_clearKeystrokeButton.Visibility = visibility;
        }

        /// <summary>
        /// Writes a key and the modifiers held with it like "Ctrl+Shift+A".
        /// </summary>
        private static string FormatKeystroke(ModifierKeys modifiers, Key key)
        {
            StringBuilder text = new StringBuilder();
            if ((modifiers & ModifierKeys.Control) != 0)
            {
                text.Append("Ctrl+");
            }
            if ((modifiers & ModifierKeys.Alt) != 0)
            {
                text.Append("Alt+");
            }
            if ((modifiers & ModifierKeys.Shift) != 0)
            {
                text.Append("Shift+");
            }
            if ((modifiers & ModifierKeys.Windows) != 0)
            {
                text.Append("Win+");
            }

            if (key >= Key.D0 && key <= Key.D9)
            {
                text.Append(key - Key.D0);
            }
            else
            {
                text.Append(key.ToString());
            }
            return text.ToString();
        }

        private static bool IsModifierKey(Key key)
        {
            return key == Key.LeftCtrl || key == Key.RightCtrl
                || key == Key.LeftAlt || key == Key.RightAlt
                || key == Key.LeftShift || key == Key.RightShift
                || key == Key.LWin || key == Key.RWin;
        }

        private void Event_Keystroke_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key is recorded, so none of them may also type, move focus or press a button.
            e.Handled = true;

            // With Alt held (or F10) the key arrives as Key.System.
            Key key = (e.Key == Key.System) ? e.SystemKey : e.Key;
            if (IsModifierKey(key))
            {
                // Wait for the key the modifiers go with.
                return;
            }

            m_keystroke = FormatKeystroke(Keyboard.Modifiers, key);
            w_keystroke.Text = m_keystroke;
        }

        private void Event_ClearKeystroke_Click(object sender, RoutedEventArgs e)
        {
            m_keystroke = null;
            w_keystroke.Text = string.Empty;
        }

        private void Event_Image_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog imageFileDialog = new Microsoft.Win32.OpenFileDialog();
            imageFileDialog.Filter = "Images (*.png;*.bmp;*.jpg;*.jpeg;*.gif;*.ico)|*.png;*.bmp;*.jpg;*.jpeg;*.gif;*.ico";
            if (imageFileDialog.ShowDialog() != true)
            {
                return;
            }

            try
            {
                // Copied so that the file is not held open for the life of the bitmap.
                using (System.Drawing.Bitmap loaded = new System.Drawing.Bitmap(imageFileDialog.FileName))
                {
                    m_image = new System.Drawing.Bitmap(loaded);
                }
            }
            catch (Exception ex)
            {
                if (ex is ArgumentException || ex is IOException || ex is UnauthorizedAccessException)
                {
                    MessageBox.Show(Path.GetFileName(imageFileDialog.FileName), Localize.FileOpenFailed);
                    return;
                }
                throw;
            }

            ImageUpdated = true;
            UpdateIcon();
        }

        private void Event_Ok_Click(object sender, RoutedEventArgs e)
        {
            if (m_command != null)
            {
                // A blank name keeps the old one.
                string name = w_name.Text.Trim();
                if (name.Length > 0 && name != m_command.Name)
                {
                    m_command.Name = name;
                    NameUpdated = true;
                }

                CommandAction action = m_command as CommandAction;
                if (action != null && (m_keystroke ?? string.Empty) != (action.Keystroke ?? string.Empty))
                {
                    action.Keystroke = m_keystroke;
                    CommandUpdated = true;
                }
            }

            if (Accepted != null)
            {
                Accepted(this, EventArgs.Empty);
            }
        }

        private void Event_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        private Command m_command;
        private System.Drawing.Bitmap m_image;
        private string m_keystroke;
        private bool m_isAdvanced;
    }
}
