// Stand-in for the host program's profile control library (Zalvazo.ProfileControl): the parts of
// the loaded profile kept in memory (modes, commands, their images and the programmed controls),
// the operations on them, and the control section that shows and takes the command of one
// control of the device.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using BraveRia.Schema.SD;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Bitmap = System.Drawing.Bitmap;
using Shift = SaiNode.Schema.SD.Shift;

namespace Zalvazo.ProfileControl
{
    /// <summary>
    /// The parts of the loaded profile. Images ("blasts") are kept by Guid; a command points to
    /// its image through Command.Icon.
    /// </summary>
    public class ProfileParts
    {
        private const int DefaultShiftCount = 3;

        private static readonly ProfileParts s_instance = new ProfileParts();

        private readonly List<SaiNode.Base> m_shiftList = new List<SaiNode.Base>();
        private readonly List<Command> m_commandList = new List<Command>();
        private readonly Dictionary<Guid, Bitmap> m_blasts = new Dictionary<Guid, Bitmap>();
        private readonly List<ControlProgrammable> m_controls = new List<ControlProgrammable>();

        internal ProfileParts()
        {
            Reset();
        }

        public static ProfileParts Instance
        {
            get { return s_instance; }
        }

        public List<SaiNode.Base> ShiftList
        {
            get { return m_shiftList; }
        }

        /// <summary>The mode being edited.</summary>
        public Shift ShiftState { get; set; }

        public List<Command> CommandList
        {
            get { return m_commandList; }
        }

        internal Dictionary<Guid, Bitmap> Blasts
        {
            get { return m_blasts; }
        }

        internal List<ControlProgrammable> Controls
        {
            get { return m_controls; }
        }

        /// <summary>Empties the profile: no commands, no images, the default modes.</summary>
        internal void Reset()
        {
            m_commandList.Clear();
            m_controls.Clear();
            foreach (Bitmap bitmap in m_blasts.Values)
            {
                bitmap.Dispose();
            }
            m_blasts.Clear();
            m_shiftList.Clear();
            for (int i = 1; i <= DefaultShiftCount; i++)
            {
                m_shiftList.Add(new Shift(Guid.NewGuid(), "Mode " + i));
            }
            ShiftState = m_shiftList[0] as Shift;
        }

        internal XElement ToXml(string name)
        {
            XElement shifts = new XElement("Shifts");
            foreach (SaiNode.Base node in m_shiftList)
            {
                Shift shift = node as Shift;
                if (shift != null)
                {
                    shifts.Add(new XElement("Shift", new XAttribute("Guid", shift.Guid), new XAttribute("Name", shift.Name ?? string.Empty)));
                }
            }

            XElement commands = new XElement("Commands");
            foreach (Command command in m_commandList)
            {
                XElement element = new XElement("Command",
                    new XAttribute("Guid", command.Guid),
                    new XAttribute("Name", command.Name ?? string.Empty),
                    new XAttribute("Icon", command.Icon));
                CommandAction action = command as CommandAction;
                if (action != null)
                {
                    element.Add(new XAttribute("Keystroke", action.Keystroke ?? string.Empty));
                }
                commands.Add(element);
            }

            XElement blasts = new XElement("Blasts");
            foreach (KeyValuePair<Guid, Bitmap> blast in m_blasts)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    blast.Value.Save(stream, ImageFormat.Png);
                    blasts.Add(new XElement("Blast", new XAttribute("Guid", blast.Key), Convert.ToBase64String(stream.ToArray())));
                }
            }

            XElement controls = new XElement("Controls");
            foreach (ControlProgrammable control in m_controls)
            {
                if (control.Command != null)
                {
                    controls.Add(new XElement("Control",
                        new XAttribute("Id", control.Id),
                        new XAttribute("Band", control.Band),
                        new XAttribute("Command", control.Command.Guid)));
                }
            }

            return new XElement("Profile", new XAttribute("Name", name ?? string.Empty), shifts, commands, blasts, controls);
        }

        /// <summary>Replaces the parts with those of a profile element; throws (leaving the parts as they were) when it is not one.</summary>
        internal void Load(XElement root)
        {
            if (root == null || root.Name != "Profile")
            {
                throw new FormatException("The file holds no profile.");
            }

            ProfileParts loaded = new ProfileParts();
            List<SaiNode.Base> shifts = new List<SaiNode.Base>();
            foreach (XElement element in Children(root, "Shifts", "Shift"))
            {
                shifts.Add(new Shift(new Guid((string)element.Attribute("Guid")), (string)element.Attribute("Name")));
            }
            if (shifts.Count > 0)
            {
                // A profile without modes keeps the default ones.
                loaded.m_shiftList.Clear();
                loaded.m_shiftList.AddRange(shifts);
            }

            foreach (XElement element in Children(root, "Commands", "Command"))
            {
                Guid guid = new Guid((string)element.Attribute("Guid"));
                XAttribute keystroke = element.Attribute("Keystroke");
                Command command = (keystroke == null) ? new Command(guid) : new CommandAction(guid) { Keystroke = keystroke.Value };
                command.Name = (string)element.Attribute("Name");
                command.Icon = element.Attribute("Icon") == null ? Guid.Empty : new Guid(element.Attribute("Icon").Value);
                loaded.m_commandList.Add(command);
            }

            foreach (XElement element in Children(root, "Blasts", "Blast"))
            {
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(element.Value)))
                using (Bitmap bitmap = new Bitmap(stream))
                {
                    loaded.m_blasts[new Guid((string)element.Attribute("Guid"))] = new Bitmap(bitmap);
                }
            }

            foreach (XElement element in Children(root, "Controls", "Control"))
            {
                Command command = loaded.Find(new Guid((string)element.Attribute("Command")));
                if (command != null)
                {
                    loaded.m_controls.Add(new ControlProgrammable { Id = (int)element.Attribute("Id"), Band = (int)element.Attribute("Band"), Command = command });
                }
            }

            Reset();
            m_shiftList.Clear();
            m_shiftList.AddRange(loaded.m_shiftList);
            m_commandList.AddRange(loaded.m_commandList);
            m_controls.AddRange(loaded.m_controls);
            foreach (KeyValuePair<Guid, Bitmap> blast in loaded.m_blasts)
            {
                m_blasts.Add(blast.Key, blast.Value);
            }
            ShiftState = m_shiftList.Count > 0 ? m_shiftList[0] as Shift : null;
        }

        internal Command Find(Guid guid)
        {
            return m_commandList.Find(c => c.Guid == guid);
        }

        internal ControlProgrammable FindControl(int id, int band)
        {
            return m_controls.Find(c => c.Id == id && c.Band == band);
        }

        private static IEnumerable<XElement> Children(XElement root, string group, string name)
        {
            XElement element = root.Element(group);
            return element == null ? new XElement[0] : element.Elements(name);
        }
    }

    /// <summary>
    /// Changes to the loaded profile. Each change is broadcast as ControlDataChange with the part
    /// that changed: the command list (a BraveRia CommandList), a command, or a programmable
    /// control.
    /// </summary>
    public static class ProfileOperations
    {
        private static readonly BraveRia.Schema.SD.CommandList s_commandListNode = new BraveRia.Schema.SD.CommandList();

        private static ProfileParts Parts
        {
            get { return ProfileParts.Instance; }
        }

        /// <summary>A new keystroke command with a name not yet in the profile; it is not added.</summary>
        public static Command CreateNewCommand()
        {
            int number = Parts.CommandList.Count + 1;
            while (Parts.CommandList.Exists(c => c.Name == "Command " + number))
            {
                number++;
            }
            return new CommandAction { Name = "Command " + number };
        }

        public static Command FindCommand(Guid cmd)
        {
            return Parts.Find(cmd);
        }

        public static bool IsCommandAssigned(Guid cmd)
        {
            return Parts.Controls.Exists(c => c.Command != null && c.Command.Guid == cmd);
        }

        /// <summary>The commands of the profile that no control uses.</summary>
        public static List<Guid> UnusedCommandGuids()
        {
            List<Guid> unused = new List<Guid>();
            foreach (Command command in Parts.CommandList)
            {
                if (!IsCommandAssigned(command.Guid))
                {
                    unused.Add(command.Guid);
                }
            }
            return unused;
        }

        /// <summary>
        /// Adds the command unless one with its Guid is there. Controls programmed with a command
        /// of that Guid take the added one.
        /// </summary>
        public static void AddCommandToCommandList(Command command)
        {
            if (command == null || Parts.Find(command.Guid) != null)
            {
                return;
            }
            Parts.CommandList.Add(command);
            foreach (ControlProgrammable control in Parts.Controls)
            {
                if (control.Command != null && control.Command.Guid == command.Guid)
                {
                    control.Command = command;
                }
            }
            BroadcastChange(s_commandListNode);
        }

        /// <summary>
        /// Removes the command from the list; controls stay programmed with it, so a command of
        /// the same Guid added later replaces it.
        /// </summary>
        public static void RemoveCommandFromCommandList(Command command)
        {
            if (command != null)
            {
                Remove(command.Guid, false, false);
            }
        }

        /// <summary>Removes the command; with unassign, the controls that use it are cleared too.</summary>
        public static void RemoveCommandFromCommandList(Guid cmd, bool unassign)
        {
            Remove(cmd, unassign, false);
        }

        /// <summary>
        /// Removes the command and, with unassign, clears the controls that use it. Fails when the
        /// command is not in the profile, or when it is assigned and unassign is false.
        /// </summary>
        public static bool TryRemoveCommandFromCommandList(Guid cmd, bool unassign)
        {
            return Remove(cmd, unassign, true);
        }

        public static void RenameCommand(Guid cmd, string name)
        {
            Command command = Parts.Find(cmd);
            if (command != null && command.Name != name)
            {
                command.Name = name;
                BroadcastChange(command);
            }
        }

        /// <summary>Copies the action of an edited copy (source) into the profile's command (target).</summary>
        public static void MoveCommandData(CommandAction target, CommandAction source)
        {
            if (target == null || source == null || target == source)
            {
                return;
            }
            target.Keystroke = source.Keystroke;
            BroadcastChange(target);
        }

        /// <summary>Programs a control of a band with the command (added to the profile if new); null clears the control.</summary>
        public static void AssignCommandToControl(int id, int band, Command command)
        {
            ControlProgrammable control = Parts.FindControl(id, band);
            if (command == null)
            {
                if (control == null)
                {
                    return;
                }
                control.Command = null;
                Parts.Controls.Remove(control);
            }
            else
            {
                Command stored = Parts.Find(command.Guid);
                if (stored == null)
                {
                    AddCommandToCommandList(command);
                    stored = command;
                }
                if (control == null)
                {
                    control = new ControlProgrammable { Id = id, Band = band };
                    Parts.Controls.Add(control);
                }
                control.Command = stored;
            }
            BroadcastChange(control);
        }

        /// <summary>The command programmed on a control of a band, or null.</summary>
        internal static Command CommandOfControl(int id, int band)
        {
            ControlProgrammable control = Parts.FindControl(id, band);
            return control == null ? null : control.Command;
        }

        /// <summary>A copy of the command's image, or null.</summary>
        public static Bitmap GetBitmapAssociatedWithCommand(Guid cmd)
        {
            Command command = Parts.Find(cmd);
            return command == null ? null : GetBitmapFromBlast(command.Icon);
        }

        /// <summary>A copy of the image, or null.</summary>
        public static Bitmap GetBitmapFromBlast(Guid blast)
        {
            Bitmap bitmap;
            if (blast != Guid.Empty && Parts.Blasts.TryGetValue(blast, out bitmap))
            {
                return new Bitmap(bitmap);
            }
            return null;
        }

        /// <summary>Stores a copy of the image under a new Guid; Guid.Empty for no image.</summary>
        public static Guid AddImageToBlastList(Bitmap image)
        {
            if (image == null)
            {
                return Guid.Empty;
            }
            Guid blast = Guid.NewGuid();
            AddImageToBlastList(image, blast);
            return blast;
        }

        /// <summary>Stores a copy of the image under the given Guid, replacing what was there.</summary>
        public static void AddImageToBlastList(Bitmap image, Guid blast)
        {
            if (image == null || blast == Guid.Empty)
            {
                return;
            }
            Bitmap old;
            if (Parts.Blasts.TryGetValue(blast, out old))
            {
                old.Dispose();
            }
            Parts.Blasts[blast] = new Bitmap(image);
        }

        /// <summary>Removes an image no command of the profile uses; false when absent or still used.</summary>
        public static bool TryRemoveBlastFromBlastList(Guid blast)
        {
            Bitmap bitmap;
            if (!Parts.Blasts.TryGetValue(blast, out bitmap) || Parts.CommandList.Exists(c => c.Icon == blast))
            {
                return false;
            }
            Parts.Blasts.Remove(blast);
            bitmap.Dispose();
            return true;
        }

        public static void AssignBlastToCommand(Guid cmd, Guid blast)
        {
            Command command = Parts.Find(cmd);
            if (command != null)
            {
                command.Icon = blast;
                BroadcastChange(command);
            }
        }

        /// <summary>Takes the image off the command; the image itself stays stored.</summary>
        public static void RemoveBlastFromCommand(Command command)
        {
            if (command != null && command.Icon != Guid.Empty)
            {
                command.Icon = Guid.Empty;
                BroadcastChange(command);
            }
        }

        /// <summary>Stores the image and makes it the command's.</summary>
        public static void AssignImageToCommand(Command command, Bitmap image)
        {
            if (command == null)
            {
                return;
            }
            command.Icon = AddImageToBlastList(image);
            BroadcastChange(command);
        }

        private static bool Remove(Guid cmd, bool unassign, bool failIfAssigned)
        {
            Command command = Parts.Find(cmd);
            if (command == null || (failIfAssigned && !unassign && IsCommandAssigned(cmd)))
            {
                return false;
            }

            Parts.CommandList.Remove(command);
            if (unassign)
            {
                foreach (ControlProgrammable control in Parts.Controls.ToArray())
                {
                    if (control.Command != null && control.Command.Guid == cmd)
                    {
                        control.Command = null;
                        Parts.Controls.Remove(control);
                        BroadcastChange(control);
                    }
                }
            }
            BroadcastChange(s_commandListNode);
            return true;
        }

        private static void BroadcastChange(object data)
        {
            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(data));
        }
    }

    public class DragDropEventArgs : EventArgs
    {
        public DragDropEventArgs(bool running, ImageSource image)
        {
            Running = running;
            Image = image;
        }

        /// <summary>True when a drag starts, false when it ends.</summary>
        public bool Running { get; private set; }

        public ImageSource Image { get; private set; }
    }

    /// <summary>What a command section needs from the page that hosts it.</summary>
    public class CommandReceiverSetup
    {
        public EventHandler<DragDropEventArgs> StartDragDrop { get; set; }

        public EventHandler<DragDropEventArgs> StopDragDrop { get; set; }

        /// <summary>Shown over a programmed control; a click on it clears the control.</summary>
        public ISelfCreatingAdorner DeleteMeAdorner { get; set; }

        /// <summary>Shown for a command whose image is missing.</summary>
        public ImageSource FallbackImage { get; set; }

        /// <summary>Shown for a keystroke command without an image.</summary>
        public ImageSource DefaultCommandIcon { get; set; }

        /// <summary>Shown for any other command without an image.</summary>
        public ImageSource MouseCommandIcon { get; set; }
    }

    /// <summary>
    /// One programmable control of the device (Id) in one band: an icon and the receiver that shows
    /// the command programmed on it.
    /// </summary>
    public class CommandSection : UserControl
    {
        private readonly Border m_iconBorder = new Border();
        private readonly Image m_icon = new Image();
        private readonly CommandReceiver m_receiver;

        public CommandSection()
        {
            m_receiver = new CommandReceiver(this);
            m_icon.Width = 32;
            m_icon.Height = 32;
            m_iconBorder.Child = m_icon;
            m_iconBorder.Padding = new Thickness(2);

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(m_iconBorder, Dock.Left);
            panel.Children.Add(m_iconBorder);
            panel.Children.Add(m_receiver);
            Content = panel;
        }

        public int Id { get; set; }

        public int Band { get; set; }

        public CommandReceiver Receiver
        {
            get { return m_receiver; }
        }

        public Brush ComamandIcon_Background
        {
            set { m_iconBorder.Background = value; }
        }

        public Brush CommandReceiver_Background
        {
            set { m_receiver.Background = value; }
        }

        public void Setup(CommandReceiverSetup setup)
        {
            m_receiver.Setup = setup;
            Refresh();
        }

        /// <summary>Shows the programmed command and follows the profile's changes from now on.</summary>
        public void Initialize()
        {
            ProfileEvents.EventsInstance.Events.ControlDataChange.Register(Event_ControlDataChange);
            ProfileEvents.EventsInstance.Events.NewProfileData.Register(Event_NewProfileData);
            Refresh();
        }

        public void Uninitialize()
        {
            ProfileEvents.EventsInstance.Events.ControlDataChange.Unregister(Event_ControlDataChange);
            ProfileEvents.EventsInstance.Events.NewProfileData.Unregister(Event_NewProfileData);
        }

        private void Refresh()
        {
            m_receiver.Show(ProfileOperations.CommandOfControl(Id, Band));
            m_icon.Source = m_receiver.Icon;
        }

        private void Event_ControlDataChange(ControlDataChangeArgs args)
        {
            Dispatcher.Invoke(Refresh);
        }

        private void Event_NewProfileData(NewProfileDataArgs args)
        {
            Dispatcher.Invoke(Refresh);
        }
    }

    /// <summary>
    /// Shows the name of the command programmed on its section's control. A click raises
    /// LeftClick; a command dropped on it (from a command list or another receiver) programs the
    /// control; dragging its command onto another receiver moves it there, dropped anywhere else it stays.
    /// </summary>
    public class CommandReceiver : Border
    {
        // Set by the receiver that takes a dropped command; the drag runs on one thread.
        private static bool s_dropTaken;

        private readonly TextBlock m_name = new TextBlock();
        private bool m_pressed;
        private Point m_pressPoint;
        private Adorner m_deleteAdorner;

        internal CommandReceiver(CommandSection section)
        {
            CommandSection = section;
            AllowDrop = true;
            MinWidth = 80;
            MinHeight = 24;
            Padding = new Thickness(4, 2, 4, 2);
            Background = Brushes.Transparent;
            m_name.VerticalAlignment = VerticalAlignment.Center;
            m_name.TextTrimming = TextTrimming.CharacterEllipsis;
            Child = m_name;
        }

        public event EventHandler LeftClick;

        /// <summary>The programmed command; null when the control is empty.</summary>
        public Command Command { get; private set; }

        public CommandSection CommandSection { get; private set; }

        internal CommandReceiverSetup Setup { get; set; }

        /// <summary>The image of the command shown, or null.</summary>
        internal ImageSource Icon { get; private set; }

        internal void Show(Command command)
        {
            Command = command;
            m_name.Text = command == null ? string.Empty : command.Name;
            Icon = FindIcon(command);
            if (command == null)
            {
                RemoveDeleteAdorner();
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            m_pressed = true;
            m_pressPoint = e.GetPosition(this);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (m_pressed)
            {
                m_pressed = false;
                if (LeftClick != null)
                {
                    LeftClick(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_pressed || Command == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Vector moved = e.GetPosition(this) - m_pressPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            // A drag is no click.
            m_pressed = false;
            Command dragged = Command;
            RemoveDeleteAdorner();
            RaiseDragDrop(true);
            s_dropTaken = false;
            try
            {
                DragDrop.DoDragDrop(this, new DataObject(typeof(Command), dragged), DragDropEffects.Move);
            }
            finally
            {
                RaiseDragDrop(false);
            }

            // Moved onto another control: this one is cleared.
            if (s_dropTaken && Command == dragged)
            {
                ProfileOperations.AssignCommandToControl(CommandSection.Id, CommandSection.Band, null);
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effects = DroppedCommand(e.Data) == null ? DragDropEffects.None : DragDropEffects.Move;
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            Command command = DroppedCommand(e.Data);
            if (command == null || command == Command)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            Command stored = ProfileOperations.FindCommand(command.Guid);
            if (stored == null)
            {
                // A command from a command list: the profile gets its own copy with its image.
                stored = Copy(command);
                Zalvazo.GroupedCommands.CommandData data = e.Data.GetData(typeof(Zalvazo.GroupedCommands.CommandData)) as Zalvazo.GroupedCommands.CommandData;
                if (data != null && data.Image != null)
                {
                    stored.Icon = stored.Icon == Guid.Empty ? Guid.NewGuid() : stored.Icon;
                    ProfileOperations.AddImageToBlastList(data.Image, stored.Icon);
                }
                else
                {
                    stored.Icon = Guid.Empty;
                }
            }
            ProfileOperations.AssignCommandToControl(CommandSection.Id, CommandSection.Band, stored);
            s_dropTaken = true;
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (Command == null || Setup == null || Setup.DeleteMeAdorner == null || m_deleteAdorner != null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null)
            {
                return;
            }
            m_deleteAdorner = Setup.DeleteMeAdorner.CreateNewAdorner(this);
            m_deleteAdorner.MouseLeftButtonUp += Event_DeleteAdorner_MouseLeftButtonUp;
            m_deleteAdorner.MouseLeave += Event_DeleteAdorner_MouseLeave;
            layer.Add(m_deleteAdorner);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            m_pressed = false;
            if (m_deleteAdorner != null && !m_deleteAdorner.IsMouseOver)
            {
                RemoveDeleteAdorner();
            }
        }

        private void Event_DeleteAdorner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            RemoveDeleteAdorner();
            ProfileOperations.AssignCommandToControl(CommandSection.Id, CommandSection.Band, null);
        }

        private void Event_DeleteAdorner_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!IsMouseOver)
            {
                RemoveDeleteAdorner();
            }
        }

        private void RemoveDeleteAdorner()
        {
            if (m_deleteAdorner == null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer != null)
            {
                layer.Remove(m_deleteAdorner);
            }
            m_deleteAdorner.MouseLeftButtonUp -= Event_DeleteAdorner_MouseLeftButtonUp;
            m_deleteAdorner.MouseLeave -= Event_DeleteAdorner_MouseLeave;
            m_deleteAdorner = null;
        }

        private void RaiseDragDrop(bool running)
        {
            EventHandler<DragDropEventArgs> handler = (Setup == null) ? null : (running ? Setup.StartDragDrop : Setup.StopDragDrop);
            if (handler != null && Icon != null)
            {
                handler(this, new DragDropEventArgs(running, Icon));
            }
        }

        private ImageSource FindIcon(Command command)
        {
            if (command == null || Setup == null)
            {
                return null;
            }
            if (command.Icon != Guid.Empty)
            {
                using (Bitmap bitmap = ProfileOperations.GetBitmapFromBlast(command.Icon))
                {
                    return bitmap == null ? Setup.FallbackImage : Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(bitmap);
                }
            }
            return (command is CommandAction) ? Setup.DefaultCommandIcon : Setup.MouseCommandIcon;
        }

        private static Command DroppedCommand(IDataObject data)
        {
            if (data.GetDataPresent(typeof(Command)))
            {
                return data.GetData(typeof(Command)) as Command;
            }
            if (data.GetDataPresent(typeof(Zalvazo.GroupedCommands.CommandData)))
            {
                Zalvazo.GroupedCommands.CommandData commandData = data.GetData(typeof(Zalvazo.GroupedCommands.CommandData)) as Zalvazo.GroupedCommands.CommandData;
                return commandData == null ? null : commandData.Command;
            }
            return null;
        }

        private static Command Copy(Command command)
        {
            CommandAction action = command as CommandAction;
            Command copy = (action == null) ? new Command(command.Guid) : new CommandAction(command.Guid) { Keystroke = action.Keystroke };
            copy.Name = command.Name;
            copy.Icon = command.Icon;
            return copy;
        }
    }
}
