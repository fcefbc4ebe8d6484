// Stand-in for the host program's internet library (Zalvazo.Internet): web page checks and
// launching, the update-package list, and file downloads.
//
// Update data: a text file (http(s) URL or local path), one package a line:
//   VID;PID;TYPE;VERSION;URL
//   1A2B;0C3D;Software64;2.1.0.0;https://updates.example/setup64.exe
// VID and PID are hexadecimal (a leading 0x is allowed), TYPE is a PackageUpdater.PackageType
// name, VERSION is a System.Version text and URL is an absolute http(s) URL or a local file path.
// Blank lines, lines starting with '#' and lines that do not parse are skipped.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Zalvazo.Internet
{
    public static class Url
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// True when a HEAD request for url succeeds (a server that refuses HEAD is asked with GET);
        /// for a local path, when the file exists.
        /// </summary>
        public static bool Exists(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return false;
            }
            if (uri.IsFile)
            {
                return System.IO.File.Exists(uri.LocalPath) || Directory.Exists(uri.LocalPath);
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }

            try
            {
                using (HttpResponseMessage head = s_client.Send(new HttpRequestMessage(HttpMethod.Head, uri)))
                {
                    if (head.StatusCode != HttpStatusCode.MethodNotAllowed)
                    {
                        return head.IsSuccessStatusCode;
                    }
                }
                using (HttpResponseMessage get = s_client.Send(new HttpRequestMessage(HttpMethod.Get, uri), HttpCompletionOption.ResponseHeadersRead))
                {
                    return get.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens url in the default browser, or in the browser program given (null: default).
        /// </summary>
        public static void Launch(string url, string browser)
        {
            ProcessStartInfo info;
            if (string.IsNullOrEmpty(browser))
            {
                info = new ProcessStartInfo(url) { UseShellExecute = true };
            }
            else
            {
                info = new ProcessStartInfo(browser, "\"" + url + "\"") { UseShellExecute = true };
            }
            using (Process.Start(info))
            {
            }
        }
    }

    public static class PackageUpdater
    {
        public enum PackageType
        {
            Software32 = 1,
            Software64 = 2,
            Driver32 = 3,
            Driver64 = 4
        }

        /// <summary>
        /// The lines of the update data at dataUrl (format at the top of this file); null when it
        /// cannot be read.
        /// </summary>
        public static List<string> ReadUpdatePackageData(string dataUrl)
        {
            if (string.IsNullOrEmpty(dataUrl))
            {
                return null;
            }

            try
            {
                string text;
                Uri uri;
                if (Uri.TryCreate(dataUrl, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                    {
                        text = client.GetStringAsync(uri).GetAwaiter().GetResult();
                    }
                }
                else
                {
                    text = System.IO.File.ReadAllText(uri != null && uri.IsFile ? uri.LocalPath : dataUrl);
                }

                List<string> lines = new List<string>();
                foreach (string line in text.Split('\n'))
                {
                    string trimmed = line.Trim();
                    if (trimmed.Length > 0)
                    {
                        lines.Add(trimmed);
                    }
                }
                return lines;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The download of the newest package in data for vid, pid and type whose version is above
        /// current; null (and newVersion null) when there is none.
        /// </summary>
        public static Uri CheckForNewerVersion(uint vid, uint pid, Version current, PackageType type, List<string> data, out Version newVersion)
        {
            newVersion = null;
            Uri newest = null;
            if (data == null)
            {
                return null;
            }

            foreach (string line in data)
            {
                if (line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }

                string[] fields = line.Split(new char[] { ';' }, 5);
                if (fields.Length != 5)
                {
                    continue;
                }

                uint lineVid, linePid;
                PackageType lineType;
                Version lineVersion;
                Uri lineUri;
                if (!TryParseHex(fields[0], out lineVid) || !TryParseHex(fields[1], out linePid)
                    || !Enum.TryParse(fields[2].Trim(), true, out lineType) || !Enum.IsDefined(typeof(PackageType), lineType)
                    || !Version.TryParse(fields[3].Trim(), out lineVersion)
                    || !Uri.TryCreate(fields[4].Trim(), UriKind.Absolute, out lineUri))
                {
                    continue;
                }

                if (lineVid != vid || linePid != pid || lineType != type)
                {
                    continue;
                }
                if (current != null && lineVersion <= current)
                {
                    continue;
                }
                if (newVersion == null || lineVersion > newVersion)
                {
                    newVersion = lineVersion;
                    newest = lineUri;
                }
            }
            return newest;
        }

        private static bool TryParseHex(string text, out uint value)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }
            return uint.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
        }
    }

    /// <summary>
    /// Downloads one file at a time on a background task. DownloadProgress and the finished
    /// handler are raised on that task's thread.
    /// </summary>
    public class Downloader
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private volatile bool m_stopDownload;
        private long m_bytesDownloaded;

        public Downloader()
        {
        }

        /// <summary>Raised after each part received, at most about four times a second.</summary>
        public event EventHandler DownloadProgress;

        /// <summary>Setting true stops the running download; the partial file is deleted.</summary>
        public bool StopDownload
        {
            set { m_stopDownload = value; }
        }

        public object Tag { get; set; }

        /// <summary>True when the last download finished complete.</summary>
        public bool DownloadSuccess { get; private set; }

        public long BytesDownloded
        {
            get { return Interlocked.Read(ref m_bytesDownloaded); }
        }

        /// <summary>
        /// Starts copying source (http(s) or file URI) to the file destination and returns; finished
        /// is raised when the download ends, whether it succeeded or not.
        /// </summary>
        public void AsyncDownload(Uri source, string destination, EventHandler finished)
        {
            m_stopDownload = false;
            DownloadSuccess = false;
            Interlocked.Exchange(ref m_bytesDownloaded, 0);

            Task.Run(() =>
            {
                DownloadSuccess = Download(source, destination);
                if (finished != null)
                {
                    finished(this, EventArgs.Empty);
                }
            });
        }

        private bool Download(Uri source, string destination)
        {
            if (source == null || string.IsNullOrEmpty(destination))
            {
                return false;
            }

            bool complete = false;
            try
            {
                if (source.IsFile)
                {
                    using (Stream input = System.IO.File.OpenRead(source.LocalPath))
                    {
                        complete = Copy(input, destination);
                    }
                }
                else
                {
                    using (HttpResponseMessage response = s_client.Send(new HttpRequestMessage(HttpMethod.Get, source), HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        using (Stream input = response.Content.ReadAsStream())
                        {
                            complete = Copy(input, destination);
                        }
                    }
                }
            }
            catch (Exception)
            {
                complete = false;
            }

            if (!complete)
            {
                try
                {
                    System.IO.File.Delete(destination);
                }
                catch (Exception)
                {
                }
            }
            return complete;
        }

        /// <summary>False when stopped before the end.</summary>
        private bool Copy(Stream input, string destination)
        {
            byte[] buffer = new byte[64 * 1024];
            Stopwatch sinceProgress = Stopwatch.StartNew();
            using (FileStream output = new FileStream(destination, FileMode.Create, FileAccess.Write))
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (m_stopDownload)
                    {
                        return false;
                    }
                    output.Write(buffer, 0, read);
                    Interlocked.Add(ref m_bytesDownloaded, read);

                    if (sinceProgress.ElapsedMilliseconds >= 250)
                    {
                        sinceProgress.Restart();
                        RaiseProgress();
                    }
                }
            }
            RaiseProgress();
            return !m_stopDownload;
        }

        private void RaiseProgress()
        {
            EventHandler handler = DownloadProgress;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
