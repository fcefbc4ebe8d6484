/*
 * Presents two combo boxes that let the user pick a left and a right horizontal-scroll assignment
 * from id and name pairs supplied by the host. Each side keeps a dictionary from id to a Label
 * whose Tag repeats that id, and the combo's items are bound to the dictionary's labels when the
 * template is applied. User selections go through the selection-changed handlers, which store the
 * id and raise ScrollLeftChanged or ScrollRightChanged. Programmatic changes made through the id
 * properties or the update methods clear m_sendEvents first, so the handlers still record the id
 * but raise no event.
 */
namespace Zalvazo.Branding.Mainstream
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Pr0fileEditorForms;

    #endregion
    public partial class ACPanAssignment : UserControl
    {
#region Properties

        /// <summary>
        /// Maps each left-scroll id to the Label shown for it; the Label's Tag holds the same id so
        /// a selected item can be turned back into an id.
        /// </summary>
        Dictionary<UInt16, Label> m_scrollLeftDictionary = new Dictionary<UInt16, Label>();
        Dictionary<UInt16, Label> m_scrollRightDictionary = new Dictionary<UInt16, Label>();
        UInt16 m_scrollLeftSelectedId;
        UInt16 m_scrollRightSelectedId;
        /// <summary>
        /// Shared by both sides: while false, the selection-changed handlers still store the new id
        /// but skip raising the public events.
        /// </summary>
        Boolean m_sendEvents = true;

        public UInt16 ScrollLeftId
        {
            get
            {
                return m_scrollLeftSelectedId;
            }
            set
            {
                // Setting the current id, or an id that was never added, is ignored, so the combo
                // and the stored id stay as they were.
                if (m_scrollLeftSelectedId == value)
                {
                    return;
                }
                if (m_scrollLeftDictionary.ContainsKey(value) == false)
                {
                    return;
                }
                // Assigning SelectedItem raises SelectionChanged, whose handler already stores the
                // id; muting events here keeps the host from being told about its own change.
                m_sendEvents = false;
                w_scrollLeftCombo.SelectedItem = m_scrollLeftDictionary[value];
                m_sendEvents = true;
                m_scrollLeftSelectedId = value;
            }
        }

        public UInt16 ScrollRightId
        {
            get
            {
                return m_scrollRightSelectedId;
            }
            set
            {
                if (m_scrollRightSelectedId == value)
                {
                    return;
                }
                if (m_scrollRightDictionary.ContainsKey(value) == false)
                {
                    return;
                }
                // Same silent selection as ScrollLeftId, applied to the right-hand combo.
                m_sendEvents = false;
                w_scrollRightCombo.SelectedItem = m_scrollRightDictionary[value];
                m_sendEvents = true;
                m_scrollRightSelectedId = value;
            }
        }

#endregion

#region Events

        public event EventHandler<AcPanEventArgs> ScrollLeftChanged;
        public event EventHandler<AcPanEventArgs> ScrollRightChanged;

        #endregion

#region Constructors

        public ACPanAssignment()
        {
            InitializeComponent();
        }

#endregion

#region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ApplyLocalizationStrings();

            // The binding source is the dictionary's Values collection, so labels added before the
            // template is applied become the combo's items.
            w_scrollLeftCombo.SetBinding(ComboBox.ItemsSourceProperty, new Binding { Source = m_scrollLeftDictionary.Values });
            w_scrollRightCombo.SetBinding(ComboBox.ItemsSourceProperty, new Binding { Source = m_scrollRightDictionary.Values });

            w_scrollLeftCombo.SelectionChanged += Event_ScrollLeft_SelectionChanged;
            w_scrollRightCombo.SelectionChanged += Event_ScrollRight_SelectionChanged;
        }

        public void ApplyLocalizationStrings()
        {
            w_scrollTitle.Content = Localize.HorizontalScroll;
            w_scrollLeftLabel.Content = Localize.HorizontalScrollLeft;
            w_scrollRightLabel.Content = Localize.HorizontalScrollRight;
        }

        public void AddScrollLeftItem(UInt16 id, String name)
        {
            // Dictionary.Add throws on a duplicate key, so each id can be added only once per
            // side.
            m_scrollLeftDictionary.Add(id, new Label { Content = name, Tag = id });
        }

        public void AddScrollRightItem(UInt16 id, String name)
        {
            m_scrollRightDictionary.Add(id, new Label { Content = name, Tag = id });
        }

        public void RemoveScrollLeftItem(UInt16 id)
        {
            // Removing an id that is not present does nothing.
            if (m_scrollLeftDictionary.ContainsKey(id))
            {
                m_scrollLeftDictionary.Remove(id);
            }
        }

        public void RemoveScrollRightItem(UInt16 id)
        {
            if (m_scrollRightDictionary.ContainsKey(id))
            {
                m_scrollRightDictionary.Remove(id);
            }
        }

        public void UpdateScrollLeftItem(UInt16 id, String name)
        {
            if (m_scrollLeftDictionary.ContainsKey(id) == false)
            {
                return;
            }
            // The Label is edited in place, so the list shows the new name without rebuilding the
            // items.
            m_scrollLeftDictionary[id].Content = name;
            // When the renamed label is the selected one, it is deselected and reselected with
            // events muted to refresh the displayed selection; the id is unchanged, so the host
            // gets no change event.
            if (Equals(w_scrollLeftCombo.SelectedItem, m_scrollLeftDictionary[id]))
            {
                m_sendEvents = false;
                w_scrollLeftCombo.SelectedItem = null;
                w_scrollLeftCombo.SelectedItem = m_scrollLeftDictionary[id];
                m_sendEvents = true;
            }
        }

        public void UpdateScrollRightItem(UInt16 id, String name)
        {
            if (m_scrollRightDictionary.ContainsKey(id) == false)
            {
                return;
            }
            m_scrollRightDictionary[id].Content = name;
            if (w_scrollRightCombo.SelectedItem == m_scrollRightDictionary[id])
            {
                m_sendEvents = false;
                w_scrollRightCombo.SelectedItem = null;
                w_scrollRightCombo.SelectedItem = m_scrollRightDictionary[id];
                m_sendEvents = true;
            }
        }

        private void Event_ScrollLeft_SelectionChanged(Object sender, EventArgs e)
        {
            // A null or non-Label selection, such as the null briefly set during an item update,
            // stores UInt16.MaxValue as the no-selection id.
            var label = w_scrollLeftCombo.SelectedItem as Label;
            if (label != null)
            {
                m_scrollLeftSelectedId = (UInt16)label.Tag;
            }
            else
            {
                m_scrollLeftSelectedId = UInt16.MaxValue;
            }
            // The event carries the id and label text, or MaxValue and null when nothing is
            // selected.
            if ((ScrollLeftChanged != null) && m_sendEvents)
            {
                ScrollLeftChanged(this, new AcPanEventArgs(m_scrollLeftSelectedId, label != null ? label.Content as String : null));
            }
        }

        private void Event_ScrollRight_SelectionChanged(Object sender, EventArgs e)
        {
            // Mirrors the left handler for the right-hand combo and its event.
            var label = w_scrollRightCombo.SelectedItem as Label;
            if (label != null)
            {
                m_scrollRightSelectedId = (UInt16)label.Tag;
            }
            else
            {
                m_scrollRightSelectedId = UInt16.MaxValue;
            }
            if ((ScrollRightChanged != null) && m_sendEvents)
            {
                ScrollRightChanged(this, new AcPanEventArgs(m_scrollRightSelectedId, label != null ? label.Content as String : null));
            }
        }
#endregion
    }
}
