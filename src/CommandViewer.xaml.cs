/*
 * Displays one command as a sized icon with a name and tooltip, and lets the user click it, drag
 * it out or open its context menu. The viewer keeps its own clone of the assigned CommandData,
 * listens for its changes and disposes the clone when it is replaced or the viewer is disposed.
 * Icon size is static and shared by all viewers. Setting IconSize raises a static event that every
 * subscribed viewer handles by resizing itself, so Dispose is what unhooks a viewer from that
 * event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zalvazo.GroupedCommands;
using Zalvazo.Helpers;

namespace Zalvazo.Branding.Mainstream {
   public partial class CommandViewer : UserControl, IDisposable {
        public CommandViewer() {
            this.InitializeComponent();
            // A handler on a static event keeps this viewer reachable until Dispose removes it.
            IconSizeChanged += Event_IconSizeChanged;
        }

        public event EventHandler Click;
        private CommandData m_data;
        private bool m_leftMouseButtonDown;
        private static double s_iconSize = 56.0;
        private static event EventHandler IconSizeChanged;

        public static double IconSize {
            get { return s_iconSize; }
            set {
                // An equal value returns early, so viewers are not resized for nothing.
                if (s_iconSize == value) {
                    return;
                }
                s_iconSize = value;
                if (IconSizeChanged != null) {
                    // Sender and arguments are null, and the handlers only read the static
                    // IconSize.
                    IconSizeChanged(null, null);
                }
            }
        }

        public CommandData Command {
            get { return m_data; }
            set {
                // The old clone is unhooked before it is disposed, so it can no longer call back
                // into this viewer.
                if (m_data != null) {
                    m_data.DataChanged -= Event_CommandData_Changed;
                    m_data.Dispose();
                }
                // Cloning isolates the viewer from later changes to the object the caller passed.
                // A null value clears the icon and leaves no subscription.
                m_data = value == null ? null : (CommandData)value.Clone();
                if (m_data == null) {
                    w_icon.Source = null;
                    return;
                }
                // Fills the icon, name and tooltip from the new clone before listening for its
                // changes.
                UpdateCommandData();
                m_data.DataChanged += Event_CommandData_Changed;
            }
        }

        public void Dispose() {
            if (m_data != null) {
                m_data.Dispose();
                // Nulling the field makes a second Dispose call skip the release.
                m_data = null;
            }
            IconSizeChanged -= Event_IconSizeChanged;
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            UpdateUi();
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            // A drag starts on the first move after a left press. DoDragDrop blocks until the drop
            // ends, and errors from it, or from a viewer that holds no command, are ignored.
            if (m_leftMouseButtonDown == false) {
                return;
            }

            try {
                // The clone itself is the drag payload, so a drop target receives this viewer's
                // copy.
                var data = new DataObject(m_data);
                // The drag image is hidden in finally, even if DoDragDrop throws.
                Programming.ShowDragDrop(w_icon.Source);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
            } catch (Exception) {
                //Swallow error;
            } finally {
                Programming.HideDragDrop();
                e.Handled = true;
            }
            // Clearing the flag means a left-button release after a drag raises no Click.
            m_leftMouseButtonDown = false;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            m_leftMouseButtonDown = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonUp(e);
            // A Click needs a left press on this viewer first, and a right press or finished drag
            // cancels it.
            if (m_leftMouseButtonDown == false) {
                return;
            }
            m_leftMouseButtonDown = false;

            if (Click != null) {
                Click(this, null);
            }
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e) {
            base.OnMouseRightButtonDown(e);
            m_leftMouseButtonDown = false;

            if (ContextMenu != null) {
                // The menu's Tag carries this viewer's command so its item handlers can read which
                // command was targeted.
                ContextMenu.Tag = m_data;
                ContextMenu.IsOpen = true;
                e.Handled = true;
            }
        }

        private void UpdateUi() {
            // All sizes derive from IconSize. With the default 56, the background is 64.4, the
            // grid and stack are about 72 (56 × 1.2857), and the name font is 8 because 56 / 7 =
            // 8. The font never goes below 8.
            double iconSize = IconSize;
            w_icon.Width = iconSize;
            w_icon.Height = iconSize;

            w_background.Width = iconSize * 1.15;
            w_background.Height = w_background.Width;

            w_iconGrid.Width = iconSize * 1.2857;
            w_iconGrid.Height = w_iconGrid.Width;

            w_stack.Width = w_iconGrid.Width;

            double fontSize = iconSize / 7.0;
            if (fontSize <= 8.0) {
                w_name.FontSize = 8.0;
            } else {
                w_name.FontSize = fontSize;
            }
        }

        private void UpdateCommandData() {
            if (m_data == null) {
                w_icon.Source = null;
            } else {
                var ttc = new ToolTip_Command();

                // With no image, the default icon is shown and a copy is stored back into the
                // command, so later refreshes take the other branch. This first tooltip gets no
                // image.
                if (m_data.Image == null) {
                    w_icon.Source = ImageHelpers.ConvertToBitmapSource(Properties.Resources.DefaultCommandIcon);
                    m_data.Image = (System.Drawing.Bitmap)Properties.Resources.DefaultCommandIcon.Clone();
                } else {
                    w_icon.Source = ImageHelpers.ConvertToBitmapSource(m_data.Image);
                    ttc.ImageSource = w_icon.Source;
                }

                w_name.Text = m_data.Name;

                ttc.Title = m_data.Name;
                ttc.Description = m_data.Description;

                ToolTip = new ToolTip
                    {
                        Content = ttc,
                        Style = (Style)Resources["ToolTip_Style1"]
                    };
            }
        }

        #region EVENTS
        private void Event_IconSizeChanged(object sender, EventArgs e) {
            UpdateUi();
        }

        private void Event_CommandData_Changed(object sender, EventArgs e) {
            // Content is rebuilt before sizes are reapplied, because otherwise UpdateUi runs only
            // on template application and icon-size changes.
            UpdateCommandData();
            UpdateUi();
        }
        #endregion
    }
}
