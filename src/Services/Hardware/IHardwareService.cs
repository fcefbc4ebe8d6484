namespace Zalvazo.Branding.Mainstream.Services.Hardware
{
    using System;
    using Zalvazo.Devices;

    /// <summary>
    /// Service for Hardware support.
    /// </summary>
    public interface IHardwareService
    {
        /// <summary>
        /// Event triggered when hardware changes.
        /// </summary>
        event EventHandler HardwareChanged;

        /// <summary>
        /// Gets the toronto device.
        /// </summary>
        TorontoDevice TorontoDevice { get; }

        /// <summary>
        /// Initialize the service.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Uninitalize the service.
        /// </summary>
        void Uninitialize();
    }

    /// <summary>
    /// Service for HID and DPI support.
    /// </summary>
    public interface IHidDpiHardwareService : IHardwareService
    {
        /// <summary>
        /// Gets the dpi device.
        /// </summary>
        DpiDevice DpiDevice { get; }

        /// <summary>
        /// Gets the hid device.
        /// </summary>
        HidDevice HidDevice { get; }
    }
}
