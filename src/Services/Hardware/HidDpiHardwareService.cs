/*
 * Tracks the seed that Seeds reports as plugged in and keeps three open handles to it: a DpiDevice
 * on the seed's link name, a HidDevice found among HID interfaces with the same Vid and Pid, and a
 * TorontoDevice on the DpiDevice's link name. Initialize subscribes to device-change events, and
 * each event runs UpdateDevices. UpdateDevices rebuilds the HID and Toronto handles and raises
 * HardwareChanged only when the DpiDevice was opened, replaced or dropped. Uninitialize
 * unsubscribes and closes every handle.
 */
using System;
using System.Globalization;

using Zalvazo.CustomArgs;
using Zalvazo.DeviceSeeds;
using Zalvazo.Devices;
using Zalvazo.Interfaces;

namespace Zalvazo.Branding.Mainstream.Services.Hardware
{
    public class HidDpiHardwareService : IHidDpiHardwareService, IHardwareService
    {
        public event EventHandler HardwareChanged;

        #region Properties

        public DpiDevice DpiDevice { get; private set; }
        public HidDevice HidDevice { get; private set; }
        public TorontoDevice TorontoDevice { get; private set; }

        #endregion

        #region Methods

        public void Initialize()
        {
            ProfileEvents.EventsInstance.Events.DeviceChanged.Register(Event_HardwareChanged);
        }

        public void Uninitialize()
        {
            // Unsubscribing first stops later device-change events from running UpdateDevices and
            // reopening handles that are being closed below.
            ProfileEvents.EventsInstance.Events.DeviceChanged.Unregister(Event_HardwareChanged);
            if (HidDevice != null)
            {
                HidDevice.Close();
                HidDevice = null;
            }

            if (TorontoDevice != null)
            {
                TorontoDevice.Close();
                TorontoDevice = null;
            }

            if (DpiDevice != null)
            {
                DpiDevice.Close();
                DpiDevice = null;
            }
        }

        private void UpdateDevices()
        {
            var hardwareChanged = false;
            #region DPI device
            if (Seeds.Instance.CurSeedPluggedIn)
            {
                try
                {
                    // A new handle is opened before the link names are compared. So a device that
                    // cannot be opened lands in the catch below, even when it is the one already
                    // held.
                    var newDpiDevice = new DpiDevice(Seeds.Instance.PluggedInSeed.LinkName);

                    if (DpiDevice == null)
                    {
                        DpiDevice = newDpiDevice;
                        hardwareChanged = true;
                    }
                    else if (String.Compare(DpiDevice.LinkName, Seeds.Instance.PluggedInSeed.LinkName, true, CultureInfo.InvariantCulture) != 0)
                    {
                        // Reached when the link names differ, ignoring case under the invariant
                        // culture; the old handle is closed before the new one replaces it.
                        DpiDevice.Close();
                        DpiDevice = newDpiDevice;
                        hardwareChanged = true;
                    }
                    else
                    {
                        // The same device is still open, so the spare handle is not kept.
                        newDpiDevice.Close();
                    }
                }
                catch
                {
                    // An open failure drops the current handle and counts as a change, even when
                    // DpiDevice was already null, so HardwareChanged is raised in that case too.
                    if (DpiDevice != null)
                        DpiDevice.Close();

                    DpiDevice = null;
                    hardwareChanged = true;
                }
            }
            else if (DpiDevice != null)
            {
                DpiDevice.Close();
                DpiDevice = null;
                hardwareChanged = true;
            }
            #endregion

            // HidDevice and TorontoDevice are rebuilt only here, so while the same DpiDevice stays
            // open they keep their existing handles; each old handle is closed before it is
            // replaced.
            if (hardwareChanged)
            {
                #region convert DpiDevice to HidDevice
                if (HidDevice != null)
                    HidDevice.Close();

                HidDevice = ConvertToHidDevice(DpiDevice);
                #endregion

                #region convert DpiDevice to TorontoDevice
                if (TorontoDevice != null)
                    TorontoDevice.Close();

                try
                {
                    // A TorontoDevice that fails to open is left null without undoing the change,
                    // so listeners still get HardwareChanged.
                    TorontoDevice = DpiDevice == null ? null : new TorontoDevice(DpiDevice.LinkName);
                }
                catch
                {
                    TorontoDevice = null;
                }
                #endregion

                if (HardwareChanged != null)
                    HardwareChanged(this, null);
            }
        }

        private HidDevice ConvertToHidDevice(DpiDevice dpiDevice)
        {
            HidDevice newHidDevice = null;

            // No DpiDevice means no HID handle, so the HidDevice property ends up null too.
            if (dpiDevice == null)
                return null;

            var deviceList = new DeviceList(HidDevice.InterfaceGuid);
            deviceList.EnumerateExistingDevices();

            // Keeps the last interface whose Vid and Pid match and that reports a nonzero feature
            // report length. Interfaces that fail to open are skipped silently.
            foreach (var device in deviceList.Devices)
            {
                if (device.Vid == dpiDevice.Vid && device.Pid == dpiDevice.Pid)
                {
                    try
                    {
                        var newDevice = new HidDevice(device.LinkName);

                        // Interfaces that report no feature report length cannot carry settings,
                        // so they are not used; a handle that is not kept is closed.
                        if (newDevice.Capabilities.FeatureReportByteLength > 0)
                        {
                            if (newHidDevice != null)
                                newHidDevice.Close();

                            newHidDevice = newDevice;
                        }
                        else
                            newDevice.Close();
                    }
                    catch
                    {
                    }
                }
            }

            GC.Collect();

            return newHidDevice;
        }

        #endregion

        #region Events

        private void Event_HardwareChanged(DeviceChangedArgs argument)
        {
            UpdateDevices();
        }

        #endregion
    }
}
