/*
 * Tests HidSettingAccess on a single fake HID link. A FixedHardwareService hands the access either
 * an opened HidDevice or null. Feature reports begin with the feature id, and every SettingChanged
 * raise records that id in m_changedFeatures. Dispose detaches the link so the next test can
 * attach it again.
 */
using System;
using System.Collections.Generic;

using Xunit;

using Zalvazo.Branding.Mainstream.Services.Settings;
using Zalvazo.Devices;

namespace Zalvazo.Branding.Mainstream.Tests.Services
{
    public class HidSettingAccessTests : IDisposable
    {
        private const string LINK_NAME = @"\\?\hid#vid_1e7d&pid_2d51&mi_01#7&1&0001#{4d1e55b2-f16f-11cf-88cb-001111000030}";

        private readonly List<byte> m_changedFeatures = new List<byte>();

        public void Dispose()
        {
            DeviceBus.Detach(LINK_NAME);
        }

        [Fact]
        public void Read_HandsPayloadWithoutReportIdToSettingAndRaisesSettingChanged()
        {
            var device = OpenDevice(4);
            // The report is id 5 followed by the payload 7, 8, 9. The setting with id 5 must
            // receive only the payload.
            device.SetFeature(new byte[] { 5, 7, 8, 9 });
            var setting = new RecordingSetting(5);

            CreateAccess(device).Read(setting);

            Assert.Equal(new byte[] { 7, 8, 9 }, setting.Deserialized);
            Assert.Equal(new byte[] { 5 }, m_changedFeatures);
        }

        [Fact]
        public void Read_WithoutDevice_FallsBackToFactoryDefaultSilently()
        {
            var setting = new RecordingSetting(5);

            // With no device, the setting falls back to its factory default once, and no
            // SettingChanged is raised.
            CreateAccess(null).Read(setting);

            Assert.Equal(1, setting.FactoryDefaultCalls);
            Assert.Null(setting.Deserialized);
            Assert.Empty(m_changedFeatures);
        }

        [Fact]
        public void Write_SendsFeatureIdFollowedByPayloadAndRaisesSettingChanged()
        {
            var device = OpenDevice(3);

            CreateAccess(device).Write(new RecordingSetting(5, 1, 2));

            // Reading feature 5 back gives the id followed by the payload 1, 2, which fills the
            // 3-byte report length.
            Assert.Equal(new byte[] { 5, 1, 2 }, device.GetFeature(5, 0));
            Assert.Equal(new byte[] { 5 }, m_changedFeatures);
        }

        [Fact]
        public void SaveCurrentHardware_SendsSaveReport()
        {
            var device = OpenDevice(2);

            CreateAccess(device).SaveCurrentHardware();

            // The save request arrives as feature report 1 with the bytes 1, 1, in a 2-byte
            // report.
            Assert.Equal(new byte[] { 1, 1 }, device.GetFeature(1, 0));
        }

        private static HidDevice OpenDevice(int featureReportByteLength)
        {
            DeviceBus.Attach(LINK_NAME, featureReportByteLength);
            return new HidDevice(LINK_NAME);
        }

        private HidSettingAccess CreateAccess(HidDevice device)
        {
            var access = new HidSettingAccess(new FixedHardwareService(device));
            access.SettingChanged += (sender, args) => m_changedFeatures.Add(args.FeatureChanged);
            return access;
        }
    }
}
