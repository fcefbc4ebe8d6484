/*
 * Shows one folder entry, given either a folder path or a .lnk shortcut, as a clickable tile with
 * a name and an image. Setting Path resolves it to a real folder, either directly or through the
 * shortcut's target. That in turn sets ResolvedPath and the displayed name. A press and release of
 * the left button inside the control raises a bubbling Click routed event. Items built with a path
 * get a right-click menu whose headers are localized each time it opens. The menu offers to open
 * the resolved folder or to delete the folder or shortcut.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Input;


using System.Drawing;

using Pr0fileEditorForms;

using Zalvazo.Branding.Mainstream.Components.ProfileExplorer;
using Zalvazo.Helpers;
namespace Zalvazo.Branding.Mainstream
{
public partial class DirectoryItem : System.Windows.Controls.UserControl
{
    #region Constructor + Destructor
    /// <summary>
    /// Used without a path, the item has no context menu, so right-clicks are left to other
    /// handlers.
    /// </summary>
    public DirectoryItem()
    {
        InitializeComponent();

        this.ContextMenu = null;
    }
    /// <summary>
    /// Path is set before the menu is built. The menu handlers read Path and ResolvedPath at click
    /// time.
    /// </summary>
    public DirectoryItem(string path)
    {
        InitializeComponent();

        Path = path;

        SetupContextMenu();
    }
    #endregion
    #region Routed event
    /// <summary>
    /// Bubbles, so a parent panel can handle Click for all its items in one place.
    /// </summary>
    public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
        "Click",
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(DirectoryItem));

    public event RoutedEventHandler Click
    {
        add { AddHandler(ClickEvent, value); }
        remove { RemoveHandler(ClickEvent, value); }
    }
    #endregion

    #region Directory Information
    [Category("Directory")]
    public string DisplayName
    {
        get
        {
            return (string)w_name.Content;
        }
        set
        {
            w_name.Content = value;
        }
    }
    [Category("Directory")]
    public string Path
    {
        get
        {
            return m_path;
        }
        // Every assignment re-resolves against the file system, so a folder created or removed
        // since the last assignment is reflected.
        set
        {
            m_path = value;
            ResolvedPath = GetDirectoyPath(m_path);
        }
    }
    /// <summary>
    /// Null when Path is neither an existing folder nor a shortcut to one.
    /// </summary>
    public string ResolvedPath
    {
        get
        {
            return m_resolvedPath;
        }
        private set
        {
            m_resolvedPath = value;
            // A path that resolves to no folder shows its own name.
            DisplayName = GetName(m_resolvedPath ?? m_path);
        }
    }
    [Category("Directory")]
    public System.Windows.Media.ImageSource Image
    {
        get
        {
            return w_image.Source;
        }
        set
        {
            w_image.Source = value;
        }
    }
    #endregion
    #region Protected methods
    /// <summary>
    /// Marks that the press began inside this item, so that the matching release raises Click.
    /// </summary>
    protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);

        m_clickedIncontrol = true;
    }
    /// <summary>
    /// Because the press flag is required, a button pressed elsewhere and released over the item
    /// doesn't count as a click.
    /// </summary>
    protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonUp(e);

        // We must have clicked in the control, but the up is here now.
        if (m_clickedIncontrol == true)
        {
            m_clickedIncontrol = false;

            // The args are reused, so a handler's Handled from an earlier click is cleared.
            m_clickEventArgs.Handled = false;
            RaiseEvent(m_clickEventArgs);
        }
    }
    /// <summary>
    /// Dragging out while the button is down cancels the click, since the flag is cleared here.
    /// </summary>
    protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
    {
        base.OnMouseLeave(e);
        m_clickedIncontrol = false;
    }
    /// <summary>
    /// Takes the text after the last separator and accepts both slash kinds. Example:
    /// C:\Games\Saves gives Saves. A path ending in a separator gives an empty name, and a shortcut
    /// that resolves to no folder shows its file name, such as Saves.lnk.
    /// </summary>
    protected virtual string GetName(string path)
    {
        string []pathComponents = path.Split(new char[] {System.IO.Path.DirectorySeparatorChar, '/', '\\'});
    
        return pathComponents[pathComponents.Length - 1];
    }
    /// <summary>
    /// Opens the menu on press rather than on release. It marks the event handled so that parents
    /// don't act on the same right-click.
    /// </summary>
    protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseRightButtonDown(e);

        if (ContextMenu != null)
        {
            ContextMenu.IsOpen = true;
            e.Handled = true;
        }
    }
    #endregion
    /// <summary>
    /// Styles and the template come from the control's resources, and a missing key gives null.
    /// Headers are left empty here and filled in by the Opening handler.
    /// </summary>
    private void SetupContextMenu()
    {
        Style menuItemStyle = this.Resources["ContextMenu_Style1_MenuItem"] as Style;
        ControlTemplate menuItemTemplate = this.Resources["ContextMenu_ControlTemplate1_MenuItem"] as ControlTemplate;
        Style style = this.Resources["ContextMenu_Style1"] as Style;

        ContextMenu = new ContextMenu();
        ContextMenu.Style = style;
        ContextMenuOpening += Event_ContextMenu_Opening;


        m_removeDirectory = new MenuItem();
        m_removeDirectory.Style = menuItemStyle;
        m_removeDirectory.Template = menuItemTemplate;
        m_removeDirectory.Click += Event_RemoveDirectory_Click;

        m_openLocation = new MenuItem();
        m_openLocation.Style = menuItemStyle;
        m_openLocation.Template = menuItemTemplate;
        m_openLocation.Click += Event_OpenLocation_Click;

        ContextMenu.Items.Add(m_openLocation);
        ContextMenu.Items.Add(m_removeDirectory);
    }
    /// <summary>
    /// Checks for a real folder first, then for a shortcut whose target is an existing folder. Only
    /// the shortcut case changes the image, to the folder shortcut icon, as a side effect of
    /// resolving.
    /// </summary>
    private string GetDirectoyPath(string path)
    {
        string directoryPath = null;
        // Is a directory.
        if (System.IO.Directory.Exists(path))
        {
            directoryPath = path;
        }
        else if (IsLink(path))
        {
            // Is a link
            Zalvazo.File.ShortcutInformation shortCutInfo = Zalvazo.File.Shortcut.GetShortcutInformation(path);
            if (shortCutInfo != null)
            {
                if (System.IO.Directory.Exists(shortCutInfo.TargetPath) == true)
                {
                    directoryPath = shortCutInfo.TargetPath;

                    // Set the link icon
                    Image = Helpers.ImageHelpers.ConvertToBitmapSource(Resource.FolderShortcut);
                }
            }
        }

        return directoryPath;
    }
    /// <summary>
    /// Ordinal, case-sensitive test, so a name ending in .LNK is not treated as a shortcut.
    /// </summary>
    private bool IsLink(string path)
    {
        return path.EndsWith(".lnk", StringComparison.Ordinal);
    }


    #region Event Handlers
    /// <summary>
    /// Hands the resolved folder to the shell, which opens it with its default handler.
    /// </summary>
    private void Event_OpenLocation_Click(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo(ResolvedPath) { UseShellExecute = true });
    }
    /// <summary>
    /// For a shortcut, only the .lnk file is deleted, not its target. Directory.Delete without the
    /// recursive flag fails on a folder that still has contents. That failure and any other are
    /// shown in a message box rather than thrown.
    /// </summary>
    private void Event_RemoveDirectory_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (IsLink(Path) == true)
            {
                System.IO.File.Delete(Path);
                return;
            }

            System.IO.Directory.Delete(ResolvedPath);
        }
        catch (Exception exception)
        {
            MessageBox.Show(Localize.DeleteDirectory,
                    exception.Message);
        }
    }
    private void Event_ContextMenu_Opening(object sender, ContextMenuEventArgs e)
    {
        // Always want to be able to open the directory location.
        m_openLocation.Header = Localize.OpenLocation;

        // The second item's wording depends on whether the entry is a shortcut, matching what the
        // remove handler will delete.
        if (IsLink(Path) == true)
        {
            m_removeDirectory.Header = Localize.RemoveLink;
        }
        else
        {
            m_removeDirectory.Header = Localize.DeleteDirectory;
        }
    }
    #endregion

    #region Private members.
    private string m_path;
    private string m_resolvedPath;

    /// <summary>
    /// Set by a left press inside the item. Cleared by the release or by the pointer leaving.
    /// </summary>
    private bool m_clickedIncontrol = false;

    private RoutedEventArgs m_clickEventArgs = new RoutedEventArgs(ClickEvent);

    private MenuItem m_openLocation;
    private MenuItem m_removeDirectory;
    #endregion
}
}
