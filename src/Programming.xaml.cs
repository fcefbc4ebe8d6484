/*
 * Runs the command-programming page. It finds every CommandSection inside the device section it is
 * given, wires each section's receivers for drag and drop and clicks, and fills a tab control with
 * command groups. The tabs are, in order, the built-in localized groups, a Favorites group stored
 * on disk, any other XML groups in the same folder, and a Custom tab that mirrors the profile's
 * own commands. Clicking an empty receiver or a custom command opens the animated command editor;
 * accepting writes the result into the profile through ProfileOperations and can assign it to the
 * clicked receiver. Profile-wide events for language, new profile data and control data keep tabs
 * and profile in step. DeviceProgrammingSection must be set before Initialize, and Uninitialize
 * unhooks events and persists icon size and favorites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraveRia.Schema.SD;
using Zalvazo.WindowsHook;
using System.Windows.Input;
using Zalvazo.ProfileControl;
using Zalvazo.GroupedCommands;
using Zalvazo.Branding.Mainstream.Properties;
using System.Windows.Documents;
using Zalvazo.Helpers;
using System.IO;
using Zalvazo.Branding.Mainstream.Profiles;
using Zalvazo.ProfileEvents;
using Zalvazo.CustomArgs;
using System.Drawing;
using System.Drawing.Imaging;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interaction logic for Programming.xaml
    /// </summary>
    public partial class Programming : UserControl
    {
        /// <summary>
        /// Static drag-image adorner shared by all instances; ShowDragDrop sets it and HideDragDrop
        /// clears it once it is found on the main window's adorner layer.
        /// </summary>
        private static Adorner dragDropAdorner;
        /// <summary>
        /// Receiver that was empty when clicked, kept while the editor is open so
        /// Event_CommandEditor_Accepted can assign the new command to its section Id and Band;
        /// cleared on accept and on cancel.
        /// </summary>
        private CommandReceiver m_assignCommandTo;
        /// <summary>
        /// Static, so the hook built by the most recently constructed instance in InitUi is the one
        /// that the static ShowDragDrop installs and HideDragDrop uninstalls.
        /// </summary>
        private static Zalvazo.WindowsHook.Hook mouseHook;
        /// <summary>
        /// When true, favorites count as default commands in IsDefaultCommand checks. This keeps
        /// favorited commands out of the Custom tab and lets unused ones be removed from the
        /// profile, and AddToFavorites and RemoveFromFavoriates then move commands between Custom
        /// and favorites.
        /// </summary>
        private bool m_isFavoritesDefault;
        /// <summary>
        /// Shared signature of RemoveFromCustom and RemoveFromFavoriates, so the delete adorner can
        /// call whichever removal fits the list the hovered viewer belongs to.
        /// </summary>
        private delegate void DeleteMeDelegate(Zalvazo.GroupedCommands.CommandData data);
        private static readonly string FavoritesHeader = "Favorites";
        /// <summary>
        /// Favorites live in the same folder that AddGroupedCommands scans for group files; the
        /// scan skips this exact path so favorites are not loaded twice.
        /// </summary>
        private static readonly string FavoritesFullFilename = Zalvazo.Branding.Mainstream.Folders.GalraZoCommands + @"\" + FavoritesHeader + @".xml";
        private CustomCommadList m_customCommandList;
        private CommandList m_favorites;
        /// <summary>
        /// Tabs built from the built-in localized groups, tracked so a language change can remove
        /// and rebuild exactly these tabs while favorites, user groups and Custom stay in place.
        /// </summary>
        private List<TabItemWithLocalization> m_defaultCommandTabs = new List<TabItemWithLocalization>();

        /// <summary>
        /// Styles and template read from Resources in InitUi and applied to every menu item built
        /// in code; they must be loaded before BuildContextMenus runs.
        /// </summary>
        private Style m_menuItemStyle;
        private ControlTemplate m_menuItemTemplate;
        private Style m_contextMenuStyle;
        /// <summary>
        /// Context menu shared by every viewer in built-in and user group tabs; its single item
        /// adds the viewer's command to favorites.
        /// </summary>
        private ContextMenu m_commandContextMenu = new ContextMenu();
        private MenuItem m_addToFavoriates_command = new MenuItem();
        /// <summary>
        /// Shared by every favorites viewer; its single item removes the command from favorites.
        /// </summary>
        private ContextMenu m_favoritesContextMenu = new ContextMenu();
        private MenuItem m_removeFromFavoriates = new MenuItem();
        /// <summary>
        /// Opened by right-clicking the tab strip: an icon-size slider item, a separator, then one
        /// checkable item per tab starting at index 2.
        /// </summary>
        private ContextMenu m_commandTabContextMenu = new ContextMenu();
        /// <summary>
        /// Shared by every Custom tab viewer; like m_commandContextMenu it offers only add to
        /// favorites.
        /// </summary>
        private ContextMenu m_customContextMenu = new ContextMenu();
        private MenuItem m_addToFavoriates_custom = new MenuItem();
        private Style m_separatorStyle;
        /// <summary>
        /// Viewer currently decorated by the delete adorner; its Command is what
        /// m_deleteMeAdorner_Delete receives when the adorner is clicked.
        /// </summary>
        private CommandViewer m_commandViewerShowingDeleteMeAdorner = null;
        private Adorner m_deleteMeAdorner;
        /// <summary>
        /// Set on a left press over the delete adorner and cleared on release or leave, so a delete
        /// only happens when press and release both land on the adorner.
        /// </summary>
        private bool m_deleteMeAdornerClickStart = false;
        /// <summary>
        /// Removal routine chosen when the adorner is shown: RemoveFromCustom for Custom viewers,
        /// RemoveFromFavoriates for favorites viewers.
        /// </summary>
        private DeleteMeDelegate m_deleteMeAdorner_Delete;

        /// <summary>
        /// CommandSections found under the device section; Initialize and Uninitialize walk this
        /// list, so it is only filled once DeviceProgrammingSection has been set.
        /// </summary>
        private List<CommandSection> m_commandSectionList;
        private UIElement m_programmingSection;
        /// <summary>
        /// Marshals mouse-hook callbacks onto the thread that can touch the drag adorner.
        /// </summary>
        private Threading m_threadHelper = new Threading();
        public Programming()
        {
            // Builds menus and all command tabs; the device section arrives later through
            // DeviceProgrammingSection.
            InitUi();
        }

        /// <summary>
        /// Runs when the control is finalized and persists the current icon size the same way
        /// Uninitialize does.
        /// </summary>
        ~Programming()
        {
            Settings.Default.IconSize = CommandViewer.IconSize;
            Settings.Default.Save();
        }

        /// <summary>
        /// Profile item currently loaded in the main window's explorer; Reset and Apply do nothing
        /// while this is null.
        /// </summary>
        public Zalvazo.Branding.Mainstream.Profiles.ProfileItem SelectedProfileItem
        {
            get { return Mainstream.Instance.Explorer.LoadedProfileItem; }
        }

        /// <summary>
        /// Each set adds the element as another child of the programming grid and rebuilds the
        /// section list from it by walking its visual content.
        /// </summary>
        public UIElement DeviceProgrammingSection
        {
            private get { return m_programmingSection; }
            set
            {
                m_programmingSection = value;
                w_programmingGrid.Children.Add(value);
                if (m_commandSectionList != null)
                {
                    // Empties the previous list object before a new list replaces the field.
                    m_commandSectionList.Clear();
                }
                m_commandSectionList = BuildCommandSectionList(value);
            }
        }
        public CommandEditor CommandEditor
        {
            get { return w_commandEditor; }
        }

        /// <summary>
        /// Requires DeviceProgrammingSection to have been set, since iterating a null
        /// m_commandSectionList would throw. Each section gets its drag callbacks, images and
        /// delete adorner before its own Initialize runs.
        /// </summary>
        public void Initialize()
        {
            foreach (CommandSection section in m_commandSectionList)
            {
                SetupCommandSection(section);
                section.Initialize();
                // Both backgrounds are cleared after initialization, leaving the section's icon
                // and receiver areas with no background brush.
                section.ComamandIcon_Background = null;
                section.CommandReceiver_Background = null;
            }
            // These three registrations are reversed one for one in Uninitialize.
            ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
            ProfileEvents.EventsInstance.Events.NewProfileData.Register(Event_NewProfileData);
            ProfileEvents.EventsInstance.Events.ControlDataChange.Register(Event_ControlDataChanged);
            w_commandEditor.Accepted += Event_CommandEditor_Accepted;
            w_commandEditor.Canceled += Event_CommandEditor_Canceled;
            w_commandsNavigation.ContextMenu = m_commandTabContextMenu;
            w_commandsNavigation.MouseRightButtonDown += Event_CommandsTabItem_MouseRightButtonDown;
            // Also selects the first tab as its last step.
            ApplyLocalizationStrings();
            // Same setting the slider was initialized from in BuildTabsContextMenu, so viewers and
            // slider start at the same size.
            CommandViewer.IconSize = Settings.Default.IconSize;
        }

        /// <summary>
        /// Reverses Initialize, saves the icon size setting and rewrites the favorites file from
        /// the current favorites tab.
        /// </summary>
        public void Uninitialize()
        {
            foreach (CommandSection section in m_commandSectionList)
            {
                section.Uninitialize();
            }
            Settings.Default.IconSize = CommandViewer.IconSize;
            Settings.Default.Save();
            ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
            ProfileEvents.EventsInstance.Events.NewProfileData.Unregister(Event_NewProfileData);
            ProfileEvents.EventsInstance.Events.ControlDataChange.Unregister(Event_ControlDataChanged);
            w_commandEditor.Accepted -= Event_CommandEditor_Accepted;
            w_commandEditor.Canceled -= Event_CommandEditor_Canceled;
            w_commandsNavigation.MouseRightButtonDown -= Event_CommandsTabItem_MouseRightButtonDown;
            SaveFavoriates();
        }

        /// <summary>
        /// Forwards to the loaded profile item; a no-op when nothing is loaded.
        /// </summary>
        public void Reset()
        {
            if (SelectedProfileItem == null)
            {
                return;
            }
            SelectedProfileItem.Reset();
        }

        /// <summary>
        /// Forwards to the loaded profile item; a no-op when nothing is loaded.
        /// </summary>
        public void Apply()
        {
            if (SelectedProfileItem == null)
            {
                return;
            }
            SelectedProfileItem.Apply();
        }

        /// <summary>
        /// Added pages start collapsed; ShowPage later makes exactly one of them visible.
        /// </summary>
        public void AddPage(UIElement element)
        {
            w_pagesGrid.Children.Add(element);
            element.Visibility = Visibility.Collapsed;
        }

        public void ShowProgrammingPage()
        {
            ShowPage(w_programming);
        }

        /// <summary>
        /// Shows element and collapses every other child of w_pagesGrid; returns at once if element
        /// is already visible. If element is not a child of the grid, every page is collapsed and
        /// element's own visibility is left unchanged.
        /// </summary>
        public void ShowPage(UIElement element)
        {
            if (element.Visibility == Visibility.Visible)
            {
                return;
            }
            foreach (UIElement child in w_pagesGrid.Children)
            {
                if (child == element)
                {
                    child.Visibility = Visibility.Visible;
                }
                else
                {
                    child.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Replaces any current drag adorner with a new one on the main window's adorner layer,
        /// then installs the mouse hook so every mouse event repositions it. Hit testing is off so
        /// drop targets under the cursor still receive the drag events. Nothing is shown when the
        /// window has no adorner layer.
        /// </summary>
        internal static void ShowDragDrop(ImageSource image)
        {
            HideDragDrop();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(Mainstream.Instance);
            if (layer == null)
            {
                return;
            }

            Programming.dragDropAdorner = new DragDropAdorner(Mainstream.Instance, image);
            Programming.dragDropAdorner.VerticalAlignment = VerticalAlignment.Bottom;
            Programming.dragDropAdorner.HorizontalAlignment = HorizontalAlignment.Left;
            Programming.dragDropAdorner.Width = image.Width;
            Programming.dragDropAdorner.Height = image.Height;
            Programming.dragDropAdorner.IsHitTestVisible = false;
            layer.Add(Programming.dragDropAdorner);
            // Starts far outside the window so the image is not seen at the top-left before the
            // first hook callback moves it to the cursor.
            Programming.dragDropAdorner.Margin = new Thickness(-1000, -1000, 0, 0);
            mouseHook.Install();
        }

        /// <summary>
        /// Uninstalls the hook first, then removes the adorner. The field is only nulled when the
        /// adorner is found on the main window's layer, so with no layer the field stays set and
        /// the next call tries again.
        /// </summary>
        internal static void HideDragDrop()
        {
            if (Programming.dragDropAdorner == null)
            {
                return;
            }
            mouseHook.Uninstall();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(Mainstream.Instance);
            if (layer == null)
            {
                return;
            }
            foreach (Adorner adr in layer.GetAdorners(Mainstream.Instance))
            {
                if (adr == Programming.dragDropAdorner)
                {
                    layer.Remove(Programming.dragDropAdorner);
                    Programming.dragDropAdorner = null;
                    break;
                }
            }
        }
        

        /// <summary>
        /// One handler serves both start and stop callbacks; args.Running decides between showing
        /// the drag image and hiding it.
        /// </summary>
        private static void UpdateDragDrop(object sender, DragDropEventArgs args)
        {
            if (args.Running)
            {
                ShowDragDrop(args.Image);
            }
            else
            {
                HideDragDrop();
            }
        }

        /// <summary>
        /// Hands a section the drag callbacks, a delete adorner built on this control, and the
        /// fallback, default and mouse icons, then opens the editor on left clicks of its receiver.
        /// </summary>
        private void SetupCommandSection(CommandSection section)
        {
            CommandReceiverSetup setup = new CommandReceiverSetup();
            setup.StartDragDrop = UpdateDragDrop;
            setup.StopDragDrop = UpdateDragDrop;
            setup.DeleteMeAdorner = new DeleteMeAdorner(this);
            setup.FallbackImage = ImageHelpers.ConvertToBitmapSource(Properties.Resources.Fallback);
            setup.DefaultCommandIcon = ImageHelpers.ConvertToBitmapSource(Properties.Resources.DefaultCommandIcon);
            setup.MouseCommandIcon = ImageHelpers.ConvertToBitmapSource(Properties.Resources.Mouse);
            section.Setup(setup);
            section.Receiver.LeftClick += Event_CommandReceiver_LeftClick;
        }

        /// <summary>
        /// An empty receiver gets a fresh command, and the receiver is remembered so accepting
        /// assigns the command to it. An assigned receiver whose command is found in any group tab,
        /// favorites included, is ignored. Otherwise the editor opens on the Command held by the
        /// Custom tab's entry with the same Guid; when Custom has no such entry nothing opens.
        /// Editing an existing command leaves m_assignCommandTo untouched and IsAdvanced as it was.
        /// </summary>
        void Event_CommandReceiver_LeftClick(object sender, EventArgs e)
        {
            CommandReceiver receiver = sender as CommandReceiver;
            if (receiver.Command == null)
            {
                // Because all items can be assigned we want to send in false so that EVERYTHING is visable. For advanced device include it true and as mouse
                // Exclude it true
                w_commandEditor.Command = ProfileOperations.CreateNewCommand();
                m_assignCommandTo = receiver;
                w_commandEditor.IsAdvanced = false;
            }
            else
            {
                if (IsDefaultCommand(receiver.Command.Guid, true))
                {
                    return;
                }
                CommandData commandData = m_customCommandList.w_commandList.GetCommand(receiver.Command.Guid);
                if (commandData == null)
                {
                    return;
                }
                w_commandEditor.Command = commandData.Command;
            }
            ShowCommandEditor();
        }

        /// <summary>
        /// Depth-first walk: a CommandSection is collected without looking inside it, Panel
        /// children and ContentControl content are searched, and any other element type ends the
        /// walk. Example: Grid{StackPanel{Section A, Border{Section B}}, ContentControl{Section C}}
        /// yields A then C; B is not found because a Border is neither a Panel nor a
        /// ContentControl. A null element yields an empty list.
        /// </summary>
        private List<CommandSection> BuildCommandSectionList(UIElement myElement)
        {
            List<CommandSection> retVal = new List<CommandSection>();
            if (myElement == null)
            {
                return retVal;
            }

            if (myElement is CommandSection)
            {
                retVal.Add(myElement as CommandSection);
            }
            else if (myElement is Panel)
            {
                foreach (object panelChild in (myElement as Panel).Children)
                {
                    if (panelChild is UIElement)
                    {
                        retVal.AddRange(BuildCommandSectionList(panelChild as UIElement));
                    }
                }
            }
            else if (myElement is ContentControl)
            {
                ContentControl contentControl = myElement as ContentControl;
                if (contentControl.Content is UIElement)
                {
                    retVal.AddRange(BuildCommandSectionList(contentControl.Content as UIElement));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the screen cursor through Windows Forms and maps it into the main window's
        /// coordinates, then uses that point as the adorner's left and top margin so the image's
        /// corner sits at the cursor. Example: cursor at screen (500,400) with the window's
        /// top-left at (100,50) at 96 DPI gives a margin of (400,350).
        /// </summary>
        private void UpdateDragDropAdornerPosition()
        {
            System.Drawing.Point cursorPoint = System.Windows.Forms.Cursor.Position;
            System.Windows.Point cursorPointTranslated = Mainstream.Instance.PointFromScreen(new System.Windows.Point(cursorPoint.X, cursorPoint.Y));
            dragDropAdorner.Margin = new Thickness(cursorPointTranslated.X, cursorPointTranslated.Y, 0, 0);
        }

        /// <summary>
        /// Puts a new delete adorner over element and wires its mouse handlers. The field always
        /// holds the most recent adorner, and RemoveDeleteAdoner only removes the one stored there.
        /// Nothing happens when element has no adorner layer.
        /// </summary>
        private void ShowDeleteAdoner(UIElement element)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
            {
                return;
            }
            m_deleteMeAdorner = new DeleteMeAdorner(element);
            m_deleteMeAdorner.MouseLeave += Event_DeleteMeAdorner_MouseLeave;
            m_deleteMeAdorner.MouseLeftButtonDown += Event_DeleteMeAdorner_MouseLeftButtonDown;
            m_deleteMeAdorner.MouseLeftButtonUp += Event_DeleteMeAdorner_MouseLeftButtonUp;
            layer.Add(m_deleteMeAdorner);
        }

        /// <summary>
        /// Removes the stored delete adorner from element's layer and unwires its handlers.
        /// GetAdorners returns null when element carries no adorners, which is why the null check
        /// comes before the loop.
        /// </summary>
        private void RemoveDeleteAdoner(UIElement element)
        {
            if (element == null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
            {
                return;
            }

            if (layer.GetAdorners(element) == null)
            {
                return;
            }
            foreach (Adorner adr in layer.GetAdorners(element))
            {
                if (adr == m_deleteMeAdorner)
                {
                    layer.Remove(m_deleteMeAdorner);
                    m_deleteMeAdorner.MouseLeave -= Event_DeleteMeAdorner_MouseLeave;
                    m_deleteMeAdorner.MouseLeftButtonDown -= Event_DeleteMeAdorner_MouseLeftButtonDown;
                    m_deleteMeAdorner.MouseLeftButtonUp -= Event_DeleteMeAdorner_MouseLeftButtonUp;
                    m_deleteMeAdorner = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Order matters: the styles must be read before BuildContextMenus uses them, and the tab
        /// menu must exist with its slider and separator before tabs insert their items after them.
        /// Grouped commands come before the Custom tab so Custom ends up last.
        /// </summary>
        private void InitUi()
        {
            this.InitializeComponent();

            m_menuItemStyle = this.Resources["ContextMenu_Style1_MenuItem"] as Style;
            m_menuItemTemplate = this.Resources["ContextMenu_ControlTemplate1_MenuItem"] as ControlTemplate;
            m_contextMenuStyle = this.Resources["ContextMenu_Style1"] as Style;
            m_separatorStyle = this.Resources["ContextMenu_Style1_Separator"] as Style;

            // Low-level mouse hook limited to this process; created here but only installed while
            // a drag image is shown.
            mouseHook = new Hook(HookType.Wh_Mouse_LL, HookScope.Process);
            mouseHook.HookInvoked += new EventHandler<HookEventArgs>(Event_MouseHook);

            // Removes any tab items present after InitializeComponent, so only tabs built in code
            // remain.
            w_commandsNavigation.Items.Clear();
            BuildContextMenus();
            AddGroupedCommands();
            AddCustomCommandsTab();
        }

        /// <summary>
        /// Refreshes menu headers and the sub-controls, then lets every tab relocalize itself and
        /// copies its new header to the tab menu item linked through Tag. The foreach cast assumes
        /// every tab is a TabItemWithLocalization, which holds because AddCommandTabItem creates
        /// them all.
        /// </summary>
        private void ApplyLocalizationStrings()
        {
            m_addToFavoriates_command.Header = Pr0fileEditorForms.Localize.AddToFavorites;
            m_addToFavoriates_custom.Header = Pr0fileEditorForms.Localize.AddToFavorites;
            m_removeFromFavoriates.Header = Pr0fileEditorForms.Localize.RemoveFromFavorites;

            m_customCommandList.ApplyLocalizationStrings();
            w_commandEditor.ApplyLocalizationStrings();
            foreach (TabItemWithLocalization tab in w_commandsNavigation.Items)
            {
                tab.ApplyLocalizationStrings();
                MenuItem tabItemMenu = tab.Tag as MenuItem;
                if (tabItemMenu != null)
                {
                    tabItemMenu.Header = tab.Header;
                }
            }
            w_commandsNavigation.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds the three command context menus; Click handlers are attached on every call, and
        /// InitUi calls this once.
        /// </summary>
        private void BuildContextMenus()
        {
            m_commandContextMenu.Items.Clear();
            m_addToFavoriates_command.Header = Pr0fileEditorForms.Localize.AddToFavorites;
            m_addToFavoriates_command.Click += Event_AddToFavoriates_Click;
            m_addToFavoriates_command.Style = m_menuItemStyle;
            m_addToFavoriates_command.Template = m_menuItemTemplate;
            m_commandContextMenu.Items.Add(m_addToFavoriates_command);
            m_commandContextMenu.Style = m_contextMenuStyle;

            m_favoritesContextMenu.Items.Clear();
            m_removeFromFavoriates.Header = Pr0fileEditorForms.Localize.RemoveFromFavorites;
            m_removeFromFavoriates.Click += Event_RemoveFromFavoriates_Click;
            m_removeFromFavoriates.Style = m_menuItemStyle;
            m_removeFromFavoriates.Template = m_menuItemTemplate;
            m_favoritesContextMenu.Items.Add(m_removeFromFavoriates);
            m_favoritesContextMenu.Style = m_contextMenuStyle;

            m_customContextMenu.Items.Clear();
            m_addToFavoriates_custom.Header = Pr0fileEditorForms.Localize.AddToFavorites;
            m_addToFavoriates_custom.Click += Event_AddToFavoriates_Click;
            m_addToFavoriates_custom.Style = m_menuItemStyle;
            m_addToFavoriates_custom.Template = m_menuItemTemplate;
            m_customContextMenu.Items.Add(m_addToFavoriates_custom);
            m_customContextMenu.Style = m_contextMenuStyle;

            BuildTabsContextMenu();
        }

        /// <summary>
        /// Slider range is 28 to 128, starting at the saved size. Changes go straight to the static
        /// CommandViewer.IconSize, so every viewer resizes together. The slider item and separator
        /// take menu indices 0 and 1.
        /// </summary>
        private void BuildTabsContextMenu()
        {
            m_commandTabContextMenu.Items.Clear();
            MenuItem iconSizeMenu = new MenuItem();
            Slider iconSizeSlider = new Slider();
            iconSizeSlider.Minimum = 28;
            iconSizeSlider.Maximum = 128;
            iconSizeSlider.SmallChange = .1;
            iconSizeSlider.LargeChange = 6;
            iconSizeSlider.Width = 140;
            iconSizeSlider.HorizontalAlignment = HorizontalAlignment.Stretch;
            iconSizeSlider.Orientation = System.Windows.Controls.Orientation.Horizontal;
            iconSizeSlider.VerticalAlignment = VerticalAlignment.Center;
            iconSizeMenu.Header = iconSizeSlider;
            iconSizeMenu.Style = m_menuItemStyle;
            iconSizeMenu.Template = m_menuItemTemplate;
            iconSizeMenu.Icon = new System.Windows.Controls.Image() { Source = ImageHelpers.ConvertToBitmapSource(Properties.Resources.MagnifyingGlass) };
            iconSizeSlider.Value = Settings.Default.IconSize;
            iconSizeSlider.ValueChanged += Event_IconSizeSlider_ValueChanged;
            m_commandTabContextMenu.Style = m_contextMenuStyle;
            m_commandTabContextMenu.Items.Add(iconSizeMenu);
            m_commandTabContextMenu.Items.Add(new Separator() { Style = m_separatorStyle });
            
        }

        /// <summary>
        /// Links tab and menu item through each other's Tag: the menu click selects the tab, while
        /// relocalizing and removal go from the tab to its item. The tab index is shifted by 2 past
        /// the slider and separator. Example: index 0 becomes 2 and is inserted right after the
        /// separator when the menu already holds more than 2 items; index -1 becomes 1, fails the
        /// test and is appended. With exactly 2 items, 2 is not below Count, so it is appended,
        /// which is the same spot.
        /// </summary>
        private void AddTabItemToCommandsContextMenu(TabItemWithLocalization tab, int index)
        {
            MenuItem tabMenuItem = new MenuItem();
            tabMenuItem.Template = m_menuItemTemplate;
            tabMenuItem.Style = m_menuItemStyle;
            tab.Tag = tabMenuItem;
            tabMenuItem.Tag = tab;
            tab.ApplyLocalizationStrings();
            tabMenuItem.Header = tab.Header;

            tab.Style = (Style)FindResource("TabItem_Style2");

            tabMenuItem.Click += Event_CommandsTabContextMenu_Click;
            index += 2;
            if (index > 1 && index < m_commandTabContextMenu.Items.Count)
            {
                m_commandTabContextMenu.Items.Insert(index, tabMenuItem);
            }
            else
            {
                m_commandTabContextMenu.Items.Add(tabMenuItem);
            }
        }

        /// <summary>
        /// The Custom tab and its menu item are both appended last. Its list raises
        /// CreateNewCommand, which opens the editor on a fresh command; "Custom" is a localization
        /// key, not a display string.
        /// </summary>
        private void AddCustomCommandsTab()
        {
            TabItemWithLocalization customTab = AddCommandTabItem();
            customTab.LocalizationReference = "Custom";
            AddTabItemToCommandsContextMenu(customTab, -1);
            m_customCommandList = new CustomCommadList();
            customTab.Content = m_customCommandList;
            m_customCommandList.CreateNewCommand += new EventHandler(Event_CreateNewCommand);
        }

        /// <summary>
        /// Inserts the built-in groups at the front, then appends Favorites, then every other XML
        /// file in the commands folder in Directory.GetFiles order. The favorites file is used only
        /// when it holds exactly one group, whose key names the tab; otherwise an empty group named
        /// Favorites is created. This runs before AddCustomCommandsTab, so every tab here holds a
        /// CommandList and the else branch can read w_commands directly.
        /// </summary>
        private void AddGroupedCommands()
        {
            // Default command list
            AddDefaultGroupedCommands();

            // Verify the favorites file exists before we try to load it
            if (!System.IO.File.Exists(FavoritesFullFilename))
            {
                m_favorites = AddCommandGroup(FavoritesHeader, null);
            }
            else
            {
                Dictionary<string, List<CommandData>> favoritesLoadData = XmlSerialization.DataFrom(FavoritesFullFilename, XmlSerialization.ReadType.File);
                if (favoritesLoadData != null && favoritesLoadData.Count == 1)
                {
                    m_favorites = AddCommandGroup(favoritesLoadData.Keys.ToArray()[0], favoritesLoadData.Values.ToArray()[0]);
                }
                else
                {
                    m_favorites = AddCommandGroup(FavoritesHeader, null);
                }
            }

            if (Directory.Exists(Zalvazo.Branding.Mainstream.Folders.GalraZoCommands))
            {
                foreach (string userFile in Directory.GetFiles(Zalvazo.Branding.Mainstream.Folders.GalraZoCommands, "*.xml"))
                {
                    // Case-insensitive path compare, so the favorites file is skipped here and not
                    // loaded as an ordinary group.
                    if (string.Compare(userFile, FavoritesFullFilename, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                    {
                        // One file may hold several groups, each becoming its own tab; null data
                        // adds nothing.
                        AddCommandGroupData(XmlSerialization.DataFrom(userFile, XmlSerialization.ReadType.File));
                    }
                }
            }

            CommandList tabCommandList;
            foreach (TabItem tab in w_commandsNavigation.Items)
            {
                tabCommandList = tab.Content as CommandList;
                if (tabCommandList == m_favorites)
                {
                    // Dragging over the favorites tab header selects it, so its list becomes
                    // visible to receive the drop.
                    tab.AllowDrop = true;
                    tab.DragEnter += Event_TabItem_DragEnter;
                }
                else
                {
                    foreach (CommandViewer viewer in tabCommandList.w_commands.Children)
                    {
                        viewer.ContextMenu = m_commandContextMenu;
                    }
                }
            }

            if (m_favorites != null)
            {
                // A transparent brush makes the whole list area hit-testable, so a drop anywhere
                // on it lands, not only on existing viewers.
                m_favorites.AllowDrop = true;
                m_favorites.Background = System.Windows.Media.Brushes.Transparent;
                m_favorites.Drop += Event_Favoriates_Drop;
                foreach (CommandViewer viewer in m_favorites.w_commands.Children)
                {
                    SetupFavoritesCommandViewer(viewer);
                }
            }
        }

        private List<CommandList> AddCommandGroupData(Dictionary<string, List<CommandData>> data)
        {
            return AddCommandGroupData(data, -1);
        }

        /// <summary>
        /// With index in the range 0 to Items.Count, groups are inserted one after another from
        /// that position in dictionary order; otherwise each is appended. Example: index 0 with
        /// groups A, B, C puts tabs A, B, C at positions 0, 1, 2 ahead of existing tabs. The range
        /// is checked again each time, and Count grows with every insert.
        /// </summary>
        private List<CommandList> AddCommandGroupData(Dictionary<string, List<CommandData>> data, int index)
        {
            List<CommandList> retVal = new List<CommandList>();
            if (data != null)
            {
                foreach ( KeyValuePair<string, List<CommandData>> pair in data)
                {
                    if (index <= w_commandsNavigation.Items.Count && index > -1)
                    {
                        retVal.Add(AddCommandGroup(pair.Key, pair.Value, index));
                        index++;
                    }
                    else
                    {
                        retVal.Add(AddCommandGroup(pair.Key, pair.Value));
                    }
                }
            }
            return retVal;
        }

        private CommandList AddCommandGroup(string name, List<CommandData> commands)
        {
            return AddCommandGroup(name, commands, -1);
        }

        /// <summary>
        /// Creates an alphabetically sorted list in a tab at index, with its menu item placed to
        /// match. Only commands that are common, or whose SupportedDevices contains
        /// Mainstream.Alias, are added. Example: a command with IsCommonCommand false and no alias
        /// match is skipped. The name is set as a localization key.
        /// </summary>
        private CommandList AddCommandGroup(string name, List<CommandData> commands, int index)
        {
            CommandList commandList = new CommandList();
            commandList.AlphabeticallySorted = true;
            TabItemWithLocalization tab = AddCommandTabItem(index);
            tab.LocalizationReference = name;
            tab.Content = commandList;
            AddTabItemToCommandsContextMenu(tab, index);
            if (commands != null)
            {
                foreach (CommandData data in commands)
                {
                    if (data.IsCommonCommand || data.SupportedDevices.Contains(Mainstream.Alias))
                    {
                        commandList.Add(data);
                    }
                }
            }
            return commandList;
        }

        /// <summary>
        /// Parses the built-in groups from the localized XML and inserts them at the front. Their
        /// tabs are recognised by reference in the returned lists, recorded in
        /// m_defaultCommandTabs, and their viewers get the add-to-favorites menu.
        /// </summary>
        private void AddDefaultGroupedCommands()
        {
            Dictionary<string, List<CommandData>> defaultLoadData = XmlSerialization.DataFrom(Zalvazo.Localization.GroupedCommands.GetXmlData());
            List<CommandList> defaultCommandLists = AddCommandGroupData(defaultLoadData,0);
            CommandList commandList;
            foreach (TabItemWithLocalization tab in w_commandsNavigation.Items)
            {
                commandList = tab.Content as CommandList;
                if (commandList != null && defaultCommandLists.Contains(commandList))
                {
                    m_defaultCommandTabs.Add(tab);
                    foreach (CommandViewer viewer in commandList.w_commands.Children)
                    {
                        viewer.ContextMenu = m_commandContextMenu;
                    }
                }
            }
        }

        /// <summary>
        /// For each built-in tab, breaks the tab/menu item link, disposes its list, removes its
        /// menu item and the tab itself, then empties the tracking list and forces a full
        /// collection.
        /// </summary>
        private void RemoveDefaultGroupedCommands()
        {
            MenuItem tabMenuItem;
            CommandList commandList;
            foreach (TabItemWithLocalization tab in m_defaultCommandTabs)
            {
                tabMenuItem = tab.Tag as MenuItem;
                commandList = tab.Content as CommandList;
                tab.Tag = null;
                tab.Content = null;
                if (commandList != null)
                {
                    commandList.Dispose();
                }
                if (tabMenuItem != null)
                {
                    m_commandTabContextMenu.Items.Remove(tabMenuItem);
                }
                w_commandsNavigation.Items.Remove(tab);
            }
            m_defaultCommandTabs.Clear();
            GC.Collect();
        }

        private TabItemWithLocalization AddCommandTabItem()
        {
            return AddCommandTabItem(-1);
        }

        /// <summary>
        /// A negative index appends. Otherwise Insert needs 0 &lt;= index &lt;= Items.Count, a
        /// range AddCommandGroupData checks before passing an index.
        /// </summary>
        private TabItemWithLocalization AddCommandTabItem(int index)
        {
            TabItemWithLocalization tab = new TabItemWithLocalization();
            if (index < 0)
            {
                w_commandsNavigation.Items.Add(tab);
            }
            else
            {
                w_commandsNavigation.Items.Insert(index, tab);
            }
            return tab;
        }
        
        /// <summary>
        /// Favorites viewers show the delete adorner on hover and carry the remove-from-favorites
        /// menu.
        /// </summary>
        private void SetupFavoritesCommandViewer(CommandViewer viewer)
        {
            viewer.MouseEnter += Event_ShowDeleteMeAdorner_Favoriates;
            viewer.MouseLeave += Event_RemoveDeleteMeAdorner_MouseLeave;
            viewer.ContextMenu = m_favoritesContextMenu;
        }

        /// <summary>
        /// In favorites-default mode the command is first taken out of the Custom tab, because once
        /// favorited IsDefaultCommand would treat it as default. A new viewer wraps the same
        /// CommandData, and the favorites file is rewritten on every add. A null command is
        /// ignored.
        /// </summary>
        private void AddToFavorites(CommandData command)
        {
            if (command == null)
            {
                return;
            }

            if (m_isFavoritesDefault && m_customCommandList.w_commandList.ContainsCommand(command.Command.Guid))
            {
                m_customCommandList.w_commandList.Remove(command.Command.Guid);
            }

            CommandViewer newCommandViewer = new CommandViewer();
            newCommandViewer.Command = command;
            SetupFavoritesCommandViewer(newCommandViewer);
            m_favorites.Add(newCommandViewer);
            SaveFavoriates();
        }

        /// <summary>
        /// Removes the command, rewrites the file and, in favorites-default mode, resyncs Custom so
        /// a command that is no longer default reappears there if the profile still has it.
        /// </summary>
        private void RemoveFromFavoriates(CommandData command)
        {
            if (command == null)
            {
                return;
            }

            m_favorites.Remove(command);

            SaveFavoriates();
            if (m_isFavoritesDefault)
            {
                UpdateTheCustomTabWithProfileCommands();
            }
        }

        /// <summary>
        /// Writes every favorites viewer's CommandData under FavoritesHeader as a single group, the
        /// one-group shape AddGroupedCommands expects on load. The folder is created if missing,
        /// and an empty favorites tab still writes a file with an empty list.
        /// </summary>
        private void SaveFavoriates()
        {
            Dictionary<string, List<CommandData>> favoritesSaveData = new Dictionary<string, List<CommandData>>();
            List<CommandData> commandDataList = new List<CommandData>();

            foreach (CommandViewer viewer in m_favorites.w_commands.Children)
            {
                commandDataList.Add(viewer.Command);
            }
            favoritesSaveData.Add(FavoritesHeader, commandDataList);
            if (!Directory.Exists(Zalvazo.Branding.Mainstream.Folders.GalraZoCommands))
            {
                Directory.CreateDirectory(Zalvazo.Branding.Mainstream.Folders.GalraZoCommands);
            }
            XmlSerialization.DataToFile(favoritesSaveData, FavoritesFullFilename);
        }

        /// <summary>
        /// Asks ProfileOperations to remove the command from the profile's command list and
        /// disposes the CommandData only when that reports success. The Custom entry is not touched
        /// here; UpdateTheCustomTabWithProfileCommands drops entries whose Guid is no longer in the
        /// profile.
        /// </summary>
        private void RemoveFromCustom(CommandData command)
        {
            if (command == null)
            {
                return;
            }

            if ( ProfileOperations.TryRemoveCommandFromCommandList(command.Command.Guid,true) )
            {
                command.Dispose();
            }
        }

        private void UpdateTheCustomTabWithProfileCommands()
        {
            UpdateTheCustomTabWithProfileCommands(false);
        }

        /// <summary>
        /// Optionally clears Custom, then adds a viewer for each profile command that is neither in
        /// Custom nor default, while recording every profile Guid seen. Custom entries whose Guid
        /// was not seen are then removed, collected first so the list is not changed while it is
        /// being enumerated. Example: profile {A, B, D} with B built-in and Custom {A, C} ends as
        /// Custom {A, D}.
        /// </summary>
        private void UpdateTheCustomTabWithProfileCommands(bool clear)
        {
            List<Guid> updatedCommandList = new List<Guid>();
            List<Guid> removeCommandList = new List<Guid>();

            if ( clear )
            {
                m_customCommandList.w_commandList.Clear();
            }
            // Add unique commands from the profile to the custom list, then remove any custom commands
            // that are no longer in the profile.
            CommandViewer viewer;
            CommandData commandData;
            foreach (Command command in ProfileParts.Instance.CommandList)
            {
                if (!m_customCommandList.w_commandList.ContainsCommand(command.Guid)
                     && !IsDefaultCommand(command.Guid, m_isFavoritesDefault))
                {
                    viewer = new CommandViewer();
                    viewer.ContextMenu = m_customContextMenu;
                    viewer.MouseEnter += Event_ShowDeleteMeAdorner_Custom;
                    viewer.MouseLeave += Event_RemoveDeleteMeAdorner_MouseLeave;
                    commandData = new CommandData();
                    commandData.Command = command;
                    commandData.Image = ProfileOperations.GetBitmapAssociatedWithCommand(command.Guid);
                    commandData.Name = command.Name;
                    viewer.Command = commandData;
                    viewer.Click += Event_CustomCommand_Click;
                    m_customCommandList.w_commandList.Add(viewer);
                }
                updatedCommandList.Add(command.Guid);
            }

            foreach (CommandData data in m_customCommandList.w_commandList)
            {
                if (!updatedCommandList.Contains(data.Command.Guid))
                {
                    removeCommandList.Add(data.Command.Guid);
                }
            }

            foreach (Guid commandGuid in removeCommandList)
            {
                m_customCommandList.w_commandList.Remove(commandGuid);
            }
            GC.Collect();
        }

        /// <summary>
        /// Points the CommandData for this Guid at the new Command object and refreshes its name
        /// and image, in Custom and in favorites alike, whenever either holds it. The favorites
        /// file is not rewritten here.
        /// </summary>
        private void UpdateCommandData(Command command)
        {
            if (command == null)
            {
                return;
            }

            CommandData data = m_customCommandList.w_commandList.GetCommand(command.Guid);
            if (data != null)
            {
                data.Command = command;
                data.Name = command.Name;
                data.Image = ProfileOperations.GetBitmapFromBlast(command.Icon);
            }

            data = m_favorites.GetCommand(command.Guid);
            if (data != null)
            {
                data.Command = command;
                data.Name = command.Name;
                data.Image = ProfileOperations.GetBitmapFromBlast(command.Icon);
            }

        }

        /// <summary>
        /// For each non-built-in profile command also in favorites, the profile's Command is
        /// replaced by the favorite's object. When their icon Guids differ, the profile's old icon
        /// entry is removed and the favorite's image is registered under the favorite's icon Guid
        /// and assigned. oldIconGuid only marks that they differed, so a profile icon of Guid.Empty
        /// leaves it empty and no image is copied.
        /// </summary>
        private void UpdateProfileCommandsWithFavoritesData()
        {
            // Iterate the favorites commands and update the profiles commands with anything that was changed like name or icon
            List<Command> nonCommonCommandList = new List<Command>();
            CommandData data;
            Guid oldIconGuid = Guid.Empty;
            // We need a list of the commands that were loaded in profile as this instance is changing, by working off the list we avoid the expception of the 
            // list being modified while its being enumerated.
            foreach (Command command in ProfileParts.Instance.CommandList)
            {
                if (!IsDefaultCommand(command.Guid, false))
                {
                    nonCommonCommandList.Add(command);
                }
            }

            foreach (Command command in nonCommonCommandList)
            {
                data = m_favorites.GetCommand(command.Guid);
                oldIconGuid = Guid.Empty;
                if (data != null)
                {
                    if (data.Command.Icon != command.Icon)
                    {
                        oldIconGuid = command.Icon;
                    }

                    // I saw somewhere where you need to remove the command data and add a new object for it to register with the propertychanged
                    // event, but you may not need this for my class, its just a heads up its here if things are not updating correctly.
                    ProfileOperations.RemoveCommandFromCommandList(command);
                    ProfileOperations.AddCommandToCommandList(data.Command);

                    // for the blast we just need to fix the reference Guid. 
                    if (oldIconGuid != Guid.Empty)
                    {
                        ProfileOperations.TryRemoveBlastFromBlastList(command.Icon);
                        ProfileOperations.AddImageToBlastList(data.Image, data.Command.Icon);
                        ProfileOperations.AssignBlastToCommand(data.Command.Guid, data.Command.Icon);
                    }
                }
            }
        }

        /// <summary>
        /// Renames each profile command that appears in a group tab to that group entry's name. For
        /// built-in groups this is the current language's text, so this must run after the built-in
        /// tabs are rebuilt. GetDefaultCommand takes the first tab in tab order holding the Guid.
        /// </summary>
        private void UpdateProfileCommandWithCurrentLocalizedStrings()
        {
            // Rename the profile's default commands to the names of the current language
            List<Command> commonCommandList = new List<Command>();
            CommandData data;
            // We need a list of the commands that were loaded in profile as this instance is changing, by working off the list we avoid the expception of the 
            // list being modified while its being enumerated.
            foreach (Command command in ProfileParts.Instance.CommandList)
            {
                if (IsDefaultCommand(command.Guid, false))
                {
                    commonCommandList.Add(command);
                }
            }

            foreach (Command command in commonCommandList)
            {
                data = GetDefaultCommand(command.Guid);
                if (data != null)
                {
                    ProfileOperations.RenameCommand(command.Guid, data.Name);
                }
            }
        }

        /// <summary>
        /// Any change to programmable control data triggers the cleanup of default commands no
        /// longer assigned to a control; null data is ignored.
        /// </summary>
        private void ControlProgrammableDataChanged(ControlProgrammable control)
        {
            if (control == null)
            {
                return;
            }

            RemoveAnyUnassignedDefaultCommandsFromTheCommandList();
        }

        

        /// <summary>
        /// Of the Guids ProfileOperations reports as unused, only default ones are removed from the
        /// profile, with favorites included only in favorites-default mode. Unassigned custom
        /// commands are kept so they stay in the Custom tab.
        /// </summary>
        private void RemoveAnyUnassignedDefaultCommandsFromTheCommandList()
        {
            List<Guid> unusedGuids = ProfileOperations.UnusedCommandGuids();
            foreach (Guid commandGuid in unusedGuids)
            {
                if (IsDefaultCommand(commandGuid, m_isFavoritesDefault))
                {
                    ProfileOperations.RemoveCommandFromCommandList(commandGuid, true);
                }
            }
        }

        /// <summary>
        /// Returns the entry from the first tab, in tab order, whose CommandList contains the Guid,
        /// favorites included; null when none does.
        /// </summary>
        private CommandData GetDefaultCommand(Guid commandGuid)
        {
            CommandData command=null;
            CommandList commandList;
            foreach (TabItem item in w_commandsNavigation.Items)
            {
                commandList = item.Content as CommandList;
                if (commandList != null && commandList.ContainsCommand(commandGuid))
                {
                    command = commandList.GetCommand(commandGuid);
                    break;
                }
            }
            return command;
        }

        /// <summary>
        /// True when any tab holding a CommandList contains the Guid; the favorites tab is searched
        /// only when includeFavorites is true. "Default" therefore covers user XML groups as well
        /// as built-in groups.
        /// </summary>
        private bool IsDefaultCommand(Guid commandGuid, bool includeFavorites)
        {
            bool retVal = false;
            CommandList commandList;
            foreach (TabItem item in w_commandsNavigation.Items)
            {
                commandList = item.Content as CommandList;
                if (commandList != null)
                {
                    if (includeFavorites || item.Content != m_favorites)
                    {
                        if (commandList.ContainsCommand(commandGuid))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Disables the explorer and runs the show storyboard from resources; HideCommandEditor
        /// reverses both.
        /// </summary>
        private void ShowCommandEditor()
        {
            Mainstream.Instance.IsExpolerEnabled = false;
            ((System.Windows.Media.Animation.BeginStoryboard)FindResource("ShowCommandEditor")).Storyboard.Begin(this);
        }

        private void HideCommandEditor()
        {
            Mainstream.Instance.IsExpolerEnabled = true;
            ((System.Windows.Media.Animation.BeginStoryboard)FindResource("HideCommandEditor")).Storyboard.Begin(this);
        }

        /// <summary>
        /// Forgets the pending receiver so a later accept does not assign to it, then hides the
        /// editor.
        /// </summary>
        private void CancelEdit()
        {
            m_assignCommandTo = null;
            HideCommandEditor();
        }

        /// <summary>
        /// Rebuilds the built-in tabs from the new language first, so renaming the profile's
        /// default commands picks up the new names, then relabels every tab and menu item.
        /// </summary>
        private void Event_LanguageChanged(NoArgs args)
        {
            RemoveDefaultGroupedCommands();
            AddDefaultGroupedCommands();
            UpdateProfileCommandWithCurrentLocalizedStrings();
            ApplyLocalizationStrings();
        }

        /// <summary>
        /// Order matters: favorites edits are copied into the profile, default command names are
        /// relocalized, and then Custom is rebuilt from scratch using the resulting profile
        /// commands. Finally the main window's cursor is set back to the arrow.
        /// </summary>
        private void Event_NewProfileData(NewProfileDataArgs args)
        {
            UpdateProfileCommandsWithFavoritesData();
            UpdateProfileCommandWithCurrentLocalizedStrings();
            UpdateTheCustomTabWithProfileCommands(true);
            Mainstream.Instance.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Each type is tested separately rather than as else-if, so data matching several types
        /// runs every matching branch.
        /// </summary>
        private void Event_ControlDataChanged(ControlDataChangeArgs args)
        {
            if (args.Data is BraveRia.Schema.SD.CommandList)
            {
                UpdateTheCustomTabWithProfileCommands();
            }
            if (args.Data is CommandAction)
            {
                UpdateCommandData(args.Data as Command);
            }
            if (args.Data is ControlProgrammable)
            {
                ControlProgrammableDataChanged(args.Data as ControlProgrammable);
            }
        }

        /// <summary>
        /// Both add-to-favorites items share this handler. The command comes from the Tag of the
        /// context menu that owns the clicked item, since each item is added directly to its menu
        /// and so has it as Parent.
        /// </summary>
        private void Event_AddToFavoriates_Click(object sender, EventArgs e)
        {
            ContextMenu ctxMenu = (sender as MenuItem).Parent as ContextMenu;
            if (ctxMenu != null)
            {
                AddToFavorites(ctxMenu.Tag as CommandData);
            }
        }

        private void Event_RemoveFromFavoriates_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu ctxMenu = (sender as MenuItem).Parent as ContextMenu;
            if (ctxMenu != null)
            {
                RemoveFromFavoriates(ctxMenu.Tag as CommandData);
            }
        }

        /// <summary>
        /// Reads the dragged CommandData; AddToFavorites ignores a null result.
        /// </summary>
        private void Event_Favoriates_Drop(object sender, DragEventArgs e)
        {
            CommandData data = (CommandData)e.Data.GetData(typeof(CommandData));
            AddToFavorites(data);
        }

        /// <summary>
        /// Hover handler for Custom viewers: arms the delete adorner with RemoveFromCustom, but
        /// only for a command no control uses.
        /// </summary>
        void Event_ShowDeleteMeAdorner_Custom(object sender, MouseEventArgs e)
        {
            CommandViewer viewer = sender as CommandViewer;

            // Cannot remove assigned commands fromt he custom list, as its a thin pipe copy or reference copy (ie: can be the same command reference shared between controls)
            // We cant have the user delete that as we will delete all assigned controls that use that resource too from the command list,
            // instead of letting the remove from the command list work below as it will remove all assigned controls using that resource.
            if (!ProfileOperations.IsCommandAssigned(viewer.Command.Command.Guid))
            {
                m_commandViewerShowingDeleteMeAdorner = viewer;
                m_deleteMeAdorner_Delete = RemoveFromCustom;
                ShowDeleteAdoner(m_commandViewerShowingDeleteMeAdorner);
            }
        }

        /// <summary>
        /// Favorites viewers always get the delete adorner, armed with RemoveFromFavoriates.
        /// </summary>
        private void Event_ShowDeleteMeAdorner_Favoriates(object sender, MouseEventArgs e)
        {
            m_commandViewerShowingDeleteMeAdorner = sender as CommandViewer;
            m_deleteMeAdorner_Delete = RemoveFromFavoriates;
            ShowDeleteAdoner(m_commandViewerShowingDeleteMeAdorner);
        }

        /// <summary>
        /// Moving from the viewer onto its own adorner keeps the adorner; leaving anywhere else
        /// removes it and forgets the viewer.
        /// </summary>
        private void Event_RemoveDeleteMeAdorner_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Mouse.DirectlyOver == m_deleteMeAdorner)
            {
                return;
            }
            RemoveDeleteAdoner(m_commandViewerShowingDeleteMeAdorner);
            m_commandViewerShowingDeleteMeAdorner = null;
        }

        /// <summary>
        /// Calls the armed removal only when the press also started on the adorner, then resets the
        /// flag either way.
        /// </summary>
        private void Event_DeleteMeAdorner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_deleteMeAdornerClickStart)
            {
                m_deleteMeAdorner_Delete(m_commandViewerShowingDeleteMeAdorner.Command);
            }
            m_deleteMeAdornerClickStart = false;
        }

        private void Event_DeleteMeAdorner_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_deleteMeAdornerClickStart = true;
        }

        /// <summary>
        /// Leaving the adorner cancels a pending press. Moving back onto the viewer keeps the
        /// adorner; otherwise it is removed while the viewer reference stays set.
        /// </summary>
        private void Event_DeleteMeAdorner_MouseLeave(object sender, MouseEventArgs e)
        {
            m_deleteMeAdornerClickStart = false;
            if (Mouse.DirectlyOver == m_commandViewerShowingDeleteMeAdorner)
            {
                return;
            }
            RemoveDeleteAdoner(m_commandViewerShowingDeleteMeAdorner);
        }

        private void Event_TabItem_DragEnter(object sender, DragEventArgs e)
        {
            TabItem tab = sender as TabItem;
            if (tab == null)
            {
                return;
            }

            tab.IsSelected = true;
        }

        /// <summary>
        /// The menu item's Tag is the tab it was created for; selecting it also scrolls the header
        /// into view.
        /// </summary>
        private void Event_CommandsTabContextMenu_Click(object sender, RoutedEventArgs e)
        {
            TabItem tabToShow = (sender as MenuItem).Tag as TabItem;
            tabToShow.IsSelected = true;
            tabToShow.BringIntoView();
        }

        /// <summary>
        /// Checks the menu item of the selected tab and unchecks the rest; the slider item and
        /// separator are skipped because they carry no tab in Tag. The menu is then opened here and
        /// the event marked handled.
        /// </summary>
        private void Event_CommandsTabItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TabItem tab;
            MenuItem menu;
            foreach (Object item in m_commandTabContextMenu.Items)
            {
                menu = item as MenuItem;
                if (menu != null && menu.Tag != null)
                {
                    tab = menu.Tag as TabItem;
                    if (tab != null)
                    {
                        if (tab.IsSelected)
                        {
                            menu.IsChecked = true;
                        }
                        else
                        {
                            menu.IsChecked = false;
                        }
                    }
                }
            }

            w_commandsNavigation.ContextMenu.IsOpen = true;
            
            e.Handled = true;
        }

        /// <summary>
        /// Writes the shared icon size, which Uninitialize saves to settings.
        /// </summary>
        private void Event_IconSizeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CommandViewer.IconSize = (sender as Slider).Value;
        }


        /// <summary>
        /// Same as clicking an empty receiver but with no receiver remembered, so an accepted
        /// command is added to the profile without being assigned.
        /// </summary>
        void Event_CreateNewCommand(object sender, EventArgs e)
        {
            w_commandEditor.Command = ProfileOperations.CreateNewCommand();
            w_commandEditor.IsAdvanced = false;
            ShowCommandEditor();
        }

        /// <summary>
        /// Hides the editor, then looks up the edited Guid in the profile. Getting back the very
        /// same object means the editor held the profile's own instance, so it reports this and
        /// stops. An unknown Guid adds the command and, if there is an image, registers it and
        /// assigns it to the command. A known Guid applies only the flagged changes: rename, swap
        /// the icon (detach, drop the old entry, attach the new image) and move command data. A
        /// pending receiver then gets the command.
        /// </summary>
        private void Event_CommandEditor_Accepted(object sender, EventArgs e)
        {
            HideCommandEditor();
            CommandEditor editor = sender as CommandEditor;
            if (editor == null)
            {
                return;
            }
            Command command = ProfileOperations.FindCommand(editor.Command.Guid);

            if (command == editor.Command)
            {
                MessageBox.Show("Programming Error", "The command that was edited was ffrom the profile and not from the command list. We edit the command in the custon command list and then copy that to the profile.");
                return;
            }

            if (command == null)
            {
                ProfileOperations.AddCommandToCommandList(editor.Command);
                command = editor.Command;
                if (editor.Image != null)
                {
                    Guid iconAssignment = ProfileOperations.AddImageToBlastList(editor.Image);
                    ProfileOperations.AssignBlastToCommand(editor.Command.Guid, iconAssignment);
                }
            }
            else
            {
                if (editor.NameUpdated)
                {
                    ProfileOperations.RenameCommand(command.Guid, editor.Command.Name);
                }
                if (editor.ImageUpdated)
                {
                    Guid oldBlast = command.Icon;
                    ProfileOperations.RemoveBlastFromCommand(command);

                    // Guid.Empty means the command had no icon entry, so there is nothing to drop
                    // from the list.
                    if (oldBlast != Guid.Empty)
                    {
                        ProfileOperations.TryRemoveBlastFromBlastList(oldBlast);
                    }

                    if (editor.Image != null)
                    {
                        ProfileOperations.AssignImageToCommand(command, editor.Image);
                    }
                }
                if (editor.CommandUpdated)
                {
                    ProfileOperations.MoveCommandData(command as CommandAction, editor.Command as CommandAction);
                }
            }
            if (m_assignCommandTo != null)
            {
                ProfileOperations.AssignCommandToControl(m_assignCommandTo.CommandSection.Id, m_assignCommandTo.CommandSection.Band, command);
                m_assignCommandTo = null;
            }
        }

        private void Event_CommandEditor_Canceled(object sender, EventArgs e)
        {
            CancelEdit();
        }

        /// <summary>
        /// Opens the editor on the viewer's own Command; IsAdvanced keeps whatever value it last
        /// had.
        /// </summary>
        void Event_CustomCommand_Click(object sender, EventArgs e)
        {
            CommandViewer viewer = sender as CommandViewer;
            if (viewer == null)
            {
                return;
            }


            w_commandEditor.Command = viewer.Command.Command;
            ShowCommandEditor();
        }
        
        /// <summary>
        /// Every mouse event the hook reports repositions the drag adorner through m_threadHelper's
        /// MakeThreadSafe.
        /// </summary>
        private void Event_MouseHook(object sender, Zalvazo.WindowsHook.HookEventArgs e)
        {
            m_threadHelper.MakeThreadSafe(new Zalvazo.Helpers.Threading.ThreadSafeDelegateNoArgs(UpdateDragDropAdornerPosition));
        }

        /// <summary>
        /// Marks the left press handled, stopping it from bubbling to ancestor elements;
        /// Event_CommandEditorGrid_MouseLeftButton_Down cancels editing on any left press it
        /// receives.
        /// </summary>
        private void Event_CommandEditor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A left press that reaches this handler discards the edit and any pending receiver
        /// assignment.
        /// </summary>
        private void Event_CommandEditorGrid_MouseLeftButton_Down(object sender, MouseButtonEventArgs e)
        {
            CancelEdit();
        }
    }
}
