// The example host's application: stands in for the real host program and opens the one window
// that holds the Mainstream view.
using System;
using System.Windows;

namespace Zalvazo.Branding.Mainstream.Example
{
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The first argument, when given, is the address of the update-package list.
            new App().Run(new MainWindow(args.Length > 0 ? args[0] : null));
        }
    }
}
