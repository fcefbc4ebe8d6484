using System;

using Zalvazo.Internet;

namespace Zalvazo.Branding.Mainstream.Services.UrlLauncher
{
    /// <summary>
    /// Adapts IUrlLauncher to the Zalvazo.Internet helpers by passing the URI as text.
    /// </summary>
    public class ZalvazoUrlLauncher : IUrlLauncher
    {
        public bool Exists(Uri pageName)
        {
            return Internet.Url.Exists(pageName.ToString());
        }

        public void Launch(Uri pageName)
        {
            Internet.Url.Launch(pageName.ToString(), null);
        }
    }
}
