/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Zalvazo.WPF_ControlLib.Colour;
namespace Zalvazo.Branding.Mainstream.Kameleon.UserControls
{
	/// <summary>
	/// Interaction logic for ColourEditor.xaml
	/// </summary>
	public partial class ColourEditor : UserControl
	{
		public ColourEditor()
		{
			// Builds the XAML-defined children; named elements stay null until this call returns.
			this.InitializeComponent();
		}
	}
}
