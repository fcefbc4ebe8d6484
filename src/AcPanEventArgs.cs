/*
 * Event data that carries a 16-bit id and a name, both fixed by the constructor and exposed
 * read-only.
 */
using System;

namespace Zalvazo.Branding.Mainstream {
    public class AcPanEventArgs: EventArgs {
        public AcPanEventArgs(ushort id, string name) {
            m_id = id;
            m_name = name;
        }

        private ushort m_id;
        private string m_name;

        public ushort Id {
            get { return m_id; }
        }

        public string Name {
            get { return m_name; }
        }
    }
}
