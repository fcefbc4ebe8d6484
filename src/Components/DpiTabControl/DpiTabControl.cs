using System.Windows.Controls;

namespace Zalvazo.Branding.Mainstream.Components.DpiTabControl
{
    /// <summary>
    /// Tab strip above the DPI settings of the test page; a plain TabControl.
    /// </summary>
    public class DpiTabControl : TabControl
    {
    }
}
