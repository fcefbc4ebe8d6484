// Stand-in for the host program's profile event hub (Zalvazo.ProfileEvents): one event object per
// profile event, to which handlers register and on which any part broadcasts.
using System;
using System.Collections.Generic;
using Zalvazo.CustomArgs;

namespace Zalvazo.ProfileEvents
{
    public static class EventsInstance
    {
        private static readonly ProfileEventList s_events = new ProfileEventList();

        public static ProfileEventList Events
        {
            get { return s_events; }
        }
    }

    public class ProfileEventList
    {
        public readonly ProfileEvent<NoArgs> LanguageChanged = new ProfileEvent<NoArgs>();
        public readonly ProfileEvent<EventArgs> EditorClosing = new ProfileEvent<EventArgs>();
        public readonly ProfileEvent<NewProfileDataArgs> NewProfileData = new ProfileEvent<NewProfileDataArgs>();
        public readonly ProfileEvent<ProfileRenamedEventArgs> ProfileRenamed = new ProfileEvent<ProfileRenamedEventArgs>();
        public readonly ProfileEvent<NoArgs> ProfileModifiedExternally = new ProfileEvent<NoArgs>();
        public readonly ProfileEvent<NoArgs> Command_ClearProfile = new ProfileEvent<NoArgs>();
        public readonly ProfileEvent<NoArgs> Command_SaveProfile = new ProfileEvent<NoArgs>();
        public readonly ProfileEvent<DeleteProfileEventArgs> Command_DeleteProfile = new ProfileEvent<DeleteProfileEventArgs>();
        public readonly ProfileEvent<NoArgs> Command_ActivateProfile = new ProfileEvent<NoArgs>();
        public readonly ProfileEvent<NoArgs> Command_PrintProfile = new ProfileEvent<NoArgs>();
        public readonly ProfileEvent<NoArgs> Command_TestProfile = new ProfileEvent<NoArgs>();
        public readonly ProfileEvent<ControlDataChangeArgs> ControlDataChange = new ProfileEvent<ControlDataChangeArgs>();
        public readonly ProfileEvent<DeviceChangedArgs> DeviceChanged = new ProfileEvent<DeviceChangedArgs>();
        public readonly ProfileEvent<ProfileButtonActivatedChanged> ProfileButtonActivatedChanged = new ProfileEvent<ProfileButtonActivatedChanged>();
        public readonly ProfileEvent<StartupProfileChangedEventArgs> StartupProfileChanged = new ProfileEvent<StartupProfileChangedEventArgs>();
    }

    /// <summary>
    /// One profile event. A handler is registered at most once; Broadcast calls the handlers in
    /// the order they registered, on the caller's thread.
    /// </summary>
    public class ProfileEvent<T>
    {
        private readonly List<Action<T>> m_handlers = new List<Action<T>>();
        private readonly object m_lock = new object();

        public void Register(Action<T> handler)
        {
            if (handler == null)
            {
                return;
            }

            lock (m_lock)
            {
                if (!m_handlers.Contains(handler))
                {
                    m_handlers.Add(handler);
                }
            }
        }

        public void Unregister(Action<T> handler)
        {
            lock (m_lock)
            {
                m_handlers.Remove(handler);
            }
        }

        public void Broadcast(T args)
        {
            // A snapshot, so handlers may register or unregister while the event runs.
            Action<T>[] handlers;
            lock (m_lock)
            {
                handlers = m_handlers.ToArray();
            }

            foreach (Action<T> handler in handlers)
            {
                // A handler taken off by an earlier one is not called any more.
                bool registered;
                lock (m_lock)
                {
                    registered = m_handlers.Contains(handler);
                }

                if (registered)
                {
                    handler(args);
                }
            }
        }
    }
}
