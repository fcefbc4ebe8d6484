// Stand-in for the host program's helper library (Zalvazo.Helpers): bitmap conversion for WPF,
// running work on the thread that owns the interface, and small general helpers.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Zalvazo.Helpers
{
    public static class ImageHelpers
    {
        /// <summary>A frozen WPF copy of the bitmap (alpha kept); null for null.</summary>
        public static BitmapSource ConvertToBitmapSource(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;

                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }

    /// <summary>
    /// Runs delegates on the dispatcher of the thread that created this object.
    /// </summary>
    public class Threading
    {
        public delegate void ThreadSafeDelegateNoArgs();

        private readonly Dispatcher m_dispatcher;

        public Threading()
        {
            m_dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Runs method at once when called on the owning thread; otherwise queues it there and
        /// returns without waiting.
        /// </summary>
        public void MakeThreadSafe(ThreadSafeDelegateNoArgs method)
        {
            if (method == null)
            {
                return;
            }

            if (m_dispatcher.CheckAccess())
            {
                method();
            }
            else
            {
                m_dispatcher.BeginInvoke(method);
            }
        }
    }

    public static class GeneralHelpers
    {
        public static bool is64BitEnviroment()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>Bytes as "512 B", "1.5 KB", "12.3 MB" or "1.02 GB" (units of 1024).</summary>
        public static string FormatBytesToString(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = bytes;
            int unit = 0;
            while (Math.Abs(value) >= 1024.0 && unit < units.Length - 1)
            {
                value /= 1024.0;
                unit++;
            }

            if (unit == 0)
            {
                return bytes.ToString() + " " + units[0];
            }
            return value.ToString(value < 10.0 ? "0.00" : (value < 100.0 ? "0.0" : "0")) + " " + units[unit];
        }
    }
}
