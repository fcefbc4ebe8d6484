// Stand-in for the host program's device seeds (Zalvazo.DeviceSeeds): the kinds of mouse the
// program knows, which one the user has chosen and which one is plugged in. The host fills it;
// a change of the chosen or the plugged-in seed is broadcast as DeviceChanged.
using System;
using System.Collections.Generic;
using Zalvazo.CustomArgs;

namespace Zalvazo.DeviceSeeds
{
    /// <summary>One kind of device: its name, its alias (settings key) and the link name of its interface.</summary>
    public class Seed
    {
        public Seed(string name, Guid alias, string linkName)
        {
            Name = name;
            Alias = alias;
            LinkName = linkName;
        }

        public string Name { get; private set; }

        public Guid Alias { get; private set; }

        public string LinkName { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Seeds
    {
        private static readonly Seeds s_instance = new Seeds();

        private readonly List<Seed> m_seeds = new List<Seed>();
        private Seed m_curSeed;
        private Seed m_pluggedInSeed;

        private Seeds()
        {
        }

        public static Seeds Instance
        {
            get { return s_instance; }
        }

        /// <summary>The seeds the host knows, in the order it added them.</summary>
        public List<Seed> SeedList
        {
            get { return m_seeds; }
        }

        /// <summary>The device chosen by the user; defaults to the plugged-in or the first known seed.</summary>
        public Seed CurSeed
        {
            get
            {
                if (m_curSeed != null)
                {
                    return m_curSeed;
                }
                if (m_pluggedInSeed != null)
                {
                    return m_pluggedInSeed;
                }
                return m_seeds.Count > 0 ? m_seeds[0] : null;
            }
            set
            {
                bool wasPluggedIn = CurSeedPluggedIn;
                Seed old = CurSeed;
                m_curSeed = value;
                if (old != CurSeed || wasPluggedIn != CurSeedPluggedIn)
                {
                    BroadcastDeviceChanged();
                }
            }
        }

        /// <summary>The device that is plugged in, null for none; set by the host on plug and unplug.</summary>
        public Seed PluggedInSeed
        {
            get { return m_pluggedInSeed; }
            set
            {
                if (m_pluggedInSeed == value)
                {
                    return;
                }
                m_pluggedInSeed = value;
                if (value != null && !m_seeds.Exists(s => s.Alias == value.Alias))
                {
                    m_seeds.Add(value);
                }
                BroadcastDeviceChanged();
            }
        }

        /// <summary>True when a device of the chosen kind is plugged in.</summary>
        public bool CurSeedPluggedIn
        {
            get
            {
                Seed cur = CurSeed;
                return m_pluggedInSeed != null && cur != null && cur.Alias == m_pluggedInSeed.Alias;
            }
        }

        public Guid PluggedInAlias
        {
            get { return m_pluggedInSeed == null ? Guid.Empty : m_pluggedInSeed.Alias; }
        }

        public Guid CurAlias
        {
            get
            {
                Seed cur = CurSeed;
                return cur == null ? Guid.Empty : cur.Alias;
            }
        }

        /// <summary>The device list is worth showing only when there is a choice.</summary>
        public bool ShowSeedList
        {
            get { return m_seeds.Count > 1; }
        }

        private static void BroadcastDeviceChanged()
        {
            Zalvazo.ProfileEvents.EventsInstance.Events.DeviceChanged.Broadcast(new DeviceChangedArgs());
        }
    }
}
