/*
 * Gives hardware services a Device property that only derived classes can set. Assigning a value
 * that differs from the current one raises HardwareChanged with null event arguments. Initialize,
 * Uninitialize and SaveToDevice are left to derived classes.
 */
using System;

using Zalvazo.Devices;

namespace Zalvazo.Branding.Mainstream.Services.Hardware
{
    public abstract class HardwareServiceBase<TDevice> where TDevice : Device
    {
        private TDevice s_device;

        public event EventHandler HardwareChanged;

        public TDevice Device
        {
            get { return s_device; }

            protected set
            {
                if (s_device == value)
                    return;

                s_device = value;
                if (HardwareChanged != null)
                    HardwareChanged(this, null);
            }
        }

        public abstract void Initialize();
        public abstract void Uninitialize();
        public abstract int SaveToDevice();
    }
}
