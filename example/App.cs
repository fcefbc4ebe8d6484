// The example host's application: stands in for the real host program and opens the one window
// that holds the Mainstream view.
using System;
using System.Windows;

namespace Zalvazo.Branding.Mainstream.Example
{
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run(new MainWindow());
        }
    }
}
