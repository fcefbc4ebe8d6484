// Stand-in for the host program's language library (Zalvazo.Localization): the string table looked
// up by key, the list of languages the user can pick, the current culture, and the built-in
// command groups in the XML that Zalvazo.GroupedCommands.XmlSerialization reads.
// Only English text is carried; every offered language shows it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using BraveRia.Schema.SD;
using Zalvazo.GroupedCommands;

namespace Zalvazo.Localization
{
    public static class Language
    {
        private static readonly string[] s_supportedCultures = { "en-US", "de-DE", "fr-FR", "es-ES", "it-IT" };

        private static readonly Dictionary<string, string> s_strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            // Command tabs
            { "Custom", "Custom" },
            { "Favorites", "Favorites" },
            { "Clipboard", "Clipboard" },
            { "Browser", "Browser" },
            { "Media", "Media" },
            { "Desktop", "Desktop" },
            // Built-in commands
            { "SendsKeystroke", "Sends {0}" },
            { "Cut", "Cut" },
            { "Copy", "Copy" },
            { "Paste", "Paste" },
            { "Undo", "Undo" },
            { "Redo", "Redo" },
            { "BrowserBack", "Back" },
            { "BrowserForward", "Forward" },
            { "BrowserRefresh", "Refresh" },
            { "BrowserNewTab", "New tab" },
            { "BrowserCloseTab", "Close tab" },
            { "MediaPlayPause", "Play/Pause" },
            { "MediaNextTrack", "Next track" },
            { "MediaPreviousTrack", "Previous track" },
            { "MediaVolumeUp", "Volume up" },
            { "MediaVolumeDown", "Volume down" },
            { "MediaMute", "Mute" },
            { "DesktopShow", "Show desktop" },
            { "DesktopSwitchWindow", "Switch window" },
            { "DesktopTaskManager", "Task manager" },
            { "DesktopLock", "Lock" }
        };

        /// <summary>The text of key in the current language; an unknown key returns the key.</summary>
        public static string GetString(string key)
        {
            if (key == null)
            {
                return string.Empty;
            }
            string text;
            return s_strings.TryGetValue(key, out text) ? text : key;
        }

        public static List<LanguageInfo> SupportedLanguages()
        {
            List<LanguageInfo> languages = new List<LanguageInfo>();
            foreach (string name in s_supportedCultures)
            {
                languages.Add(new LanguageInfo(name));
            }
            return languages;
        }

        /// <summary>Makes culture the current and UI culture of this thread and of new threads.</summary>
        public static void SetCulture(CultureInfo culture)
        {
            if (culture == null)
            {
                return;
            }
            CultureInfo plain = CultureInfo.GetCultureInfo(culture.Name);
            Thread.CurrentThread.CurrentCulture = plain;
            Thread.CurrentThread.CurrentUICulture = plain;
            CultureInfo.DefaultThreadCurrentCulture = plain;
            CultureInfo.DefaultThreadCurrentUICulture = plain;
        }
    }

    public class LanguageInfo : CultureInfo
    {
        public LanguageInfo(string name)
            : base(name)
        {
        }

        /// <summary>True when the current UI culture is of this language.</summary>
        public bool IsCurrentCulure
        {
            get
            {
                return string.Equals(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
                    TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>
    /// The built-in command groups: keystroke commands named in the current language. A command
    /// keeps its Guid in every language (it is made from the group and command keys).
    /// </summary>
    public static class GroupedCommands
    {
        private static readonly string[][] s_groups =
        {
            new[] { "Clipboard", "Cut", "Ctrl+X", "Copy", "Ctrl+C", "Paste", "Ctrl+V", "Undo", "Ctrl+Z", "Redo", "Ctrl+Y" },
            new[] { "Browser", "BrowserBack", "Alt+Left", "BrowserForward", "Alt+Right", "BrowserRefresh", "F5",
                    "BrowserNewTab", "Ctrl+T", "BrowserCloseTab", "Ctrl+W" },
            new[] { "Media", "MediaPlayPause", "MediaPlayPause", "MediaNextTrack", "MediaNextTrack",
                    "MediaPreviousTrack", "MediaPreviousTrack", "MediaVolumeUp", "VolumeUp",
                    "MediaVolumeDown", "VolumeDown", "MediaMute", "VolumeMute" },
            new[] { "Desktop", "DesktopShow", "Win+D", "DesktopSwitchWindow", "Alt+Tab",
                    "DesktopTaskManager", "Ctrl+Shift+Escape", "DesktopLock", "Win+L" }
        };

        public static string GetXmlData()
        {
            // Each row: group key, then pairs of command key and keystroke.
            Dictionary<string, List<CommandData>> groups = new Dictionary<string, List<CommandData>>();
            foreach (string[] row in s_groups)
            {
                List<CommandData> commands = new List<CommandData>();
                for (int i = 1; i + 1 < row.Length; i += 2)
                {
                    CommandAction action = new CommandAction(MakeGuid(row[0] + "/" + row[i]));
                    action.Name = Language.GetString(row[i]);
                    action.Keystroke = row[i + 1];

                    CommandData data = new CommandData();
                    data.Command = action;
                    data.Name = action.Name;
                    data.Description = string.Format(Language.GetString("SendsKeystroke"), action.Keystroke);
                    commands.Add(data);
                }
                groups.Add(row[0], commands);
            }
            return XmlSerialization.DataToXml(groups);
        }

        private static Guid MakeGuid(string key)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(key)));
        }
    }
}
