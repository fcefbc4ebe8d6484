using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream.Pages.Programming	
{
    /// <summary>
    /// Interaction logic for Test.xaml
    /// </summary>
	public partial class Test : UserControl
	{
        /// <summary>
        /// Only loads the XAML layout; this page has no code of its own.
        /// </summary>
        public Test()
		{
			this.InitializeComponent();
		}
	}
}
