// Stand-in for the host program's sensor definitions (Zalvazo.Devices.Sensors): the DPI value of a
// mouse mode with its byte layout, and the setting values of the supported sensors.
using System;

namespace Zalvazo.Devices.Sensors
{
    /// <summary>
    /// DPI of the two axes of one mode. Serialized as five bytes: X and Y (little-endian ushort)
    /// and the link flag (1 = linked).
    /// </summary>
    public class DpiValue
    {
        private const int SerializedLength = 5;

        public DpiValue()
            : this(800, 800, true)
        {
        }

        public DpiValue(DpiValue other)
        {
            Copy(other);
        }

        public DpiValue(ushort x, ushort y, bool linked)
        {
            XAxis = x;
            YAxis = y;
            Linked = linked;
        }

        public ushort XAxis { get; set; }

        public ushort YAxis { get; set; }

        /// <summary>True when Y follows X.</summary>
        public bool Linked { get; set; }

        public void Copy(DpiValue other)
        {
            XAxis = other.XAxis;
            YAxis = other.YAxis;
            Linked = other.Linked;
        }

        /// <summary>
        /// Writes value at data[start]; data grows when too short. With dpiStep above 0 the axes are
        /// written as counts of dpiStep (rounded), with 0 as plain DPI.
        /// </summary>
        public static void Serialize(ref byte[] data, int start, int dpiStep, DpiValue value)
        {
            if (start < 0)
            {
                throw new ArgumentOutOfRangeException("start");
            }
            if (data == null)
            {
                data = new byte[start + SerializedLength];
            }
            else if (data.Length < start + SerializedLength)
            {
                Array.Resize(ref data, start + SerializedLength);
            }

            WriteUShort(data, start, ToSteps(value.XAxis, dpiStep));
            WriteUShort(data, start + 2, ToSteps(value.YAxis, dpiStep));
            data[start + 4] = (byte)(value.Linked ? 1 : 0);
        }

        /// <summary>Reads what Serialize wrote at data[start] into value (created when null).</summary>
        public static void Deserialize(byte[] data, int start, int dpiStep, ref DpiValue value)
        {
            if (data == null || start < 0 || data.Length < start + SerializedLength)
            {
                throw new ArgumentException("The data holds no DPI value at " + start + ".", "data");
            }
            if (value == null)
            {
                value = new DpiValue();
            }

            value.XAxis = FromSteps(ReadUShort(data, start), dpiStep);
            value.YAxis = FromSteps(ReadUShort(data, start + 2), dpiStep);
            value.Linked = data[start + 4] != 0;
        }

        private static ushort ToSteps(ushort dpi, int dpiStep)
        {
            return dpiStep > 0 ? (ushort)((dpi + dpiStep / 2) / dpiStep) : dpi;
        }

        private static ushort FromSteps(ushort raw, int dpiStep)
        {
            return dpiStep > 0 ? (ushort)Math.Min(raw * dpiStep, ushort.MaxValue) : raw;
        }

        private static void WriteUShort(byte[] data, int index, ushort value)
        {
            data[index] = (byte)(value & 0xFF);
            data[index + 1] = (byte)(value >> 8);
        }

        private static ushort ReadUShort(byte[] data, int index)
        {
            return (ushort)(data[index] | (data[index + 1] << 8));
        }
    }

    /// <summary>Smoothing the sensor applies to the movement.</summary>
    public static class SensorDamping
    {
        public enum DampingLevel
        {
            Off = 0,
            Low = 1,
            Medium = 2,
            High = 3
        }
    }
}

namespace Zalvazo.Devices.Sensors.PollRate
{
    /// <summary>USB report rate; the value is the rate in Hz, 0 stands for none.</summary>
    public enum Hz
    {
        Num125 = 125,
        Num250 = 250,
        Num500 = 500,
        Num1000 = 1000
    }
}

namespace Zalvazo.Devices.Sensors.PowerConsumption
{
    public enum PowerLevel
    {
        Unknown = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Full = 4
    }
}

namespace Zalvazo.Devices.Sensors.PLN2036
{
    /// <summary>Lift-off distance in micrometres; Undefined stands for none.</summary>
    public enum Distance
    {
        Undefined = 0,
        Distance_200 = 200,
        Distance_350 = 350,
        Distance_500 = 500,
        Distance_700 = 700,
        Distance_1000 = 1000
    }

    public static class LiftHeight
    {
        /// <summary>Lift-off distance in tenths of a millimetre; 0xFFFF stands for none.</summary>
        public enum Distance : ushort
        {
            TwentyMillimeters = 20,
            ThirtyFiveMillimeters = 35,
            FiftyMillimeters = 50,
            SeventyMilimeters = 70,
            OneHundredMilimeters = 100
        }
    }
}

namespace Zalvazo.Devices.Sensors.PMW3330
{
    public static class LiftHeight
    {
        /// <summary>Lift-off height in millimetres (0 = off); 0xFF stands for none.</summary>
        public enum Distance
        {
            Off = 0,
            Mid = 2,
            High = 3
        }
    }
}

namespace Zalvazo.Devices.Sensors.PMW3360
{
    public static class LiftHeight
    {
        /// <summary>Lift-off height; the value of TwoMm and ThreeMm is the height in millimetres.</summary>
        public enum Distance
        {
            Unknown = 0,
            Off = 1,
            TwoMm = 2,
            ThreeMm = 3
        }
    }
}

namespace Zalvazo.Devices.Sensors.PMW3389
{
    public static class LiftHeight
    {
        /// <summary>Lift-off height in millimetres (0 = off, calibrated); 255 stands for none.</summary>
        public enum Distance
        {
            OFF = 0,
            TWO_mm = 2,
            THREE_mm = 3
        }
    }
}
