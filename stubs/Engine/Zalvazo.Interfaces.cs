// Stand-in for the host program's interfaces (Zalvazo.Interfaces) between the host and its views:
// the view the host shows, the seed list it hands over, self-creating adorners and the handlers
// of the view's support links.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Zalvazo.DeviceSeeds;

namespace Zalvazo.Interfaces
{
    /// <summary>The view the host program shows and drives.</summary>
    public interface IApplicationView
    {
        void Initialize(BraveRia.Schema.SD.Controller controller, BraveRia.Schema.SD.Profile profile);

        void Uninitialize();

        void ApplyLocalizationStrings();

        /// <summary>Adds a page at index (clamped); device plug-ins fill it.</summary>
        TabItem AddPage(int index);

        void AddUIElement(UIElement element);

        void RemoveUIElement(UIElement element);
    }

    /// <summary>A view that shows the devices the host knows.</summary>
    public interface IShowSeedList
    {
        List<Seed> SeedList { set; }
    }

    /// <summary>An adorner that makes a like one for another element.</summary>
    public interface ISelfCreatingAdorner
    {
        Adorner CreateNewAdorner(UIElement adornedElement);
    }

    public delegate void DownloadProfilesEventHandler(object sender, EventArgs e);

    public delegate void DownloadSoftwareEventHandler(object sender, EventArgs e);

    public delegate void ViewManualEventHandler(object sender, EventArgs e);

    public delegate void ContactUsEventHandler(object sender, EventArgs e);
}
