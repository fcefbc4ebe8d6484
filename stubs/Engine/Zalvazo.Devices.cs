// Stand-in for the host program's device access (Zalvazo.Devices). The mouse is not driven: the
// device interfaces live in memory on DeviceBus, where the host attaches them by link name, and a
// HID interface keeps its feature reports in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Zalvazo.Devices
{
    /// <summary>
    /// The device interfaces present on the system, by link name. A link name follows the system's
    /// device path form, e.g. \\?\hid#vid_1234&amp;pid_5678#1&amp;0000#{interface guid}: the vendor id,
    /// product id and interface class are read from it.
    /// </summary>
    public static class DeviceBus
    {
        private static readonly List<DeviceState> s_devices = new List<DeviceState>();
        private static readonly object s_lock = new object();

        /// <summary>Adds a device interface; attaching a present link name again only updates its report length.</summary>
        public static void Attach(string linkName, int featureReportByteLength)
        {
            if (string.IsNullOrEmpty(linkName))
            {
                throw new ArgumentException("A link name is needed.", "linkName");
            }

            lock (s_lock)
            {
                DeviceState state = Find(linkName);
                if (state == null)
                {
                    state = new DeviceState(linkName);
                    s_devices.Add(state);
                }
                state.FeatureReportByteLength = featureReportByteLength;
            }
        }

        /// <summary>Removes a device interface; handles opened on it fail from then on.</summary>
        public static void Detach(string linkName)
        {
            lock (s_lock)
            {
                DeviceState state = Find(linkName);
                if (state != null)
                {
                    state.Attached = false;
                    s_devices.Remove(state);
                }
            }
        }

        internal static DeviceState Open(string linkName)
        {
            lock (s_lock)
            {
                DeviceState state = Find(linkName);
                if (state == null)
                {
                    throw new IOException("No device is attached at " + linkName + ".");
                }
                return state;
            }
        }

        internal static List<string> LinkNames(Guid interfaceGuid)
        {
            List<string> result = new List<string>();
            lock (s_lock)
            {
                foreach (DeviceState state in s_devices)
                {
                    if (state.InterfaceGuid == interfaceGuid)
                    {
                        result.Add(state.LinkName);
                    }
                }
            }
            return result;
        }

        private static DeviceState Find(string linkName)
        {
            foreach (DeviceState state in s_devices)
            {
                if (string.Compare(state.LinkName, linkName, true, CultureInfo.InvariantCulture) == 0)
                {
                    return state;
                }
            }
            return null;
        }
    }

    /// <summary>What one attached device interface holds in memory.</summary>
    internal class DeviceState
    {
        private static readonly Regex s_vid = new Regex("vid_([0-9a-f]{4})", RegexOptions.IgnoreCase);
        private static readonly Regex s_pid = new Regex("pid_([0-9a-f]{4})", RegexOptions.IgnoreCase);
        private static readonly Regex s_interface = new Regex("\\{([0-9a-f-]{36})\\}\\s*$", RegexOptions.IgnoreCase);

        public DeviceState(string linkName)
        {
            LinkName = linkName;
            Vid = ReadHex(s_vid, linkName);
            Pid = ReadHex(s_pid, linkName);
            Match match = s_interface.Match(linkName);
            InterfaceGuid = match.Success ? new Guid(match.Groups[1].Value) : Guid.Empty;
            Reports = new Dictionary<byte, byte[]>();
            Profile = string.Empty;
            Attached = true;
        }

        public string LinkName { get; private set; }

        public uint Vid { get; private set; }

        public uint Pid { get; private set; }

        public Guid InterfaceGuid { get; private set; }

        public int FeatureReportByteLength { get; set; }

        public Dictionary<byte, byte[]> Reports { get; private set; }

        public string Profile { get; set; }

        public bool IsProfileActive { get; set; }

        public bool Attached { get; set; }

        private static uint ReadHex(Regex regex, string text)
        {
            Match match = regex.Match(text);
            return match.Success ? uint.Parse(match.Groups[1].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture) : 0;
        }
    }

    /// <summary>An open handle on an attached device interface.</summary>
    public class Device
    {
        private DeviceState m_state;

        /// <summary>Opens the interface; throws IOException when nothing is attached there.</summary>
        public Device(string linkName)
        {
            m_state = DeviceBus.Open(linkName);
            LinkName = m_state.LinkName;
            Vid = m_state.Vid;
            Pid = m_state.Pid;
        }

        public string LinkName { get; private set; }

        public uint Vid { get; private set; }

        public uint Pid { get; private set; }

        public bool IsOpen
        {
            get { return m_state != null && m_state.Attached; }
        }

        public void Close()
        {
            m_state = null;
        }

        internal DeviceState State
        {
            get
            {
                if (m_state == null)
                {
                    throw new ObjectDisposedException(LinkName, "The device handle is closed.");
                }
                if (!m_state.Attached)
                {
                    throw new IOException("The device at " + LinkName + " was removed.");
                }
                return m_state;
            }
        }
    }

    /// <summary>The interface of the mouse that its DPI settings go through.</summary>
    public class DpiDevice : Device
    {
        public DpiDevice(string linkName)
            : base(linkName)
        {
        }
    }

    public class HidCapabilities
    {
        public HidCapabilities(int featureReportByteLength)
        {
            FeatureReportByteLength = featureReportByteLength;
        }

        /// <summary>Length of a feature report including the leading report id; 0 for none.</summary>
        public int FeatureReportByteLength { get; private set; }
    }

    /// <summary>A HID interface whose feature reports are kept in memory, by report id.</summary>
    public class HidDevice : Device
    {
        private static readonly Guid s_interfaceGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");

        public HidDevice(string linkName)
            : base(linkName)
        {
        }

        /// <summary>The device interface class of HID devices.</summary>
        public static Guid InterfaceGuid
        {
            get { return s_interfaceGuid; }
        }

        public HidCapabilities Capabilities
        {
            get { return new HidCapabilities(State.FeatureReportByteLength); }
        }

        /// <summary>
        /// Reads a feature report: the report id followed by the stored data (zeros if the report
        /// was never written). length 0 gives the full report length.
        /// </summary>
        public byte[] GetFeature(byte reportId, int length)
        {
            DeviceState state = State;
            int reportLength = CheckLength(state, length == 0 ? state.FeatureReportByteLength : length);
            byte[] report = new byte[reportLength];
            report[0] = reportId;

            lock (state)
            {
                byte[] stored;
                if (state.Reports.TryGetValue(reportId, out stored))
                {
                    Array.Copy(stored, 1, report, 1, Math.Min(stored.Length, reportLength) - 1);
                }
            }
            return report;
        }

        /// <summary>
        /// Writes a feature report whose first byte is the report id. length 0 sends the whole
        /// array; the rest of the device's report is zero-filled.
        /// </summary>
        public void SetFeature(byte[] report, int length = 0)
        {
            if (report == null || report.Length == 0)
            {
                throw new ArgumentException("A feature report needs at least its report id.", "report");
            }

            DeviceState state = State;
            int sent = CheckLength(state, length == 0 ? report.Length : Math.Min(length, report.Length));
            byte[] stored = new byte[state.FeatureReportByteLength];
            Array.Copy(report, stored, sent);

            lock (state)
            {
                state.Reports[report[0]] = stored;
            }
        }

        private static int CheckLength(DeviceState state, int length)
        {
            if (state.FeatureReportByteLength <= 0)
            {
                throw new IOException("The device has no feature reports.");
            }
            if (length < 1 || length > state.FeatureReportByteLength)
            {
                throw new IOException("A feature report of " + length + " bytes does not fit the device's " + state.FeatureReportByteLength + ".");
            }
            return length;
        }
    }

    /// <summary>The profile channel of the mouse: which profile it runs.</summary>
    public class TorontoDevice : Device, IDisposable
    {
        public TorontoDevice(string linkName)
            : base(linkName)
        {
        }

        /// <summary>File name of the profile on the device; empty for none.</summary>
        public string Profile
        {
            get { return State.Profile; }
        }

        public bool IsProfileActive
        {
            get { return State.IsProfileActive; }
        }

        /// <summary>Puts a profile on the device and makes it the active one.</summary>
        public void ActivateProfile(string filename)
        {
            DeviceState state = State;
            state.Profile = filename ?? string.Empty;
            state.IsProfileActive = !string.IsNullOrEmpty(state.Profile);
        }

        public void ClearProfile()
        {
            DeviceState state = State;
            state.Profile = string.Empty;
            state.IsProfileActive = false;
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>The attached interfaces of one device interface class.</summary>
    public class DeviceList
    {
        private readonly Guid m_interfaceGuid;
        private readonly List<Device> m_devices = new List<Device>();

        public DeviceList(Guid interfaceGuid)
        {
            m_interfaceGuid = interfaceGuid;
        }

        public List<Device> Devices
        {
            get { return m_devices; }
        }

        /// <summary>Fills Devices anew with the interfaces attached now.</summary>
        public void EnumerateExistingDevices()
        {
            m_devices.Clear();
            foreach (string linkName in DeviceBus.LinkNames(m_interfaceGuid))
            {
                try
                {
                    m_devices.Add(new Device(linkName));
                }
                catch (IOException)
                {
                    // Removed since it was listed.
                }
            }
        }
    }
}
