namespace Zalvazo.Branding.Mainstream.Services.Settings
{
    using System;
    using Zalvazo.Branding.Mainstream.Models.Device;

    /// <summary>
    /// Service for changing the hid features on a device.
    /// </summary>
    public interface ISettingsAccess
    {
        /// <summary>
        /// Event triggered when settings changed.
        /// </summary>
        event EventHandler<SettingChangedArgs> SettingChanged;

        /// <summary>
        /// Gets a value indicating whether hardware is available.
        /// </summary>
        bool HardwareAvailable { get; }

        /// <summary>
        /// Read the hid data into the setting.
        /// </summary>
        /// <param name="setting">The setting to populate.</param>
        void Read(IHidSetting setting);

        /// <summary>
        /// Write the setting as hid data.
        /// </summary>
        /// <param name="setting">The setting to write.</param>
        void Write(IHidSetting setting);

        /// <summary>
        /// Saves the current hardware.
        /// </summary>
        void SaveCurrentHardware();
    }
}
