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
using Zalvazo.Branding.Mainstream.Models.Device;
using Zalvazo.Branding.Mainstream.Services.Hardware;
using Zalvazo.Branding.Mainstream.Services.Settings;
using Zalvazo.Branding.Mainstream.ViewModels;
using Zalvazo.DeviceSeeds;
using Zalvazo.Devices;
using Zalvazo.Devices.Sensors.PollRate;
using Zalvazo.Devices.Sensors.PowerConsumption;
using Zalvazo.ProfileControl;
using Zalvazo.ProfileEvents;
using DampingLevel = Zalvazo.Devices.Sensors.SensorDamping.DampingLevel;
using PLN2036 = Zalvazo.Devices.Sensors.PLN2036;
using PMW3330 = Zalvazo.Devices.Sensors.PMW3330;
using PMW3360 = Zalvazo.Devices.Sensors.PMW3360;
using PMW3389 = Zalvazo.Devices.Sensors.PMW3389;

namespace Zalvazo.Branding.Mainstream.Example
{
    public class MainWindow : Window
    {
        // The stand-in mouse: a HID interface (vendor 1234, product 5678) with 64-byte feature reports.
        private static readonly Guid MouseAlias = new Guid("0b6c1f3e-52d4-4a8e-9c1b-7e2f4d6a8b10");
        private static readonly string MouseLinkName = @"\\?\hid#vid_1234&pid_5678#1&0000#{" + HidDevice.InterfaceGuid + "}";

        // An empty profile in the profile file format, as the default profile is shipped.
        private const string EmptyProfile = "<Profile Name=\"Default\"><Shifts /><Commands /><Blasts /><Controls /></Profile>";

        private readonly Mainstream m_view;
        private readonly HidDpiHardwareService m_hardware = new HidDpiHardwareService();
        private readonly Programming m_programming;
        private readonly PackageUpdate m_packageUpdate = new PackageUpdate();

        public MainWindow()
        {
            // The view first: its parts reach it through Mainstream.Instance.
            m_view = new Mainstream();
            Title = "Mainstream example";
            Content = m_view;
            Width = m_view.WindowWidth;
            Height = m_view.WindowHeight;
            ResizeMode = m_view.WindowResizeable ? ResizeMode.CanResize : ResizeMode.CanMinimize;
            m_view.Close_Clicked += (s, e) => Close();
            m_view.Minimize_Clicked += (s, e) => WindowState = WindowState.Minimized;
            m_view.Maximize_Clicked += (s, e) => WindowState = (WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;

            // Plug in the mouse: the hardware service follows DeviceChanged, so it starts first.
            m_hardware.Initialize();
            DeviceBus.Attach(MouseLinkName, 64);
            Seeds.Instance.PluggedInSeed = new Seed("Example Mouse", MouseAlias, MouseLinkName);

            // The hand-over, in the order Initialize needs it.
            m_view.SeedList = Seeds.Instance.SeedList;
            m_view.LanguageList = Zalvazo.Localization.Language.SupportedLanguages().ConvertAll<CultureInfo>(l => l);
            m_view.Explorer.ProfileRootDirectory = Folders.Profile;
            m_view.Explorer.DefaultProfileData = Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(EmptyProfile)).ToArray();
            m_view.Explorer.ProfileLinksFilename = Path.Combine(Folders.Profile, "ProfileLinks.xml");
            m_view.Device = m_hardware.TorontoDevice;
            m_view.Initialize(new Controller(), new Profile());

            // The pages, before the window shows: the default profile is loaded when the view's
            // template is applied, and the pages follow that load.
            StackPanel sections = new StackPanel();
            sections.Children.Add(new CommandSection { Id = 1, Band = 0 });
            sections.Children.Add(new CommandSection { Id = 2, Band = 0 });
            m_programming = new Programming { DeviceProgrammingSection = sections };
            m_programming.Initialize();
            AddPage("Programming", m_programming);
            AddPage("Device", new ScrollViewer { Content = DeviceControls() });

            Closing += Event_Closing;
        }

        private void AddPage(string header, UIElement content)
        {
            TabItem page = m_view.AddPage(m_view.Navigation.Items.Count);
            page.Header = header;
            page.Content = content;
        }

        private WrapPanel DeviceControls()
        {
            MouseAxisAssignment axisAssignment = new MouseAxisAssignment();
            axisAssignment.AddXAxisItem(1, "Mouse X");
            axisAssignment.AddYAxisItem(2, "Mouse Y");
            ACPanAssignment panAssignment = new ACPanAssignment();
            panAssignment.AddScrollLeftItem(1, "Tilt left");
            panAssignment.AddScrollRightItem(2, "Tilt right");
            m_packageUpdate.Initialize();
            m_packageUpdate.ApplyLocalizationStrings();
            SettingsPage settingsPage = new SettingsPage { DataContext = new SettingViewModel(new List<ISettingItemViewModel>(), new HidSettingAccess(m_hardware)) };
            settingsPage.SetBinding(SettingsPage.SettingComponentsSourceProperty, "SettingList");
            settingsPage.SetBinding(SettingsPage.WindowsSettingsCommandProperty, "LoadWindowSettings");
            settingsPage.SetBinding(SettingsPage.ResetToFactoryDefaultsCommandProperty, "ResetToFactoryDefaults");

            FrameworkElement[] controls =
            {
                new DpiControl { DpiModes = 4, DpiMinimum = 200, DpiMaximum = 6400, DpiStep = 100 },
                new PollRate { Value = Hz.Num1000 },
                new LiftHeightWithSlider { Value = 3 },
                new LiftHeight_PLN2036 { Value = PLN2036.LiftHeight.Distance.FiftyMillimeters },
                new LiftHeight_PLN2037 { Value = PLN2036.Distance.Distance_500 },
                new LiftHeight_PMW3310 { Maximum = 5, Value = 2, IsCalibrated = true },
                new LiftHeight_PMW3330 { Value = PMW3330.LiftHeight.Distance.Mid },
                new LiftHeight_PMW3389 { Value = PMW3389.LiftHeight.Distance.TWO_mm },
                new LiftHeight_PMW3360 { Value = PMW3360.LiftHeight.Distance.TwoMm },
                new AngleSnap { IsAngleSnapOn = true },
                new SensorDamping { Value = DampingLevel.Low },
                new PowerConsumption { Value = PowerLevel.High },
                new PrecisionAim { Value = 50 },
                new Rotax { Backdrop = Rotax.DegreeBackgorunds._30Degrees, Minimum = -30, Maximum = 30, Value = 5 },
                new MouseAxesSensitivity { XAxisMaximum = 20, YAxisMaximum = 20, XAxisValue = 10, YAxisValue = 10 },
                axisAssignment,
                panAssignment,
                new AdjustableTimer { MaximumTimeout = 600, Value = 120 },
                new BatteryWithTime { Percentage = 75, MinutesLeft = 600, ShowingTime = true },
                new ModesComboBox(),
                new PagePipsWithArrows { Count = 5, Selected = 1 },
                new ColourPicker { InitialColour = Colors.SteelBlue },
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
                control.Margin = new Thickness(8);
                panel.Children.Add(control);
            }
            return panel;
        }

        private void Event_Closing(object sender, CancelEventArgs e)
        {
            // The view saves the open profile on EditorClosing.
            EventsInstance.Events.EditorClosing.Broadcast(EventArgs.Empty);
            m_programming.Uninitialize();
            m_packageUpdate.Uninitialize();
            m_view.Uninitialize();
            m_hardware.Uninitialize();
        }
    }
}
