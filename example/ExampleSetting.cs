// The example's settings row, as a device plug-in hands it to the settings page: one byte in a
// feature report of its own, applied, reset and read back through the HID setting access.
using Zalvazo.Branding.Mainstream.Models.Device;
using Zalvazo.Branding.Mainstream.Services.Settings;
using Zalvazo.Branding.Mainstream.ViewModels;
using Zalvazo.WPF_ControlLib.MVVM;

namespace Zalvazo.Branding.Mainstream.Example
{
    /// <summary>
    /// ByteSetting sends and receives a single byte. Its factory value is fixed at construction,
    /// and Value starts at that factory value until a read or an edit changes it.
    /// </summary>
    public class ByteSetting : IHidSetting
    {
        private readonly byte m_factoryValue;

        public ByteSetting(byte featureId, byte factoryValue)
        {
            FeatureId = featureId;
            m_factoryValue = factoryValue;
            Value = factoryValue;
        }

        public byte FeatureId { get; private set; }

        public byte Value { get; set; }

        public void FactoryDefault()
        {
            Value = m_factoryValue;
        }

        public byte[] Serialize()
        {
            return new[] { Value };
        }

        public void Deserialize(byte[] bytes)
        {
            // Deserialize takes only the first byte, so any further bytes are ignored. An empty
            // array throws IndexOutOfRangeException.
            Value = bytes[0];
        }
    }

    /// <summary>
    /// ByteSettingItem is one row on the settings page. Apply writes the current Value through the
    /// access. Reset goes through ResetToFactoryDefaults, so it writes as well as restoring.
    /// </summary>
    public class ByteSettingItem : SettingItemViewModelBase
    {
        private readonly ByteSetting m_setting;
        private readonly ISettingsAccess m_access;

        public ByteSettingItem(string name, ByteSetting setting, ISettingsAccess access)
        {
            Name = name;
            m_setting = setting;
            m_access = access;
            Apply = new DelegateCommand(a => m_access.Write(m_setting));
            Reset = new DelegateCommand(a => ResetToFactoryDefaults());
            // GetLatestValues runs last in the constructor because it uses m_access and m_setting.
            // This means the row's first read happens once both fields are set.
            GetLatestValues();
        }

        public override bool DeviceAvailable
        {
            get { return m_access.HardwareAvailable; }
        }

        public override void ResetToFactoryDefaults()
        {
            // The local value is restored before the write, so the device is sent the factory byte
            // rather than the last edited one.
            m_setting.FactoryDefault();
            m_access.Write(m_setting);
        }

        public override void GetLatestValues()
        {
            m_access.Read(m_setting);
        }
    }
}
