/*
 * Checks online package data for newer software and driver packages for a device and reports the
 * result for each request through UpdateInformation. It also drives a download-and-install flow
 * for each of the two package kinds. Requests are queued, and a new data URL starts a background
 * thread that reads the data and then hands control back through m_threadHelper, where every
 * queued request is checked against it. Each kind moves through UpToDate, UpdateAvailble,
 * Downloading and Install as its button is clicked and downloads finish, and UpdateInterface
 * redraws both panels from that state. Initialize must run before downloads for progress to
 * redraw, and Uninitialize stops downloads and deletes their temporary files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading;

using System.Windows;
using System.Windows.Controls;

using Zalvazo.Helpers;
using Zalvazo.Internet;
using Zalvazo.Devices;

using Pr0fileEditorForms;

namespace Zalvazo.Branding.Mainstream
{
public partial class PackageUpdate : UserControl
{
    #region Private Enums
    /// <summary>
    /// UpdateAvailble is entered when newer data is found and entered again after a failed
    /// download. Install is entered after a successful one.
    /// </summary>
    private enum PackageStatus : int
    {
        UpToDate = 0,
        Downloading = 1,
        UpdateAvailble = 2,
        Install = 3
    }
    public enum PackageType : int
    {
        Software,
        Driver
    }
    #endregion

    #region Private UpdateInfo
    /// <summary>
    /// One queued check. It holds the device IDs and installed version, plus both the caller's
    /// package kind and its 32 or 64 bit variant.
    /// </summary>
    private class UpdateInfo
    {
        // Device info
        internal UInt32 Vid { get; set; }
        internal UInt32 Pid { get; set; }
        internal Version CurrentVersion { get; set; }
        internal Internet.PackageUpdater.PackageType SubPackageType { get; set; }
        internal PackageType PackageType { get; set; }
    }
    #endregion

    #region Constructor
    public PackageUpdate()
    {
        InitializeComponent();
    }
    #endregion

    #region Public Events
    /// <summary>
    /// Raised once for each queued request, with false when the data couldn't be read or held no
    /// newer version.
    /// </summary>
    public event EventHandler<UpdateInformationEventArgs> UpdateInformation;
    #endregion

    #region Public Methods
    /// <summary>
    /// Only redraws. The localized texts are read afresh each time UpdateInterface runs.
    /// </summary>
    public void ApplyLocalizationStrings()
    {
        UpdateInterface();
    }
    /// <summary>
    /// Call once before any download. Without it, progress callbacks don't redraw the panels.
    /// </summary>
    public void Initialize()
    {
        m_softwareDownload.DownloadProgress += Event_SoftwareDownload_Progress;
        m_driverDownload.DownloadProgress += Event_DriverDownload_Progress;
    }
    /// <summary>
    /// Tag holds each download's temporary file path. Deletion failures, such as a file still in
    /// use, are ignored.
    /// </summary>
    public void Uninitialize()
    {
        m_softwareDownload.StopDownload = true;
        m_driverDownload.StopDownload = true;

        m_softwareDownload.DownloadProgress -= Event_SoftwareDownload_Progress;
        m_driverDownload.DownloadProgress -= Event_DriverDownload_Progress;

        try
        {
            if (!string.IsNullOrEmpty(m_driverDownload.Tag as string))
            {
                System.IO.File.Delete(m_driverDownload.Tag as string);
            }

            if (!string.IsNullOrEmpty(m_softwareDownload.Tag as string))
            {
                System.IO.File.Delete(m_softwareDownload.Tag as string);
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Picks the package variant by GeneralHelpers.is64BitEnviroment. An unknown kind leaves the
    /// default value, which is treated as no match, so the request is dropped without any event.
    /// </summary>
    public void CheckForUpdatedPackage(string dataUrl, UInt32 vid, UInt32 pid, Version currentVersion, PackageType packageType)
    {
        // Add update request
        UpdateInfo info = new UpdateInfo();
        Internet.PackageUpdater.PackageType subPackageType = (Internet.PackageUpdater.PackageType)0;
        switch (packageType)
        {
            case PackageType.Software:
                if (Helpers.GeneralHelpers.is64BitEnviroment())
                {
                    subPackageType = Zalvazo.Internet.PackageUpdater.PackageType.Software64;
                }
                else
                {
                    subPackageType = Zalvazo.Internet.PackageUpdater.PackageType.Software32;
                }
                break;

            case PackageType.Driver:
                if (Helpers.GeneralHelpers.is64BitEnviroment())
                {
                    subPackageType = Zalvazo.Internet.PackageUpdater.PackageType.Driver64;
                }
                else
                {
                    subPackageType = Zalvazo.Internet.PackageUpdater.PackageType.Driver32;
                }
                break;

            default:
                break;
        }

        // Couldn't find a compatable subpackage
        if (subPackageType == (Zalvazo.Internet.PackageUpdater.PackageType)0)
        {
            return;
        }

        info.Vid = vid;
        info.Pid = pid;
        info.CurrentVersion = currentVersion;
        info.SubPackageType = subPackageType;
        info.PackageType = packageType;
        m_updateRequestList.Add(info);

        // Start or continue processing data.
        if (string.Compare(m_lastDataUrl, dataUrl, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
        {
            // A different URL, compared ignoring case, reads the data again on a new thread. That
            // thread handles every request queued so far.
            m_lastDataUrl = dataUrl;
            StartPackageReadThread();
        }
        else
        {
            // Worker thread isn't running
            if (m_getPackageData.IsAlive != true)
            {
                // Same URL and the read has already finished, so the cached data is reused at
                // once. If the thread is still running, the request just waits in the queue for
                // it.
                Event_PackageDataRecieved();
            }
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Null or empty data counts as a failed read, and every waiting request is then reported as
    /// having no update. The queue is iterated over a copy so that entries can be removed inside
    /// the loop, which leaves it empty.
    /// </summary>
    private void Event_PackageDataRecieved()
    {
        bool dataFailed = false;

        if (m_data == null)
        {
            dataFailed = true;
        }
        else
        {
            if (m_data.Count == 0)
            {
                dataFailed = true;
            }
        }


        // Check outstanding requests
        foreach (UpdateInfo info in m_updateRequestList.ToArray())
        {
            if (dataFailed == true)
            {
                // Failed report version update no
                UpdateInformationEventArgs args = new UpdateInformationEventArgs(info.Vid, info.Pid, info.PackageType, false);
                FireNewUpdateInformation(args);
            }
            else
            {
                CheckPackageDataForUpdate(info);
            }
            // remove the request
            m_updateRequestList.Remove(info);
        }

        // Update interface
        UpdateInterface();
    }
    /// <summary>
    /// A non-null version from CheckForNewerVersion means an update exists. The result overwrites
    /// the driver or software slot, so when two requests are of the same kind, the later one
    /// decides what the panel shows.
    /// </summary>
    private void CheckPackageDataForUpdate(UpdateInfo info)
    {
        PackageStatus status = PackageStatus.UpToDate;
        // Check our file list for updates
        Version newVersion = null;
        Uri downloadSource = Internet.PackageUpdater.CheckForNewerVersion(info.Vid, info.Pid, info.CurrentVersion, info.SubPackageType, m_data, out newVersion);

        if (newVersion != null)
        {
            status = PackageStatus.UpdateAvailble;
        }

        switch (info.SubPackageType)
        {
            case Zalvazo.Internet.PackageUpdater.PackageType.Driver32:
            case Zalvazo.Internet.PackageUpdater.PackageType.Driver64:
                m_driverStatus = status;
                m_newDriverVersion = newVersion;
                m_newDriverDownload = downloadSource;
                break;

            case Zalvazo.Internet.PackageUpdater.PackageType.Software32:
            case Zalvazo.Internet.PackageUpdater.PackageType.Software64:
                m_softwareStatus = status;
                m_newSoftwareVersion = newVersion;
                m_newSoftwareDownload = downloadSource;
                break;
        }

        FireNewUpdateInformation(new UpdateInformationEventArgs(info.Vid, info.Pid, info.PackageType, status == PackageStatus.UpdateAvailble));
    }
    private void FireNewUpdateInformation(UpdateInformationEventArgs args)
    {
        // The delegate is copied first, so a handler removed between the null check and the call
        // can't leave it null.
        EventHandler<UpdateInformationEventArgs> handler = UpdateInformation;
        if (handler != null)
        {
            handler.Invoke(this, args);
        }
    }
    /// <summary>
    /// Each panel hides its button, progress label and bar first, then shows only what its state
    /// needs. Texts are upper-cased at display time.
    /// </summary>
    private void UpdateInterface()
    {
        // Software
        {
            // Reset interface
            w_softwareUpdateButton.Visibility = Visibility.Collapsed;
            w_softwareProgressLabel.Visibility = Visibility.Collapsed;
            w_softwareProgressBar.Visibility = Visibility.Collapsed;

            switch (m_softwareStatus)
            {
                case PackageStatus.UpToDate:
                    w_softwareUpdateLabel.Content = Localize.YourSoftwareIsUpToDate.ToUpper();
                    break;

                case PackageStatus.UpdateAvailble:
                    w_softwareUpdateLabel.Content = Localize.SoftwareUpdateAvailable.ToUpper();
                    w_softwareUpdateButton.Visibility = Visibility.Visible;
                    w_softwareUpdateButton.Content = string.Format(Localize.DownloadSoftwareVersion.ToUpper(), m_newSoftwareVersion.ToString());
                    break;

                case PackageStatus.Downloading:
                    w_softwareUpdateLabel.Content = string.Format(Localize.DownloadingSoftwareVersion.ToUpper(), m_newSoftwareVersion.ToString());
                    w_softwareProgressLabel.Content = string.Format(Localize.DownloadProgress.ToUpper(), Helpers.GeneralHelpers.FormatBytesToString(m_softwareDownload.BytesDownloded));
                    w_softwareProgressBar.Visibility = Visibility.Visible;
                    w_softwareProgressLabel.Visibility = Visibility.Visible;
                    break;

                case PackageStatus.Install:
                    w_softwareUpdateLabel.Content = string.Format(Localize.SoftwareVersionReady.ToUpper(), m_newSoftwareVersion.ToString());
                    w_softwareUpdateButton.Content = Localize.Install.ToUpper();
                    w_softwareUpdateButton.Visibility = Visibility.Visible;
                    break;
            }
        }

        // Driver
        {
            // Reset interface
            w_driverUpdateButton.Visibility = Visibility.Collapsed;
            w_driverProgressLabel.Visibility = Visibility.Collapsed;
            w_driverProgressBar.Visibility = Visibility.Collapsed;

            switch (m_driverStatus)
            {
                case PackageStatus.UpToDate:
                    w_driverUpdateLabel.Content = Localize.YourDriverIsUpToDate.ToUpper();
                    break;

                case PackageStatus.UpdateAvailble:
                    w_driverUpdateLabel.Content = Localize.DriverUpdateAvailable.ToUpper();
                    w_driverUpdateButton.Visibility = Visibility.Visible;
                    w_driverUpdateButton.Content = string.Format(Localize.DownloadDriverVersion.ToUpper(), m_newDriverVersion.ToString());
                    break;

                case PackageStatus.Downloading:
                    w_driverUpdateLabel.Content = string.Format(Localize.DownloadingDriverVersion.ToUpper(), m_newDriverVersion.ToString());
                    w_driverProgressLabel.Content = string.Format(Localize.DownloadProgress.ToUpper(), Helpers.GeneralHelpers.FormatBytesToString(m_driverDownload.BytesDownloded));
                    w_driverProgressBar.Visibility = Visibility.Visible;
                    w_driverProgressLabel.Visibility = Visibility.Visible;
                    break;

                case PackageStatus.Install:
                    w_driverUpdateLabel.Content = string.Format(Localize.DriverVersionReady.ToUpper(), m_newDriverVersion.ToString());
                    w_driverUpdateButton.Content = Localize.Install.ToUpper();
                    w_driverUpdateButton.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
    /// <summary>
    /// A new thread is made for each URL change. The field keeps the latest one for the IsAlive
    /// check.
    /// </summary>
    private void StartPackageReadThread()
    {
        m_getPackageData = new Thread(Thread_GetPackageData);
        m_getPackageData.Start();
    }
    /// <summary>
    /// Runs as a background thread, so it doesn't keep the process alive if the window closes
    /// mid-read. It writes m_data, then passes control on through m_threadHelper.
    /// </summary>
    private void Thread_GetPackageData()
    {
        Thread.CurrentThread.IsBackground = true;
        Thread.CurrentThread.Name = "Thread_GetPackageData";

        m_data = Internet.PackageUpdater.ReadUpdatePackageData(m_lastDataUrl);

        // Continue on main thread
        m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegateNoArgs(Event_PackageDataRecieved));
    }
    /// <summary>
    /// The first click starts the download to a random temporary .exe name kept in Tag. After a
    /// successful download, the same button runs that file and closes the application. In
    /// Downloading, a click only redraws.
    /// </summary>
    private void Event_SoftwareUpdateButton_Click(object sender, RoutedEventArgs e)
    {
        switch (m_softwareStatus)
        {
            case PackageStatus.UpdateAvailble:
                m_softwareStatus = PackageStatus.Downloading;
                m_softwareDownload.Tag = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".exe");
                m_softwareDownload.AsyncDownload(m_newSoftwareDownload, m_softwareDownload.Tag as string, Event_SoftwareDownloadFinished);
                break;

            case PackageStatus.Install:
                try
                {
                    Process.Start(new ProcessStartInfo(m_softwareDownload.Tag as string) { UseShellExecute = true });
                    // Reached only if the installer started. A start failure shows the message and
                    // keeps the application open.
                    Mainstream.Instance.Close();
                }
                catch (Exception exception)
                {
                    MessageBox.Show(Localize.Install, exception.Message);
                }
                break;
        }

        // Update interface
        UpdateInterface();
    }
    /// <summary>
    /// Same flow as the software button, except that starting the driver installer leaves the
    /// application running.
    /// </summary>
    private void Event_DriverUpdateButton_Click(object sender, RoutedEventArgs e)
    {
        switch (m_driverStatus)
        {
            case PackageStatus.UpdateAvailble:
                m_driverStatus = PackageStatus.Downloading;
                m_driverDownload.Tag = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".exe");
                m_driverDownload.AsyncDownload(m_newDriverDownload, m_driverDownload.Tag as string, Event_DriverDownloadFinished);
                break;

            case PackageStatus.Install:
                try
                {
                    Process.Start(new ProcessStartInfo(m_driverDownload.Tag as string) { UseShellExecute = true });
                }
                catch (Exception exception)
                {
                    MessageBox.Show(Localize.Install, exception.Message);
                }
                break;
        }

        // Update interface
        UpdateInterface();
    }
    /// <summary>
    /// Success moves to Install, and failure goes back to UpdateAvailble so the user can retry. The
    /// redraw goes through m_threadHelper because this can run on the downloader's thread.
    /// </summary>
    private void Event_SoftwareDownloadFinished(object sender, EventArgs args)
    {
        if (m_softwareDownload.DownloadSuccess == true)
        {
            m_softwareStatus = PackageStatus.Install;
        }
        else
        {
            m_softwareStatus = PackageStatus.UpdateAvailble;
        }

        m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegateNoArgs(UpdateInterface));
    }
    private void Event_DriverDownloadFinished(object sender, EventArgs args)
    {
        if (m_driverDownload.DownloadSuccess == true)
        {
            m_driverStatus = PackageStatus.Install;
        }
        else
        {
            m_driverStatus = PackageStatus.UpdateAvailble;
        }

        m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegateNoArgs(UpdateInterface));
    }
    /// <summary>
    /// Each progress tick redraws the whole control, so the byte count label stays current.
    /// </summary>
    private void Event_SoftwareDownload_Progress(object sender, EventArgs args)
    {
        m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegateNoArgs(UpdateInterface));
    }
    private void Event_DriverDownload_Progress(object sender, EventArgs args)
    {
        m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegateNoArgs(UpdateInterface));
    }
    #endregion

    #region Private Members

    /// <summary>
    /// Update Objects
    /// </summary>
    private Version m_newSoftwareVersion = new Version(0, 0, 0, 0);
    private Version m_newDriverVersion = new Version(0, 0, 0, 0);
    /// <summary>
    /// Each Downloader's Tag carries the temporary file path of its download, which the click, the
    /// install and Uninitialize all read.
    /// </summary>
    private Internet.Downloader m_softwareDownload = new Internet.Downloader();
    private Internet.Downloader m_driverDownload = new Internet.Downloader();
    private PackageStatus m_driverStatus = PackageStatus.UpToDate;
    private PackageStatus m_softwareStatus = PackageStatus.UpToDate;
    private Uri m_newDriverDownload = null;
    private Uri m_newSoftwareDownload = null;


    private Zalvazo.Helpers.Threading m_threadHelper = new Zalvazo.Helpers.Threading();

    //  Update checker
    private string m_lastDataUrl = string.Empty;
    /// <summary>
    /// Package data from the last read. Null until a read finishes.
    /// </summary>
    private List<string> m_data = null;
    private Thread m_getPackageData = null;
    /// <summary>
    /// Requests waiting for package data. The list is emptied each time the data is processed.
    /// </summary>
    private List<UpdateInfo> m_updateRequestList = new List<UpdateInfo>();

    #endregion
}
}
