/*
 * These are test doubles for the settings code. One hardware service hands back a given HID
 * handle, and one setting returns a fixed payload while recording what it is given. An item double
 * and an access double both append plain strings to one shared list, so a test can check the order
 * of calls across items and access together. None of them raise events, and availability is always
 * true.
 */
using System;
using System.Collections.Generic;

using Zalvazo.Branding.Mainstream.Models.Device;
using Zalvazo.Branding.Mainstream.Services.Hardware;
using Zalvazo.Branding.Mainstream.Services.Settings;
using Zalvazo.Branding.Mainstream.ViewModels;
using Zalvazo.Devices;

namespace Zalvazo.Branding.Mainstream.Tests
{
    /// <summary>
    /// A hardware service that hands out the HID handle it is given.
    /// </summary>
    public class FixedHardwareService : IHidDpiHardwareService
    {
        public FixedHardwareService(HidDevice hidDevice)
        {
            HidDevice = hidDevice;
        }

        public event EventHandler HardwareChanged
        {
            // Both accessors are empty, so a subscribed handler is never called.
            add { }
            remove { }
        }

        /// <summary>
        /// Only HidDevice is set. DpiDevice and TorontoDevice are always null.
        /// </summary>
        public DpiDevice DpiDevice { get { return null; } }
        public HidDevice HidDevice { get; private set; }
        public TorontoDevice TorontoDevice { get { return null; } }

        public void Initialize()
        {
        }

        public void Uninitialize()
        {
        }
    }

    /// <summary>
    /// A setting that serializes to a fixed payload and keeps what it was given.
    /// </summary>
    public class RecordingSetting : IHidSetting
    {
        /// <summary>
        /// Because of params, a test can write the payload bytes inline. Serialize returns this
        /// same array object.
        /// </summary>
        public RecordingSetting(byte featureId, params byte[] payload)
        {
            FeatureId = featureId;
            Payload = payload;
        }

        public byte FeatureId { get; private set; }
        public byte[] Payload { get; private set; }
        public byte[] Deserialized { get; private set; }
        public int FactoryDefaultCalls { get; private set; }

        public void FactoryDefault()
        {
            // FactoryDefaultCalls only counts calls. Payload is left unchanged.
            FactoryDefaultCalls++;
        }

        public byte[] Serialize()
        {
            return Payload;
        }

        public void Deserialize(byte[] bytes)
        {
            // The double keeps the array reference it was passed, not a copy.
            Deserialized = bytes;
        }
    }

    /// <summary>
    /// Setting items and settings access that write what is called on them to one shared log.
    /// </summary>
    public class RecordingSettingItem : ISettingItemViewModel
    {
        /// <summary>
        /// The same list instance is given to several doubles. Item entries read like "reset A" or
        /// "read A".
        /// </summary>
        private readonly List<string> m_log;

        public RecordingSettingItem(string name, List<string> log)
        {
            Name = name;
            m_log = log;
        }

        public bool DeviceAvailable { get { return true; } }
        public string Name { get; private set; }
        public WPF_ControlLib.MVVM.DelegateCommand Apply { get { return null; } }
        public WPF_ControlLib.MVVM.DelegateCommand Reset { get { return null; } }

        public void ResetToFactoryDefaults()
        {
            m_log.Add("reset " + Name);
        }

        public void GetLatestValues()
        {
            m_log.Add("read " + Name);
        }
    }

    public class RecordingSettingsAccess : ISettingsAccess
    {
        private readonly List<string> m_log;

        public RecordingSettingsAccess(List<string> log)
        {
            m_log = log;
        }

        public event EventHandler<SettingChangedArgs> SettingChanged
        {
            add { }
            remove { }
        }

        public bool HardwareAvailable { get { return true; } }

        public void Read(IHidSetting setting)
        {
            // The feature id is written in decimal, so feature 0x20 logs as "read 32", and a write
            // logs as "write 32".
            m_log.Add("read " + setting.FeatureId);
        }

        public void Write(IHidSetting setting)
        {
            m_log.Add("write " + setting.FeatureId);
        }

        public void SaveCurrentHardware()
        {
            m_log.Add("save");
        }
    }
}
