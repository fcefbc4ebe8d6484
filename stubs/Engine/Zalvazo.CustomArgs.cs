// Stand-in for the host program's event argument classes (Zalvazo.CustomArgs), carried by the
// profile events of Zalvazo.ProfileEvents.
using System;

namespace Zalvazo.CustomArgs
{
    /// <summary>Argument of the events that carry no data.</summary>
    public class NoArgs : EventArgs
    {
        public NoArgs()
        {
        }
    }

    /// <summary>A profile document was opened or created.</summary>
    public class NewProfileDataArgs : EventArgs
    {
        public NewProfileDataArgs()
        {
        }
    }

    /// <summary>The plugged-in or the selected device changed.</summary>
    public class DeviceChangedArgs : EventArgs
    {
        public DeviceChangedArgs()
        {
        }
    }

    /// <summary>The profile button of the device was switched on or off.</summary>
    public class ProfileButtonActivatedChanged : EventArgs
    {
    }

    public class ProfileRenamedEventArgs : EventArgs
    {
        public ProfileRenamedEventArgs(string oldFilename, string newFilename, string oldName, string newName)
        {
            OldFilename = oldFilename;
            NewFilename = newFilename;
            OldName = oldName;
            NewName = newName;
        }

        public string OldFilename { get; private set; }

        public string NewFilename { get; private set; }

        public string OldName { get; private set; }

        public string NewName { get; private set; }
    }

    public class DeleteProfileEventArgs : EventArgs
    {
        public DeleteProfileEventArgs(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; private set; }
    }

    /// <summary>A profile was made the startup profile of the device with the given alias.</summary>
    public class StartupProfileChangedEventArgs : EventArgs
    {
        public StartupProfileChangedEventArgs(Guid alias, string profile)
        {
            Alias = alias;
            Profile = profile;
        }

        public Guid Alias { get; private set; }

        public string Profile { get; private set; }
    }

    /// <summary>
    /// Part of the loaded profile that changed: the command list, a command or a programmable
    /// control.
    /// </summary>
    public class ControlDataChangeArgs : EventArgs
    {
        public ControlDataChangeArgs(object data)
        {
            Data = data;
        }

        public object Data { get; private set; }
    }
}
