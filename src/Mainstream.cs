/*
 * A WPF user control that serves as the application's main view. It exposes version labels,
 * navigation tabs and extension panels to a host, and relays the window buttons as events. It also
 * ties a device and a seed list to a profile explorer. Setup stores each new control in a static
 * field, so Instance and Alias always read the most recently constructed one. Initialize registers
 * profile-event and device-list handlers and Uninitialize removes them, so the two calls are meant
 * to be paired. Explorer visibility is a dependency property whose changes start the show or hide
 * storyboards.
 */
using Pr0fileEditorForms;
using Microsoft.Win32;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using BraveRia.Schema.SD;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Zalvazo.ProfileEditorControl;
using BraveRia.Schema;

namespace Zalvazo.Branding.Mainstream
{
	public partial class Mainstream : UserControl, IApplicationView, IShowSeedList
	{
		public event EventHandler ProfileExplorerLoaded;
		/// <summary>
		/// Defaults to false. Every change goes through IsExplorerVisiblePropertyChanged, which
		/// starts one of the explorer storyboards.
		/// </summary>
		public static readonly DependencyProperty IsExplorerVisibleProperty = DependencyProperty.Register("IsExplorerVisible", typeof(bool), typeof(Mainstream), new PropertyMetadata(false, IsExplorerVisiblePropertyChanged));

		/// <summary>
		/// Stays Guid.Empty unless the Guid constructor sets it; while set, Alias returns it before
		/// consulting the seeds.
		/// </summary>
		private Guid m_aliasOverride = Guid.Empty;

		/// <summary>
		/// Overwritten in Setup by every constructor, so a second control replaces the first as
		/// Instance.
		/// </summary>
		private static Mainstream m_instance;

		private Zalvazo.Devices.TorontoDevice s_device;


		/// <summary>
		/// Kept so PopulateProductList can pass the same list to each tab whose content implements
		/// IShowSeedList.
		/// </summary>
		private List<Zalvazo.DeviceSeeds.Seed> m_seedList;

		private List<CultureInfo> m_languageList;

		private Threading m_threadHelper = new Threading();

		public bool IsExpolerEnabled
		{
			set
			{
				w_explorerSwitch.IsEnabled = value;
			}
			get
			{
				return w_explorerSwitch.IsEnabled;
			}
		}

		/// <summary>
		/// Setup fills these with not resizable, 900 and 675; the control itself only writes them.
		/// </summary>
		public bool WindowResizeable
		{
			get;
			set;
		}

		public int WindowWidth
		{
			get;
			set;
		}

		public int WindowHeight
		{
			get;
			set;
		}

		public string DriverVersionString
		{
			get
			{
				return w_driverVersion.Content as string;
			}
			set
			{
				w_driverVersion.Content = value;
			}
		}

		public Visibility DriverVersionVisibility
		{
			get
			{
				return w_driverVersion.Visibility;
			}
			set
			{
				w_driverVersion.Visibility = value;
			}
		}

		public string SoftwareVersionString
		{
			get
			{
				return w_softwareVersion.Content as string;
			}
			set
			{
				w_softwareVersion.Content = value;
			}
		}

		public Visibility SoftwareVersionVisibility
		{
			get
			{
				return w_softwareVersion.Visibility;
			}
			set
			{
				w_softwareVersion.Visibility = value;
			}
		}

		public string FirmwareVersionString
		{
			get
			{
				return w_firmwareVersion.Content as string;
			}
			set
			{
				w_firmwareVersion.Content = value;
			}
		}

		public event DownloadProfilesEventHandler DownloadProfiles_Clicked;
		public event DownloadSoftwareEventHandler DownloadSoftware_Clicked;
		public event ViewManualEventHandler ViewManual_Clicked;
		public event ContactUsEventHandler ContactUs_Clicked;
		public event EventHandler ShowTips_Clicked;
		public event EventHandler ProgrammingVisible_Changed;
		public event EventHandler Close_Clicked;
		public event EventHandler Maximize_Clicked;
		public event EventHandler Minimize_Clicked;

		public event EventHandler ViewInitialized;
		public event EventHandler ViewUninitialized;

		/// <summary>
		/// The accessors forward subscriptions straight to w_profiles.IsVisibleChanged, so handlers
		/// receive that element, not this control, as sender.
		/// </summary>
		public event DependencyPropertyChangedEventHandler Explorer_IsVisible_Changed
		{
			add
			{
				w_profiles.IsVisibleChanged += value;
			}
			remove
			{
				w_profiles.IsVisibleChanged -= value;
			}
		}

		/// <summary>
		/// Assigning a list pushes it to the tabs and rebinds the device list at once; the getter
		/// returns the stored reference.
		/// </summary>
		public List<Zalvazo.DeviceSeeds.Seed> SeedList
		{
			set
			{
				m_seedList = value;
				PopulateProductList();
			}
			get
			{
				return m_seedList;
			}
		}

		public WindowsFormsHost ProfileEditor
		{
			get
			{
				return null;
			}
		}

		public List<CultureInfo> LanguageList
		{
			set
			{
				m_languageList = value;
			}
			get
			{
				return m_languageList;
			}
		}

		public TabControl Navigation
		{
			get
			{
				return w_navigation;
			}
		}

		public LanguageSelection LanguageSelection
		{
			get
			{
				return w_languageSelection;
			}
		}

		public System.Drawing.Bitmap DeviceLogo
		{
			set
			{
				w_deviceLogo.Source = ImageHelpers.ConvertToBitmapSource(value);
			}
		}

		public ProfileExplorer Explorer
		{
			get
			{
				return w_explorer;
			}
		}

		public Button ClearButton
		{
			get
			{
				return w_clearButton;
			}
		}

		public static Mainstream Instance
		{
			get
			{
				return m_instance;
			}
		}

		/// <summary>
		/// Resolution order is the constructor override, then the plugged-in seed's alias when a
		/// seed is plugged in, then the current alias. It dereferences Instance, so a Mainstream
		/// must have been constructed first.
		/// </summary>
		internal static Guid Alias
		{
			get
			{
				if (Instance.m_aliasOverride != Guid.Empty)
				{
					return Instance.m_aliasOverride;
				}
				if (Zalvazo.DeviceSeeds.Seeds.Instance.CurSeedPluggedIn)
				{
					return Zalvazo.DeviceSeeds.Seeds.Instance.PluggedInAlias;
				}
				return Zalvazo.DeviceSeeds.Seeds.Instance.CurAlias;
			}
		}

		/// <summary>
		/// An ordinal path match with the explorer's default profile file shows the localized
		/// default label. Otherwise the file name without extension is shown, e.g.
		/// "Profiles\Race.pr0" gives "Race".
		/// </summary>
		private string LoadedProfileName
		{
			get
			{
				string result = string.Empty;
				if (string.CompareOrdinal(Explorer.DefaultProfileFilename, ProfileDoc.Instance.Profile.Doc.Title.Path) == 0)
				{
					result = Localize.GalraZoDefault;
				}
				else
				{
					result = System.IO.Path.GetFileNameWithoutExtension(ProfileDoc.Instance.Profile.Doc.Title.Path);
				}
				return result;
			}
		}

		public Zalvazo.Devices.TorontoDevice Device
		{
			get
			{
				return s_device;
			}
			// The previous device is closed and disposed before the new one is stored. The new
			// one, possibly null, then goes to the explorer and through UpdateDevice.
			set
			{
				if (s_device != null)
				{
					((Zalvazo.Devices.Device)s_device).Close();
					s_device.Dispose();
				}
				s_device = value;
				w_explorer.Device = value;
				UpdateDevice();
			}
		}

		[Category("Appearance")]
		public bool IsExplorerVisible
		{
			get
			{
				return (bool)GetValue(IsExplorerVisibleProperty);
			}
			set
			{
				SetValue(IsExplorerVisibleProperty, value);
			}
		}

		public Mainstream()
		{
			Setup();
		}

		public Mainstream(Guid alias)
		{
			Setup();
			Instance.m_aliasOverride = alias;
		}

		/// <summary>
		/// Does nothing, not even the broadcast, when the document has no path. Otherwise it lets
		/// the profile run OnSavingDoc before the file is written, then announces the save.
		/// </summary>
		public static void Save()
		{
			if (!string.IsNullOrEmpty(ProfileDoc.Instance.Profile.Doc.Title.Path))
			{
				ProfileDoc.Instance.Profile.OnSavingDoc(ProfileDoc.Instance.Profile.Doc.Title.Path);
				ProfileDoc.Instance.Profile.Doc.File.Save(ProfileDoc.Instance.Profile.Doc.Title.Path);
				Zalvazo.ProfileEvents.EventsInstance.Events.Command_SaveProfile.Broadcast(null);
			}
		}

		/// <summary>
		/// Hides the explorer and refreshes device state. The default profile is loaded when there
		/// is no device or the device reports an empty profile name.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			IsExplorerVisible = false;
			UpdateDevice();
			if (Device == null)
			{
				w_explorer.DefaultProfile.Load();
			}
			else if (string.IsNullOrEmpty(Device.Profile))
			{
				w_explorer.DefaultProfile.Load();
			}
		}

		public void Initialize(BraveRia.Schema.SD.Controller controller, BraveRia.Schema.SD.Profile profile)
		{
			// Starts the explorer and registers the profile-event handlers and the device-list
			// selection handler. It sets the device list's visibility from the seeds'
			// ShowSeedList, then raises ViewInitialized.
			w_explorer.Initialize();
			w_explorer.Start();
			Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguagedChanged);
			Zalvazo.ProfileEvents.EventsInstance.Events.EditorClosing.Register(Event_EditorClosing);
			Zalvazo.ProfileEvents.EventsInstance.Events.NewProfileData.Register(Event_NewProfileData);
			Zalvazo.ProfileEvents.EventsInstance.Events.ProfileRenamed.Register(Event_ProfileRenamed);
			Zalvazo.ProfileEvents.EventsInstance.Events.ProfileModifiedExternally.Register(Event_ProfileModifiedExternally);
			w_deviceList.SelectionChanged += Event_ProductList_SelectionChanged;
			w_deviceList.Visibility = (Zalvazo.DeviceSeeds.Seeds.Instance.ShowSeedList ? Visibility.Visible : Visibility.Hidden);
			if (ViewInitialized != null)
			{
				ViewInitialized(this, null);
			}
		}

		public void Uninitialize()
		{
			// Undoes Initialize: stops the explorer, unregisters the same profile-event handlers
			// and detaches the selection handler before raising ViewUninitialized.
			w_explorer.Uninitialize();
			w_explorer.Stop();
			Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguagedChanged);
			Zalvazo.ProfileEvents.EventsInstance.Events.EditorClosing.Unregister(Event_EditorClosing);
			Zalvazo.ProfileEvents.EventsInstance.Events.NewProfileData.Unregister(Event_NewProfileData);
			Zalvazo.ProfileEvents.EventsInstance.Events.ProfileRenamed.Unregister(Event_ProfileRenamed);
			Zalvazo.ProfileEvents.EventsInstance.Events.ProfileModifiedExternally.Unregister(Event_ProfileModifiedExternally);
			w_deviceList.SelectionChanged -= Event_ProductList_SelectionChanged;
			w_deviceList.SelectionChanged -= Event_ProductList_SelectionChanged;
			if (ViewUninitialized != null)
			{
				ViewUninitialized(this, null);
			}
		}

		public void ApplyLocalizationStrings()
		{
			w_createNewButton.Content = Localize.CreateNew.ToUpper();
			w_clearButton.Content = Localize.Clear.ToUpper();
			w_importButton.Content = Localize.Import.ToUpper();
			UpdateProfileName();
		}

		/// <summary>
		/// The index is clamped to 0..Count, so with 4 tabs -3 inserts at the front and 10 appends
		/// at position 4. The style comes from this control's resources, and a missing key leaves
		/// Style null.
		/// </summary>
		public TabItem AddPage(int index)
		{
			TabItem tabItem = new TabItem();
			if (index < 0)
			{
				index = 0;
			}
			if (index > w_navigation.Items.Count)
			{
				index = w_navigation.Items.Count;
			}
			w_navigation.Items.Insert(index, tabItem);
			tabItem.Style = Resources["TabItem_Style3"] as Style;
			return tabItem;
		}

		public void AddUIElement(UIElement element)
		{
			w_addControls.Children.Add(element);
		}

		public void RemoveUIElement(UIElement element)
		{
			w_addControls.Children.Remove(element);
		}

		public void AddExplorerUIElement(UIElement element)
		{
			w_explorerAdditions.Children.Add(element);
		}

		public void RemoveExplorerUIElement(UIElement element)
		{
			w_explorerAdditions.Children.Remove(element);
		}

		public void Close()
		{
			if (Close_Clicked != null)
			{
				Close_Clicked(this, null);
			}
		}

		private void RemoveCompilerWarnings()
		{
			ShowTips_Clicked(this, null);
			DownloadProfiles_Clicked(this, null);
			DownloadSoftware_Clicked(this, null);
			ViewManual_Clicked(this, null);
			ContactUs_Clicked(this, null);
			ProgrammingVisible_Changed(this, null);
		}

		/// <summary>
		/// Dependency property callbacks must be static, so this one forwards the new bool to the
		/// instance that changed.
		/// </summary>
		private static void IsExplorerVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((Mainstream)d).Event_IsExplorerVisiblePropertyChanged((bool)e.NewValue);
		}

		/// <summary>
		/// Tries Untitled, Untitled1, Untitled2 and so on in the directory and writes an empty
		/// profile under the first name not on disk. If Untitled and Untitled1 exist, Untitled2 is
		/// created. A null or empty directory does nothing.
		/// </summary>
		private static void AddNewBlankProfile(string directory)
		{
			if (!string.IsNullOrEmpty(directory))
			{
				for (uint number = 0u; number < uint.MaxValue; number++)
				{
					string path = directory + "\\" + Localize.Untitled + ((number == 0) ? string.Empty : number.ToString()) + "." + Folders.Pr0fileExtension;
					if (!System.IO.File.Exists(path))
					{
						ProfileDoc.Instance.Profile.SaveEmptyProfile(path);
						break;
					}
				}
			}
		}

		private void Setup()
		{
			// Must run first, because every w_ element used below and in ApplyLocalizationStrings
			// is created here.
			InitializeComponent();
			w_firmwareVersion.Content = string.Empty;
			WindowResizeable = false;
			WindowWidth = 900;
			WindowHeight = 675;
			m_instance = this;
			ApplyLocalizationStrings();
		}

		/// <summary>
		/// Each tab gets the new list before the device list is rebound.
		/// </summary>
		private void PopulateProductList()
		{
			foreach (TabItem item in w_navigation.Items)
			{
				if (item.Content is IShowSeedList)
				{
					(item.Content as IShowSeedList).SeedList = m_seedList;
				}
			}
			// A list handed over again replaces the earlier binding, which Items.Clear would refuse.
			BindingOperations.ClearBinding(w_deviceList, ItemsControl.ItemsSourceProperty);
			w_deviceList.Items.Clear();
			Binding binding = new Binding();
			binding.Source = m_seedList;
			w_deviceList.SetBinding(ItemsControl.ItemsSourceProperty, binding);
			// Preselects the current seed so the list shows it. The selection handler then stores
			// the same seed back.
			w_deviceList.SelectedItem = Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed;
		}

		/// <summary>
		/// Copies each chosen file into the explorer's working directory. On a name clash a number
		/// is inserted before the extension, e.g. with Race.pr0 present the copy becomes Race1.pr0,
		/// or Race2.pr0 if that exists too. Cancelling the dialog copies nothing.
		/// </summary>
		private void ImportExternalProfile()
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.FileName = string.Empty;
			openFileDialog.DefaultExt = ".Pr0";
			openFileDialog.Filter = "Profile files (*.pr0)|*.pr0";
			openFileDialog.InitialDirectory = Folders.Profile;
			if (openFileDialog.ShowDialog().Value)
			{
				foreach (string sourceFile in openFileDialog.FileNames)
				{
					string targetFile = w_explorer.ProfileWorkingDirectory + "\\" + System.IO.Path.GetFileName(sourceFile);
					if (System.IO.File.Exists(targetFile))
					{
						for (int number = 1; number < int.MaxValue; number++)
						{
							string candidateFile = System.IO.Path.GetFileNameWithoutExtension(targetFile) + number + System.IO.Path.GetExtension(targetFile);
							candidateFile = w_explorer.ProfileWorkingDirectory + "\\" + candidateFile;
							if (!System.IO.File.Exists(candidateFile))
							{
								targetFile = candidateFile;
								break;
							}
						}
					}
					// A failed copy shows its message and moves on to the next file, so one
					// failure does not stop the rest.
					try
					{
						System.IO.File.Copy(sourceFile, targetFile);
					}
					catch (Exception exception)
					{
						System.Windows.MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
					}
				}
			}
		}

		/// <summary>
		/// Without a device the clear button is disabled. With an active device profile, the
		/// current profile is saved before the device's profile, trimmed of whitespace, is loaded.
		/// </summary>
		private void UpdateDevice()
		{
			if (Device == null)
			{
				w_clearButton.IsEnabled = false;
				return;
			}
			w_clearButton.IsEnabled = true;
			if (Device.IsProfileActive)
			{
				Zalvazo.Branding.Mainstream.Profiles.ClassicProfile.Save();
				Zalvazo.Branding.Mainstream.Profiles.ClassicProfile.Load(Device.Profile.Trim());
			}
		}

		private void UpdateProfileName()
		{
			w_profileName.Text = LoadedProfileName;
		}

		private void Event_Close_Click(object sender, RoutedEventArgs e)
		{
			if (Close_Clicked != null)
			{
				Close_Clicked(this, null);
			}
		}

		private void Event_Maximize_Click(object sender, RoutedEventArgs e)
		{
			if (Maximize_Clicked != null)
			{
				Maximize_Clicked(this, null);
			}
		}

		private void Event_Minimize_Click(object sender, RoutedEventArgs e)
		{
			if (Minimize_Clicked != null)
			{
				Minimize_Clicked(this, null);
			}
		}

		/// <summary>
		/// Closing the editor writes the current profile through Save, which skips documents
		/// without a path.
		/// </summary>
		private void Event_EditorClosing(EventArgs args)
		{
			Save();
		}

		private void Event_LanguagedChanged(NoArgs args)
		{
			ApplyLocalizationStrings();
		}

		private void Event_Clear_Clicked(object sender, RoutedEventArgs e)
		{
			Zalvazo.ProfileEvents.EventsInstance.Events.Command_ClearProfile.Broadcast(new NoArgs());
		}

		private void Event_Import_Clicked(object sender, RoutedEventArgs e)
		{
			ImportExternalProfile();
		}

		/// <summary>
		/// A null selection, such as while the list is rebound, is ignored so the current seed is
		/// kept.
		/// </summary>
		private void Event_ProductList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Zalvazo.DeviceSeeds.Seed seed = w_deviceList.SelectedItem as Zalvazo.DeviceSeeds.Seed;
			if (seed != null)
			{
				Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed = seed;
			}
		}

		private void Event_CreateNewButton_Click(object sender, RoutedEventArgs e)
		{
			AddNewBlankProfile(w_explorer.ProfileWorkingDirectory);
		}

		private void Event_NewProfileData(NewProfileDataArgs args)
		{
			UpdateProfileName();
		}

		/// <summary>
		/// The dialog is shown through the thread helper's MakeThreadSafe instead of being called
		/// directly from the event.
		/// </summary>
		private void Event_ProfileModifiedExternally(NoArgs args)
		{
			m_threadHelper.MakeThreadSafe(ShowProfileModifiedExternallyDialog);
		}

		/// <summary>
		/// Owned by the application's first window. Only OK reloads, and the reload reads the same
		/// path again.
		/// </summary>
		private void ShowProfileModifiedExternallyDialog()
		{
			MessageBox messageBox = new MessageBox
			{
				Title = Localize.ProfileModified,
				Owner = Application.Current.Windows[0],
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Text = Localize.ProfileModifiedDoYouWantToReload,
				CancelVisibility = Visibility.Visible
			};
			messageBox.ShowDialog();
			if (messageBox.OkClicked)
			{
				Zalvazo.Branding.Mainstream.Profiles.ClassicProfile.Load(ProfileDoc.Instance.Profile.Doc.Title.Path);
			}
		}

		private void Event_ProfileRenamed(ProfileRenamedEventArgs args)
		{
			UpdateProfileName();
		}

		/// <summary>
		/// Clicking the profiles area hides the explorer through the dependency property, which
		/// starts the hide storyboard.
		/// </summary>
		private void Event_Profiles_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			IsExplorerVisible = false;
		}

		/// <summary>
		/// False starts the hide storyboard and returns. True starts the show storyboard and then
		/// raises ProfileExplorerLoaded. The handler is copied to a local first so an unsubscribe
		/// between the null check and the call cannot cause a null call.
		/// </summary>
		private void Event_IsExplorerVisiblePropertyChanged(bool value)
		{
			if (!value)
			{
				BeginStoryboard_HideExplorer.Storyboard.Begin();
				return;
			}
			BeginStoryboard_ShowExplorer.Storyboard.Begin();
			EventHandler eventHandler = ProfileExplorerLoaded;
			if (eventHandler != null)
			{
				eventHandler(this, null);
			}
		}
	}
}
