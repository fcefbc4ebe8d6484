/*
 * Base view model for support pages. It gives them a command that takes a URL string and opens it
 * through the injected IUrlLauncher, or shows a connection message when the launcher reports that
 * the URL does not exist.
 */
using System;
using System.Windows;

using Zalvazo.Branding.Mainstream.Services.UrlLauncher;
using Zalvazo.WPF_ControlLib.MVVM;

namespace Zalvazo.Branding.Mainstream.ViewModels
{
    public abstract class SupportViewModelBase : ViewModelBase
    {
        private readonly IUrlLauncher m_launcher;

        protected SupportViewModelBase(IUrlLauncher launcher)
        {
            m_launcher = launcher;

            LaunchUrlCommand = new DelegateCommand<string>(Command_LaunchUrl);
        }

        public DelegateCommand<string> LaunchUrlCommand { get; private set; }

        private void Command_LaunchUrl(string supportUrl)
        {
            // new Uri throws for null or malformed text, so the command parameter must be an
            // absolute URL.
            if (m_launcher.Exists(new Uri(supportUrl)))
                m_launcher.Launch(new Uri(supportUrl));

            else
                MessageBox.Show("Connection Timed Out", "Unable to connect to the server. Ensure connection to the internet is available.", Visibility.Collapsed);
        }
    }
}
