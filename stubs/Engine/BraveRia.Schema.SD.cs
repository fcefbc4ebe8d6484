// Stand-in for the host program's profile schema (BraveRia.Schema.SD): the profile, controller
// and command classes that the profile editor hands to this assembly. Only the members that
// Mainstream uses are here.
using System;

namespace BraveRia.Schema.SD
{
    public class Controller
    {
    }

    public class Profile
    {
    }

    public class ControlProgrammable
    {
        public int Id { get; set; }

        public int Band { get; set; }

        public Command Command { get; set; }
    }

    public class CommandList
    {
    }

    public class Command
    {
        public Command()
            : this(Guid.NewGuid())
        {
        }

        public Command(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; private set; }

        public string Name { get; set; }

        /// <summary>Guid of the image (blast) shown for the command; Guid.Empty for none.</summary>
        public Guid Icon { get; set; }
    }

    /// <summary>A command that sends a keystroke, written like "Ctrl+Shift+A".</summary>
    public class CommandAction : Command
    {
        public CommandAction()
        {
        }

        public CommandAction(Guid guid)
            : base(guid)
        {
        }

        public string Keystroke { get; set; }
    }
}
