/*
 * Reads and writes IHidSetting objects as HID feature reports on the hardware service's HidDevice,
 * and raises SettingChanged with the feature ID after each transfer. Read falls back to the
 * setting's factory defaults when no HID device is present, while Write and SaveCurrentHardware
 * need one.
 */
using System;
using System.Linq;

using Zalvazo.Branding.Mainstream.Models.Device;
using Zalvazo.Branding.Mainstream.Services.Hardware;

namespace Zalvazo.Branding.Mainstream.Services.Settings
{
    public class HidSettingAccess : ISettingsAccess
    {
        private readonly IHidDpiHardwareService m_hardwareService;

        public HidSettingAccess()
            : this(new HidDpiHardwareService())
        {
        }

        public HidSettingAccess(IHidDpiHardwareService hardwareService)
        {
            m_hardwareService = hardwareService;
        }

        public event EventHandler<SettingChangedArgs> SettingChanged;

        public bool HardwareAvailable { get { return m_hardwareService.HidDevice != null; } }

        public void Read(IHidSetting setting)
        {
            // Without a device the setting resets itself, and no SettingChanged event is raised.
            if (m_hardwareService.HidDevice == null)
            {
                setting.FactoryDefault();
            }
            else
            {

                var inputData = m_hardwareService.HidDevice.GetFeature(setting.FeatureId, 0).ToList();
                // The first byte of the returned report is dropped, so Deserialize receives only
                // the bytes after it; Write puts the feature ID back in that position.
                inputData.RemoveAt(0);

                setting.Deserialize(inputData.ToArray());

                if (SettingChanged != null)
                    SettingChanged(this, new SettingChangedArgs(setting.FeatureId));
            }
        }

        public void Write(IHidSetting setting)
        {
            // Requires a HID device to be present, so callers should check HardwareAvailable
            // first.
            m_hardwareService.HidDevice.SetFeature(KeyValuePairToSingleArray(setting.FeatureId, setting.Serialize()), 0);

            if (SettingChanged != null)
                SettingChanged(this, new SettingChangedArgs(setting.FeatureId));
        }

        public void SaveCurrentHardware()
        {
            m_hardwareService.HidDevice.SetFeature(new byte[] { 0x01, 0x01 });
        }

        /// <summary>
        /// Puts the feature ID in front of the payload; for example, ID 5 with {10, 20} gives {5,
        /// 10, 20}.
        /// </summary>
        private byte[] KeyValuePairToSingleArray(byte featureId, byte[] values)
        {
            var list = new System.Collections.Generic.List<byte>((new[] { featureId }));
            list.AddRange(values);
            return list.ToArray();
        }
    }
}
