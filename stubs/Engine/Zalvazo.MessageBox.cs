// Stand-in for the host program's message box helper (Zalvazo.MessageBox): a message box that
// reads right to left when the interface language does.
using System.Globalization;
using System.Windows;

namespace Zalvazo.MessageBox
{
    public static class RtlAwareMessageBox
    {
        public static void MessageBoxOK(string text, string caption)
        {
            MessageBoxOptions options = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft
                ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign
                : MessageBoxOptions.None;
            System.Windows.MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, options);
        }
    }
}
