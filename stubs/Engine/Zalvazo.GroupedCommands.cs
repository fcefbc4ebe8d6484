// Stand-in for the host program's command-group library (Zalvazo.GroupedCommands): the data of
// one command shown in a command list, and the XML files that hold named groups of them.
//
// XML format (read and written by XmlSerialization):
//   <CommandGroups>
//     <Group Name="Clipboard">
//       <Command Guid="..." Name="Copy" Type="Action" Keystroke="Ctrl+C" Icon="...">
//         <Description>Sends Ctrl+C</Description>
//         <SupportedDevice>...</SupportedDevice>   (none: common to every device)
//         <Image>base64 PNG</Image>
//       </Command>
//     </Group>
//   </CommandGroups>
// Type is "Action" for a CommandAction, "Command" otherwise; Guid is missing when the data holds
// no command; CommandName is written only when the command's name differs from Name; Icon,
// Keystroke, Description and Image only when set.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Linq;
using BraveRia.Schema.SD;

namespace Zalvazo.GroupedCommands
{
    /// <summary>
    /// One command of a command group. A bitmap given through Image stays the caller's; a bitmap
    /// made by Clone or read from XML belongs to this object and is disposed with it.
    /// </summary>
    public class CommandData : IDisposable, ICloneable
    {
        private Command m_command;
        private string m_name;
        private Bitmap m_image;
        private bool m_ownsImage;
        private List<Guid> m_supportedDevices = new List<Guid>();

        public CommandData()
        {
        }

        public event EventHandler DataChanged;

        public Command Command
        {
            get { return m_command; }
            set
            {
                m_command = value;
                OnDataChanged();
            }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                OnDataChanged();
            }
        }

        public string Description { get; internal set; }

        public Bitmap Image
        {
            get { return m_image; }
            set
            {
                SetImage(value, false);
                OnDataChanged();
            }
        }

        /// <summary>A command that names no device is offered for every device.</summary>
        public bool IsCommonCommand
        {
            get { return m_supportedDevices.Count == 0; }
        }

        /// <summary>Aliases of the devices the command is offered for.</summary>
        public List<Guid> SupportedDevices
        {
            get { return m_supportedDevices; }
        }

        /// <summary>
        /// Copy that shares the command and has its own copy of the image.
        /// </summary>
        public object Clone()
        {
            CommandData copy = new CommandData();
            copy.m_command = m_command;
            copy.m_name = m_name;
            copy.Description = Description;
            copy.m_supportedDevices.AddRange(m_supportedDevices);
            if (m_image != null)
            {
                copy.SetImage((Bitmap)m_image.Clone(), true);
            }
            return copy;
        }

        public void Dispose()
        {
            SetImage(null, false);
            DataChanged = null;
        }

        internal void SetImage(Bitmap image, bool owned)
        {
            if (m_ownsImage && m_image != null && !ReferenceEquals(m_image, image))
            {
                m_image.Dispose();
            }
            m_image = image;
            m_ownsImage = owned && image != null;
        }

        private void OnDataChanged()
        {
            EventHandler handler = DataChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Reads and writes named command groups as XML (format at the top of this file).
    /// </summary>
    public static class XmlSerialization
    {
        public enum ReadType
        {
            File
        }

        private const string RootElement = "CommandGroups";
        private const string GroupElement = "Group";
        private const string CommandElement = "Command";
        private const string DescriptionElement = "Description";
        private const string DeviceElement = "SupportedDevice";
        private const string ImageElement = "Image";
        private const string ActionType = "Action";
        private const string CommandType = "Command";

        /// <summary>Groups of the XML file at path; null when it cannot be read.</summary>
        public static Dictionary<string, List<CommandData>> DataFrom(string path, ReadType type)
        {
            try
            {
                return Read(XDocument.Load(path));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Groups of the XML text; null when it cannot be read.</summary>
        public static Dictionary<string, List<CommandData>> DataFrom(string xml)
        {
            try
            {
                return Read(XDocument.Parse(xml));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void DataToFile(Dictionary<string, List<CommandData>> groups, string path)
        {
            ToDocument(groups).Save(path);
        }

        /// <summary>The XML text of the groups, as DataFrom(xml) reads it.</summary>
        internal static string DataToXml(Dictionary<string, List<CommandData>> groups)
        {
            return ToDocument(groups).ToString();
        }

        private static XDocument ToDocument(Dictionary<string, List<CommandData>> groups)
        {
            XElement root = new XElement(RootElement);
            foreach (KeyValuePair<string, List<CommandData>> group in groups)
            {
                XElement groupElement = new XElement(GroupElement, new XAttribute("Name", group.Key ?? string.Empty));
                if (group.Value != null)
                {
                    foreach (CommandData data in group.Value)
                    {
                        if (data != null)
                        {
                            groupElement.Add(ToElement(data));
                        }
                    }
                }
                root.Add(groupElement);
            }
            return new XDocument(new XDeclaration("1.0", "utf-8", null), root);
        }

        private static XElement ToElement(CommandData data)
        {
            XElement element = new XElement(CommandElement);
            Command command = data.Command;
            if (command != null)
            {
                element.Add(new XAttribute("Guid", command.Guid));
            }
            if (data.Name != null)
            {
                element.Add(new XAttribute("Name", data.Name));
            }
            if (command != null)
            {
                if (command.Name != null && command.Name != data.Name)
                {
                    element.Add(new XAttribute("CommandName", command.Name));
                }
                CommandAction action = command as CommandAction;
                element.Add(new XAttribute("Type", action != null ? ActionType : CommandType));
                if (action != null && action.Keystroke != null)
                {
                    element.Add(new XAttribute("Keystroke", action.Keystroke));
                }
                if (command.Icon != Guid.Empty)
                {
                    element.Add(new XAttribute("Icon", command.Icon));
                }
            }
            if (data.Description != null)
            {
                element.Add(new XElement(DescriptionElement, data.Description));
            }
            foreach (Guid device in data.SupportedDevices)
            {
                element.Add(new XElement(DeviceElement, device));
            }
            if (data.Image != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    data.Image.Save(stream, ImageFormat.Png);
                    element.Add(new XElement(ImageElement, Convert.ToBase64String(stream.ToArray())));
                }
            }
            return element;
        }

        private static Dictionary<string, List<CommandData>> Read(XDocument document)
        {
            if (document.Root == null || document.Root.Name.LocalName != RootElement)
            {
                return null;
            }

            Dictionary<string, List<CommandData>> groups = new Dictionary<string, List<CommandData>>();
            foreach (XElement groupElement in document.Root.Elements(GroupElement))
            {
                string name = (string)groupElement.Attribute("Name") ?? string.Empty;
                List<CommandData> commands;
                if (!groups.TryGetValue(name, out commands))
                {
                    commands = new List<CommandData>();
                    groups.Add(name, commands);
                }
                foreach (XElement commandElement in groupElement.Elements(CommandElement))
                {
                    commands.Add(FromElement(commandElement));
                }
            }
            return groups;
        }

        private static CommandData FromElement(XElement element)
        {
            CommandData data = new CommandData();
            data.Name = (string)element.Attribute("Name");

            XAttribute guidAttribute = element.Attribute("Guid");
            if (guidAttribute != null)
            {
                Guid guid = Guid.Parse(guidAttribute.Value);
                Command command;
                if ((string)element.Attribute("Type") == ActionType)
                {
                    CommandAction action = new CommandAction(guid);
                    action.Keystroke = (string)element.Attribute("Keystroke");
                    command = action;
                }
                else
                {
                    command = new Command(guid);
                }
                command.Name = (string)element.Attribute("CommandName") ?? data.Name;
                XAttribute icon = element.Attribute("Icon");
                if (icon != null)
                {
                    command.Icon = Guid.Parse(icon.Value);
                }
                data.Command = command;
            }

            data.Description = (string)element.Element(DescriptionElement);
            foreach (XElement device in element.Elements(DeviceElement))
            {
                data.SupportedDevices.Add(Guid.Parse(device.Value));
            }

            XElement image = element.Element(ImageElement);
            if (image != null && image.Value.Length > 0)
            {
                // Bitmap needs its stream for its whole life; a copy frees it from the stream.
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(image.Value)))
                using (Bitmap decoded = new Bitmap(stream))
                {
                    data.SetImage(new Bitmap(decoded), true);
                }
            }
            return data;
        }
    }
}
