#pragma warning disable 1591
using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interaction logic for ItemsRectangle.xaml
    /// </summary>
    public partial class ItemsRectangle : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ItemsRectangle()
        {
            // Empty container control; all layout comes from the XAML grid.
            InitializeComponent();
        }
    }
}
#pragma warning restore 1591
