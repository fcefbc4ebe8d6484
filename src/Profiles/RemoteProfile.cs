/*
 * Extends the classic profile so a host can take over Apply and Reset. Clicks on those items raise
 * ApplyProfile or ResetProfile with a HandledEventArgs; the base behaviour runs only when a
 * subscriber leaves Handled false. Clone hands the host's subscribers on to a fresh instance and
 * hides Test and Set As Default. Dispose runs the base teardown first and then empties the three
 * event lists, so a disposed profile keeps no host handlers.
 */
namespace Zalvazo.Branding.Mainstream.Profiles
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using com = Zalvazo.CustomArgs;
    using resx = Pr0fileEditorForms;
    using System.ComponentModel;

	/// <summary>
	/// RemoteProfile Class.
	/// </summary>
	public class RemoteProfile : ClassicProfile
	{
        #region Data
        #endregion
        #region Constructor / Destructor
        public RemoteProfile()
        {
            // Subscribed here rather than in SetupFinished, so the host hears menu openings even
            // before setup; Dispose removes it.
            CommandContextMenu.Opened += new RoutedEventHandler(Event_CommandContextMenu_Opened);
        }

        public MenuItem ApplyMenuItem { get { return MenuItem_Apply; } }

        #endregion

        #region Events
        public event EventHandler<HandledEventArgs> ApplyProfile;
        public event EventHandler<HandledEventArgs> ResetProfile;
        public event EventHandler ContextMenuOpened;
        #endregion

        #region Overrides
        /// <summary>
        /// Leaves out Set As Default, Apply and Reset, so it uses a single separator. The Apply
        /// item can still be enabled through IsApplyEnabled.
        /// </summary>
        protected override void SetupCommandContextMenu()
        {
            CommandContextMenu.Items.Clear();

            // Localize Our String Names
            ApplyLocalizationStrings();

            // Setup our Menu
            CommandContextMenu.Items.Add(MenuItem_LinkToProgram);
            CommandContextMenu.Items.Add(new Separator() { Style = this.SeparatorStyle });
            CommandContextMenu.Items.Add(MenuItem_Rename);
            CommandContextMenu.Items.Add(MenuItem_Delete);
            CommandContextMenu.Items.Add(MenuItem_Print);
            CommandContextMenu.Items.Add(MenuItem_Test);
        }

        public bool IsTestEnabled { get { return MenuItem_Test.IsEnabled; } set { MenuItem_Test.IsEnabled = value; } }
        public bool IsApplyEnabled { get { return MenuItem_Apply.IsEnabled; } set { MenuItem_Apply.IsEnabled = value; } }
        public bool IsLinkToProgramEnabled { get { return MenuItem_LinkToProgram.IsEnabled; } set { MenuItem_LinkToProgram.IsEnabled = value; } }
        public bool IsSetAsDefaultEnabled { get { return MenuItem_SetAsDefault.IsEnabled; } set { MenuItem_SetAsDefault.IsEnabled = value; } }
        public override void Dispose()
        {
            // The base call detaches the menu clicks, the shared profile events and the link
            // collection before the host subscribers are cleared below.
            base.Dispose();
            RemoveEventHandlers(ref ApplyProfile);
            RemoveEventHandlers(ref ResetProfile);
            RemoveEventHandlers(ref ContextMenuOpened);
            CommandContextMenu.Opened -= new RoutedEventHandler(Event_CommandContextMenu_Opened);
        }

        /// <summary>
        /// Copies only the event subscribers. The file name, links and styles are not carried over.
        /// A copied handler receives the clone as its sender.
        /// </summary>
        internal override ClassicProfile Clone()
        {
            RemoteProfile newProfile = new RemoteProfile();
            CloneEventHandlers(ApplyProfile, ref newProfile.ApplyProfile);
            CloneEventHandlers(ResetProfile, ref newProfile.ResetProfile);
            CloneEventHandlers(ContextMenuOpened, ref newProfile.ContextMenuOpened);

            // Hides Test and Set As Default.
            newProfile.MenuItem_Test.Visibility = Visibility.Collapsed;
            newProfile.MenuItem_SetAsDefault.Visibility = Visibility.Collapsed;

            return newProfile;
        }


        protected override void Event_Apply_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber, the click is left unhandled and nothing runs, not even the base
            // Apply broadcast.
            if (ApplyProfile == null) { return; }
            HandledEventArgs args = new HandledEventArgs();
            ApplyProfile(this, args);
            // For example, a handler that sets Handled to true stops the base
            // Command_ActivateProfile broadcast; leaving it false lets the broadcast run.
            if (!args.Handled) { base.Event_Apply_Click(sender, e); }
            e.Handled = true;
        }

        protected override void Event_Reset_Click(object sender, RoutedEventArgs e)
        {
            // As with Apply, if nobody subscribes, Reset never rewrites or reloads the profile
            // file.
            if (ResetProfile == null) { return; }
            HandledEventArgs args = new HandledEventArgs();
            ResetProfile(this, args);
            if (!args.Handled) { base.Event_Reset_Click(sender, e); }
            e.Handled = true;
        }
        #endregion

        #region Private Members
        private void RemoveEventHandlers(ref EventHandler<HandledEventArgs> handler)
        {
            if (handler != null)
            {
                // GetInvocationList returns a snapshot, so removing delegates through the ref
                // parameter one at a time empties the field itself and leaves it null.
                foreach (var del in handler.GetInvocationList())
                {
                    handler -= (EventHandler<HandledEventArgs>)del;
                }
            }
        }
        private void RemoveEventHandlers(ref EventHandler handler)
        {
            if (handler != null)
            {
                foreach (var del in handler.GetInvocationList())
                {
                    handler -= (EventHandler)del;
                }
            }
        }
        private void CloneEventHandlers(EventHandler<HandledEventArgs> handler, ref EventHandler<HandledEventArgs> mediatorHandler)
        {
            if(handler != null)
            {
                // Adds the delegates in invocation order, so the clone calls them in the same
                // sequence as the source. Any existing handlers on the target stay first.
                foreach (var del in handler.GetInvocationList())
                {
                    mediatorHandler += (EventHandler<HandledEventArgs>)del;
                }
            }
        }

        private void CloneEventHandlers(EventHandler handler, ref EventHandler mediatorHandler)
        {
            if(handler != null)
            {
                foreach (var del in handler.GetInvocationList())
                {
                    mediatorHandler += (EventHandler)del;
                }
            }
        }
        #endregion
        #region Internal Implementation
        #endregion
        #region Event Handling
        private void Event_CommandContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (ContextMenuOpened == null) { return; }
            // Passes null for the event arguments, so subscribers must not read them.
            ContextMenuOpened(this, null);
        }
        #endregion Event Handling
    }

}
