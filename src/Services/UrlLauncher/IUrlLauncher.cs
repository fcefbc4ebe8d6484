namespace Zalvazo.Branding.Mainstream.Services.UrlLauncher
{
    using System;

    /// <summary>
    /// A service that can launch specific urls either in the default browser or an internal
    /// popup browser.
    /// </summary>
    public interface IUrlLauncher
    {
        /// <summary>
        /// Returns if a url exists.
        /// </summary>
        /// <param name="pageName">The page name.</param>
        /// <returns>True if the url exists.</returns>
        bool Exists(Uri pageName);

        /// <summary>
        /// Launches the page externally (default browser) or internally in a dialog.
        /// </summary>
        /// <param name="pageName">The page to launch.</param>
        void Launch(Uri pageName);
    }
}
