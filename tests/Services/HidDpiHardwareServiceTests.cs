/*
 * Tests that the DPI hardware service opens, swaps and closes its DPI, HID and Toronto devices as
 * the shared plugged-in seed changes, and counts how often it raises HardwareChanged. Each test
 * attaches fake interfaces on DeviceBus through AttachMouse and then sets
 * Seeds.Instance.PluggedInSeed. That property and the bus are global, so Dispose undoes all of it
 * after every test.
 */
using System;
using System.Collections.Generic;

using Xunit;

using Zalvazo.Branding.Mainstream.Services.Hardware;
using Zalvazo.CustomArgs;
using Zalvazo.DeviceSeeds;
using Zalvazo.Devices;
using Zalvazo.ProfileEvents;

namespace Zalvazo.Branding.Mainstream.Tests.Services
{
    /// <summary>
    /// The host attaches the mouse interfaces to the device bus and plugs its seed in, which
    /// broadcasts DeviceChanged to the initialized service.
    /// </summary>
    public class HidDpiHardwareServiceTests : IDisposable
    {
        private const string HID_INTERFACE = "{4d1e55b2-f16f-11cf-88cb-001111000030}";
        private const string DPI_INTERFACE = "{a5dcbf10-6530-11d2-901f-00c04fb951ed}";

        /// <summary>
        /// Every link name attached during a test, so Dispose can detach them all even when an
        /// assertion fails partway through.
        /// </summary>
        private readonly List<string> m_attached = new List<string>();
        private readonly HidDpiHardwareService m_service = new HidDpiHardwareService();
        /// <summary>
        /// One raise per change of plugged-in seed: plugging in a mouse gives 1, and unplugging it
        /// or plugging in another gives 2.
        /// </summary>
        private int m_hardwareChanges;

        public HidDpiHardwareServiceTests()
        {
            // The handler is subscribed before Initialize, so no raise after initialization goes
            // uncounted.
            m_service.HardwareChanged += (sender, args) => m_hardwareChanges++;
            m_service.Initialize();
        }

        public void Dispose()
        {
            m_service.Uninitialize();
            // The seed singleton outlives each test instance, so both the plugged-in seed and the
            // seed list are reset here to keep tests independent.
            Seeds.Instance.PluggedInSeed = null;
            Seeds.Instance.SeedList.Clear();
            foreach (var linkName in m_attached)
                DeviceBus.Detach(linkName);
        }

        [Fact]
        public void PluggingInSeed_OpensDevicesAndRaisesHardwareChanged()
        {
            // A feature report length of 8 lets the HID interface be opened, which the HidDevice
            // assertion below relies on.
            var seed = AttachMouse("2e01", 8);

            Seeds.Instance.PluggedInSeed = seed;

            Assert.Equal(seed.LinkName, m_service.DpiDevice.LinkName);
            Assert.Equal(HidLinkName("2e01"), m_service.HidDevice.LinkName);
            Assert.NotNull(m_service.TorontoDevice);
            Assert.Equal(1, m_hardwareChanges);
        }

        [Fact]
        public void UnpluggingSeed_ClosesAndClearsDevicesAndRaisesHardwareChanged()
        {
            Seeds.Instance.PluggedInSeed = AttachMouse("2e02", 8);
            var dpiDevice = m_service.DpiDevice;

            Seeds.Instance.PluggedInSeed = null;

            Assert.False(dpiDevice.IsOpen);
            Assert.Null(m_service.DpiDevice);
            Assert.Null(m_service.HidDevice);
            Assert.Null(m_service.TorontoDevice);
            Assert.Equal(2, m_hardwareChanges);
        }

        [Fact]
        public void DeviceChanged_ForMouseWithoutFeatureReports_KeepsOpenDpiDevice()
        {
            // A length of 0 leaves HidDevice null. The later DeviceChanged broadcast must then
            // neither reopen the DPI device nor raise HardwareChanged again, so the count stays at
            // 1.
            Seeds.Instance.PluggedInSeed = AttachMouse("2e03", 0);
            var dpiDevice = m_service.DpiDevice;
            Assert.Null(m_service.HidDevice);

            EventsInstance.Events.DeviceChanged.Broadcast(new DeviceChangedArgs());

            Assert.Same(dpiDevice, m_service.DpiDevice);
            Assert.Equal(1, m_hardwareChanges);
        }

        [Fact]
        public void PluggingInAnotherMouse_ReplacesAndClosesOpenDevices()
        {
            // The second mouse is attached before the first is plugged in, so the switch below
            // changes only the plugged-in seed.
            var second = AttachMouse("2e05", 8);
            Seeds.Instance.PluggedInSeed = AttachMouse("2e04", 8);
            var oldDpiDevice = m_service.DpiDevice;

            Seeds.Instance.PluggedInSeed = second;

            Assert.False(oldDpiDevice.IsOpen);
            Assert.Equal(HidLinkName("2e05"), m_service.HidDevice.LinkName);
            Assert.Equal(2, m_hardwareChanges);
        }

        [Fact]
        public void PluggingInSeedThatFailsToOpen_ClearsDevices()
        {
            Seeds.Instance.PluggedInSeed = AttachMouse("2e06", 8);

            // The seed's DPI link for pid 2e07 is never attached, so opening it fails. The count
            // still reaches 2, which shows that a failed switch is reported too.
            Seeds.Instance.PluggedInSeed = new Seed("Absent", Guid.NewGuid(), DpiLinkName("2e07"));

            Assert.Null(m_service.DpiDevice);
            Assert.Null(m_service.HidDevice);
            Assert.Equal(2, m_hardwareChanges);
        }

        /// <summary>
        /// Attaches the DPI and the HID interface of a mouse and returns its seed.
        /// </summary>
        private Seed AttachMouse(string pid, int featureReportByteLength)
        {
            // Names are recorded before attaching, so cleanup covers every link this helper
            // touches.
            m_attached.Add(DpiLinkName(pid));
            m_attached.Add(HidLinkName(pid));
            // The seed carries only the DPI link name. The tests expect the service to reach the
            // HID link of the same pid, which differs in the mi and instance parts and in the
            // interface id.
            DeviceBus.Attach(DpiLinkName(pid), 0);
            DeviceBus.Attach(HidLinkName(pid), featureReportByteLength);
            return new Seed("Mouse " + pid, Guid.NewGuid(), DpiLinkName(pid));
        }

        private static string DpiLinkName(string pid)
        {
            // For pid "2e01" this yields the pid_2e01&mi_00 link ending in DPI_INTERFACE, the same
            // name the seed and DpiDevice report.
            return @"\\?\hid#vid_1e7d&pid_" + pid + "&mi_00#7&1&0000#" + DPI_INTERFACE;
        }

        private static string HidLinkName(string pid)
        {
            return @"\\?\hid#vid_1e7d&pid_" + pid + "&mi_01#7&1&0001#" + HID_INTERFACE;
        }
    }
}
