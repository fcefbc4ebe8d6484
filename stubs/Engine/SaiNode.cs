// Stand-in for the host program's profile node schema (SaiNode): the base of the profile's nodes
// and the shift (mode) node the modes combo box lists.
using System;

namespace SaiNode
{
    public class Base
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}

namespace SaiNode.Schema.SD
{
    /// <summary>One mode of the profile; controls are programmed per mode.</summary>
    public class Shift : Base
    {
        public Shift(Guid guid, string name)
        {
            Guid = guid;
            Name = name;
        }

        public Guid Guid { get; private set; }
    }
}
