// The example host's window: stands in for the real host program. It plugs in a stand-in mouse,
// hands the Mainstream view what it needs, initializes it, and puts a programming page and a page
// of every device control on it, the way device plug-ins would.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraveRia.Schema.SD;
using Zalvazo.Branding.Mainstream.Components;
using Zalvazo.Branding.Mainstream.Components.DpiMultiply;
using Zalvazo.Branding.Mainstream.Kameleon.Controls;
using Zalvazo.Branding.Mainstream.Kameleon.UserControls;
using Zalvazo.Branding.Mainstream.Models.Device;
using Zalvazo.Branding.Mainstream.Services.Hardware;
using Zalvazo.Branding.Mainstream.Services.Settings;
using Zalvazo.Branding.Mainstream.ViewModels;
using Zalvazo.CustomArgs;
using Zalvazo.DeviceSeeds;
using Zalvazo.Devices;
using Zalvazo.Devices.Sensors;
using Zalvazo.Devices.Sensors.PollRate;
using Zalvazo.Devices.Sensors.PowerConsumption;
using Zalvazo.ProfileControl;
using Zalvazo.ProfileEditorControl;
using Zalvazo.ProfileEvents;
using DampingLevel = Zalvazo.Devices.Sensors.SensorDamping.DampingLevel;
using PLN2036 = Zalvazo.Devices.Sensors.PLN2036;
using PMW3330 = Zalvazo.Devices.Sensors.PMW3330;
using PMW3360 = Zalvazo.Devices.Sensors.PMW3360;
using PMW3389 = Zalvazo.Devices.Sensors.PMW3389;

namespace Zalvazo.Branding.Mainstream.Example
{
    /// <summary>
    /// MainWindow hosts the Mainstream view and builds it up in a fixed order. First come the view
    /// and its window frame, then the HID device and hardware service, then the properties and
    /// command handlers that Initialize needs. After that it adds the pages, applies texts, and
    /// runs an optional update check. Event_Closing undoes this roughly in reverse: it unregisters
    /// the handlers, uninitializes the parts, drops the device, and stops the hardware service
    /// last.
    /// </summary>
    public class MainWindow : Window
    {
        // The stand-in mouse: a HID interface (vendor 1234, product 5678) with 64-byte feature reports.
        private static readonly Guid MouseAlias = new Guid("0b6c1f3e-52d4-4a8e-9c1b-7e2f4d6a8b10");
        /// <summary>
        /// HidDevice.InterfaceGuid is set in braces at the end of the path. The same string is
        /// passed to DeviceBus.Attach and to the Seed, so both name one device path.
        /// </summary>
        private static readonly string MouseLinkName = @"\\?\hid#vid_1234&pid_5678#1&0000#{" + HidDevice.InterfaceGuid + "}";

        // An empty profile in the profile file format, as the default profile is shipped.
        private const string EmptyProfile = "<Profile Name=\"Default\"><Shifts /><Commands /><Blasts /><Controls /></Profile>";

        private readonly Mainstream m_view;
        /// <summary>
        /// m_hardware is created with the window, initialized in the constructor, and uninitialized
        /// as the very last step of Event_Closing.
        /// </summary>
        private readonly HidDpiHardwareService m_hardware = new HidDpiHardwareService();
        private readonly Programming m_programming;
        /// <summary>
        /// m_packageUpdate is both a control on the Device page and the update checker. It is
        /// initialized in DeviceControls and uninitialized on closing.
        /// </summary>
        private readonly PackageUpdate m_packageUpdate = new PackageUpdate();
        // The controls whose texts are set only when the host asks, on creation and on LanguageChanged.
        private readonly List<Action> m_localizedControls = new List<Action>();
        // A recorded block of three steps, as the host's macro editor holds it: the delay after each.
        private readonly ActionBlockEditor.ActionBlockEditor m_actionBlock = new ActionBlockEditor.ActionBlockEditor();

        /// <summary>
        /// When updateListUrl is null or empty, no update check is made.
        /// </summary>
        public MainWindow(string updateListUrl)
        {
            // The view first: its parts reach it through Mainstream.Instance.
            m_view = new Mainstream();
            Title = "Mainstream example";
            Content = m_view;
            Width = m_view.WindowWidth;
            Height = m_view.WindowHeight;
            // CanMinimize stops the frame from being resized by dragging. The view's own maximize
            // button still sets WindowState through the handler below.
            ResizeMode = m_view.WindowResizeable ? ResizeMode.CanResize : ResizeMode.CanMinimize;
            m_view.Close_Clicked += (s, e) => Close();
            m_view.Minimize_Clicked += (s, e) => WindowState = WindowState.Minimized;
            // This toggles the window: a maximized window goes back to normal, and any other state
            // becomes maximized.
            m_view.Maximize_Clicked += (s, e) => WindowState = (WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;

            // Plug in the mouse: the hardware service follows DeviceChanged, so it starts first.
            m_hardware.Initialize();
            DeviceBus.Attach(MouseLinkName, 64);
            // The plugged-in seed uses the same alias and link name that were attached just above.
            Seeds.Instance.PluggedInSeed = new Seed("Example Mouse", MouseAlias, MouseLinkName);

            // The hand-over, in the order Initialize needs it.
            m_view.SeedList = Seeds.Instance.SeedList;
            // ConvertAll builds a new List<CultureInfo> from the supported languages, one entry
            // each, in the same order.
            m_view.LanguageList = Zalvazo.Localization.Language.SupportedLanguages().ConvertAll<CultureInfo>(l => l);
            m_view.Explorer.ProfileRootDirectory = Folders.Profile;
            // Encoding.Unicode is little-endian UTF-16. Its preamble, the byte order mark FF FE,
            // comes before the profile text, so a reader that detects encoding from the mark reads
            // it as UTF-16.
            m_view.Explorer.DefaultProfileData = Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(EmptyProfile)).ToArray();
            m_view.Explorer.ProfileLinksFilename = Path.Combine(Folders.Profile, "ProfileLinks.xml");
            // m_view.Device has to be set here, because the update check below reads its Vid and
            // Pid.
            m_view.Device = m_hardware.TorontoDevice;
            // The explorer's commands that the host carries out; registered first, so the
            // explorer's own handlers see the device after the change.
            EventsInstance.Events.Command_DeleteProfile.Register(Event_DeleteProfile);
            EventsInstance.Events.Command_ActivateProfile.Register(Event_ActivateProfile);
            EventsInstance.Events.Command_ClearProfile.Register(Event_ClearProfile);
            // Initialize comes after every hand-over property and all three command registrations.
            m_view.Initialize(new Controller(), new Profile());

            // The pages, before the window shows: the default profile is loaded when the view's
            // template is applied, and the pages follow that load.
            StackPanel sections = new StackPanel();
            sections.Children.Add(new CommandSection { Id = 1, Band = 0 });
            sections.Children.Add(new CommandSection { Id = 2, Band = 0 });
            // Programming.Initialize is called only after DeviceProgrammingSection holds both
            // sections, Id 1 and Id 2, both in band 0.
            m_programming = new Programming { DeviceProgrammingSection = sections };
            m_programming.Initialize();
            AddPage("Programming", m_programming);
            // DeviceControls runs here, before the update check further down, so m_packageUpdate
            // is already initialized when CheckForUpdatedPackage is called.
            AddPage("Device", new ScrollViewer { Content = DeviceControls() });
            // Index 0 holds the view's collapsed style tab; the first page comes after it.
            m_view.Navigation.SelectedIndex = 1;

            // This first call is made by hand, so the listed controls get their texts before any
            // LanguageChanged is raised. The handler ignores its argument, so null is safe to
            // pass.
            Event_LanguageChanged(null);
            EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            if (!string.IsNullOrEmpty(updateListUrl))
            {
                // The check compares this assembly's version, for the device's Vid and Pid,
                // against the given list.
                m_packageUpdate.CheckForUpdatedPackage(updateListUrl, m_view.Device.Vid, m_view.Device.Pid, typeof(MainWindow).Assembly.GetName().Version, PackageUpdate.PackageType.Software);
            }

            Closing += Event_Closing;
        }

        private void AddPage(string header, UIElement content)
        {
            // AddPage inserts at an index equal to the current item count, which is the end. So
            // Programming lands at index 1 and Device at index 2.
            TabItem page = m_view.AddPage(m_view.Navigation.Items.Count);
            page.Header = header;
            page.Content = content;
        }

        private WrapPanel DeviceControls()
        {
            MouseAxisAssignment axisAssignment = new MouseAxisAssignment();
            axisAssignment.AddXAxisItem(1, "Mouse X");
            // The axis items pair an id with a label: X is 1 and Y is 2. The pan items below
            // follow the same pattern.
            axisAssignment.AddYAxisItem(2, "Mouse Y");
            ACPanAssignment panAssignment = new ACPanAssignment();
            panAssignment.AddScrollLeftItem(1, "Tilt left");
            panAssignment.AddScrollRightItem(2, "Tilt right");
            m_packageUpdate.Initialize();
            HidSettingAccess settingAccess = new HidSettingAccess(m_hardware);
            // There is one row, for feature report 0x20 with factory value 1. The row and the
            // SettingViewModel share one HidSettingAccess over m_hardware.
            List<ISettingItemViewModel> settingRows = new List<ISettingItemViewModel> { new ByteSettingItem("Example setting", new ByteSetting(0x20, 1), settingAccess) };
            SettingsPage settingsPage = new SettingsPage { DataContext = new SettingViewModel(settingRows, settingAccess) };
            // These bindings are resolved by name against the SettingViewModel in DataContext, so
            // the three names must match its properties exactly.
            settingsPage.SetBinding(SettingsPage.SettingComponentsSourceProperty, "SettingList");
            settingsPage.SetBinding(SettingsPage.WindowsSettingsCommandProperty, "LoadWindowSettings");
            settingsPage.SetBinding(SettingsPage.ResetToFactoryDefaultsCommandProperty, "ResetToFactoryDefaults");

            DpiControl dpiControl = new DpiControl { DpiModes = 4, DpiMinimum = 200, DpiMaximum = 6400, DpiStep = 100 };
            // The four linked values, 400, 800, 1600 and 3200, are all within 200 to 6400 and are
            // multiples of the 100 step, matching the four modes.
            dpiControl.SetValues(new[] { new DpiValue(400, 400, true), new DpiValue(800, 800, true), new DpiValue(1600, 1600, true), new DpiValue(3200, 3200, true) });
            AngleSnap angleSnap = new AngleSnap { IsAngleSnapOn = true };
            SensorDamping sensorDamping = new SensorDamping { Value = DampingLevel.Low };
            PowerConsumption powerConsumption = new PowerConsumption { Value = PowerLevel.High };
            BatteryWithTime battery = new BatteryWithTime { Percentage = 75, MinutesLeft = 600, ShowingTime = true };
            // Only the actions in this list are rerun by Event_LanguageChanged. A control left off
            // the list gets no localization calls from this window.
            m_localizedControls.AddRange(new Action[] { angleSnap.ApplyLocalizationStrings, sensorDamping.ApplyLocalizationStrings, powerConsumption.ApplyLocalizationStrings, battery.ApplyLocalizationStrings, m_packageUpdate.ApplyLocalizationStrings });
            // These are three delays in milliseconds, one per step, so DelaysText gives "Delays:
            // 50, 100, 50 ms".
            m_actionBlock.ActionTimes.AddRange(new uint[] { 50, 100, 50 });
            Button delays = new Button { Content = DelaysText() };
            delays.Click += Event_Delays_Click;

            FrameworkElement[] controls =
            {
                dpiControl,
                new PollRate { Value = Hz.Num1000 },
                new LiftHeightWithSlider { Value = 3 },
                new LiftHeight_PLN2036 { Value = PLN2036.LiftHeight.Distance.FiftyMillimeters },
                new LiftHeight_PLN2037 { Value = PLN2036.Distance.Distance_500 },
                new LiftHeight_PMW3310 { Maximum = 5, Value = 2, IsCalibrated = true },
                new LiftHeight_PMW3330 { Value = PMW3330.LiftHeight.Distance.Mid },
                new LiftHeight_PMW3389 { Value = PMW3389.LiftHeight.Distance.TWO_mm },
                new LiftHeight_PMW3360 { Value = PMW3360.LiftHeight.Distance.TwoMm },
                angleSnap,
                sensorDamping,
                powerConsumption,
                new PrecisionAim { Value = 50 },
                new Rotax { Backdrop = Rotax.DegreeBackgorunds._30Degrees, Minimum = -30, Maximum = 30, Value = 5 },
                new MouseAxesSensitivity { XAxisMaximum = 20, YAxisMaximum = 20, XAxisValue = 10, YAxisValue = 10 },
                axisAssignment,
                panAssignment,
                new AdjustableTimer { MaximumTimeout = 600, Value = 120 },
                battery,
                new ModesComboBox(),
                new PagePipsWithArrows { Count = 5, Selected = 1 },
                new ColourPicker { InitialColour = Colors.SteelBlue },
                new ColourBarButton { Width = 120, Height = 24 },
                new ColourEditor(),
                new BlankPage { Width = 160, Height = 100, Stoke = Brushes.Gray, StrokeThickness = 1 },
                new KameleonPageContainer
                {
                    DeviceContainer = new ColourControl { Width = 60, Height = 60, Red = 255, Alpha = 255 },
                    CommandsContainer = new ButtonColourControl { Width = 60, Height = 60, Green = 255, Alpha = 255 },
                    EditorContainer = new ColourCalloutControl { Width = 60, Height = 60, Blue = 255, Alpha = 255 }
                },
                delays,
                m_packageUpdate,
                settingsPage,
                new DpiMultiplyControl
                {
                    MultipliedDpiValues = new List<MultipliedDpiValueContainer>
                    {
                        new MultipliedDpiValueContainer(new ObservableDpiValue(800, 800, true), new ObservableDpiValue(1600, 1600, true), 1),
                        new MultipliedDpiValueContainer(new ObservableDpiValue(1600, 1600, true), new ObservableDpiValue(3200, 3200, true), 2)
                    }
                }
            };

            WrapPanel panel = new WrapPanel();
            foreach (FrameworkElement control in controls)
            {
                // Every control gets an 8-unit margin on each side and is added in array order,
                // wrapping as the panel's width requires.
                control.Margin = new Thickness(8);
                panel.Children.Add(control);
            }
            return panel;
        }

        private string DelaysText()
        {
            return "Delays: " + string.Join(", ", m_actionBlock.ActionTimes) + " ms";
        }

        private void Event_Delays_Click(object sender, RoutedEventArgs e)
        {
            // The macro editor opens the delay editor over the selected step, the second.
            TimeDelayEditor editor = new TimeDelayEditor(m_actionBlock, new ActionBlockEditor.TimeModificationEventArgs(new[] { 1 })) { Owner = this, Time = m_actionBlock.ActionTimes[1] };
            editor.ShowDialog();
            ((Button)sender).Content = DelaysText();
        }

        private void Event_LanguageChanged(NoArgs args)
        {
            foreach (Action applyLocalizationStrings in m_localizedControls)
            {
                applyLocalizationStrings();
            }
        }

        private void Event_DeleteProfile(DeleteProfileEventArgs args)
        {
            // A deleted open document keeps no path, so no later save writes the file back.
            DocumentTitle title = ProfileDoc.Instance.Profile.Doc.Title;
            // The comparison ignores case, because Windows file paths are not case-sensitive. Two
            // spellings of one file still match.
            if (string.Equals(title.Path, args.Filename, StringComparison.OrdinalIgnoreCase))
            {
                title.Path = string.Empty;
            }
            // File.Delete does nothing when the file does not exist.
            System.IO.File.Delete(args.Filename);
        }

        private void Event_ActivateProfile(NoArgs args)
        {
            // This activates the open document's path. After that document has been deleted, the
            // path is empty.
            m_view.Device.ActivateProfile(ProfileDoc.Instance.Profile.Doc.Title.Path);
        }

        private void Event_ClearProfile(NoArgs args)
        {
            m_view.Device.ClearProfile();
        }

        private void Event_Closing(object sender, CancelEventArgs e)
        {
            // The view saves the open profile on EditorClosing.
            EventsInstance.Events.EditorClosing.Broadcast(EventArgs.Empty);
            // The handlers registered in the constructor are removed before the parts are
            // uninitialized. That way no command reaches a part that has already been torn down.
            EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
            EventsInstance.Events.Command_DeleteProfile.Unregister(Event_DeleteProfile);
            EventsInstance.Events.Command_ActivateProfile.Unregister(Event_ActivateProfile);
            EventsInstance.Events.Command_ClearProfile.Unregister(Event_ClearProfile);
            m_programming.Uninitialize();
            m_packageUpdate.Uninitialize();
            // The programming page and the update control are uninitialized before the view they
            // sit in.
            m_view.Uninitialize();
            // The view gives the device back: a scan tick still waiting then finds no device.
            m_view.Device = null;
            // The hardware service stops last, after the view no longer holds its device.
            m_hardware.Uninitialize();
        }
    }
}
