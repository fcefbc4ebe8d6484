/*
 * Tooltip content for a command, showing a title, a description and an optional image through
 * write-only properties that go straight into the named elements.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;

using System.ComponentModel;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Simple tooltip control to describe a basic command.
    /// </summary>
    public partial class ToolTip_Command : UserControl
    {
        #region Construction

        public ToolTip_Command()
        {
            InitializeComponent();
            // Hidden keeps the image's space until ImageSource is set, while a later null
            // collapses it.
            w_image.Visibility = Visibility.Hidden;
        }

        #endregion    // construction

        #region Public methods

        public string Title
        {
            set { w_title.Text = value; }
        }
        public string Description
        {
            set { w_description.Text = value; }
        }
        public ImageSource ImageSource
        {
            set
            {
                w_image.Source = value;
                // A null image collapses its area so the text closes up.
                if (value == null)
                {
                    w_image.Visibility = Visibility.Collapsed;
                }
                else
                {
                    w_image.Visibility = Visibility.Visible;
                }
            }
        }

        #endregion    // Public methods
    }
}
