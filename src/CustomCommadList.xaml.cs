using System;
using System.Windows;
using System.Windows.Controls;

using Pr0fileEditorForms;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// The commands of the loaded profile that are not default commands, with a button that
    /// asks for a new one.
    /// </summary>
    public partial class CustomCommadList : UserControl
    {
        public CustomCommadList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised by the create-new button; the owner opens the command editor.
        /// </summary>
        public event EventHandler CreateNewCommand;

        public void ApplyLocalizationStrings()
        {
            w_createNewButton.Content = Localize.CreateNew.ToUpper();
        }

        private void Event_CreateNew_Click(object sender, RoutedEventArgs e)
        {
            if (CreateNewCommand != null)
            {
                CreateNewCommand(this, EventArgs.Empty);
            }
        }
    }
}
