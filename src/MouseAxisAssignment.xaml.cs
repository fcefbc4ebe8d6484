/*
 * Lets the user pick X and Y axis assignments from two combo boxes whose items are labels keyed by
 * a numeric id. Callers fill the lists through the add, remove, update and clear methods and read
 * or set the choice through SelectedXAxisId and SelectedYAxisId. Programmatic changes run with
 * m_sendEvents turned off, so XAxisAssignmentChanged and YAxisAssignmentChanged are raised only
 * for selections made in the combo boxes themselves. The selection handlers are attached in
 * OnApplyTemplate, so before that only the setters keep the stored ids in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Pr0fileEditorForms;

namespace Zalvazo.Branding.Mainstream
{
    public partial class MouseAxisAssignment : UserControl
    {
        /// <summary>
        /// 0 is the starting id and the value the setters use to clear the other axis;
        /// UInt32.MaxValue marks a combo with nothing selected.
        /// </summary>
        uint m_axisXSelectedId = 0;
        uint m_axisYSelectedId = 0;

        /// <summary>
        /// Each label's Tag holds its own id, which the selection handlers cast back to uint.
        /// </summary>
        Dictionary<uint, Label> m_axisXDictionary = new Dictionary<uint, Label>();
        Dictionary<uint, Label> m_axisYDictionary = new Dictionary<uint, Label>();

        /// <summary>
        /// Turned off around code-driven selection changes so the handlers still update the stored
        /// ids but raise no public event.
        /// </summary>
        bool m_sendEvents = true;

        public MouseAxisAssignment()
        {
            InitializeComponent();
        }

        public event EventHandler XAxisAssignmentChanged;
        public event EventHandler YAxisAssignmentChanged;

        public uint SelectedXAxisId
        {
            get
            {
                return m_axisXSelectedId;
            }
            set
            {
                // if value is equal to option in Y add, reset Y, stops duplicate selections in X and Y
                if (m_axisYSelectedId == value && value != 0)
                    SelectedYAxisId = 0;

                // An id missing from the list is ignored and the old selection kept. The same rule
                // governs the reset above: clearing the other axis to 0 only takes effect when 0
                // is in that axis's list, and it cannot recurse back here because the value passed
                // is 0.
                if (m_axisXDictionary.ContainsKey(value))
                {
                    m_sendEvents = false;
                    w_xAxisCombo.SelectedItem = m_axisXDictionary[value];
                    m_sendEvents = true;

                    // Stored here as well as in the handler, because the handler is not attached
                    // until OnApplyTemplate runs.
                    m_axisXSelectedId = value;
                }
            }
        }

        public uint SelectedYAxisId
        {
            get
            {
                return m_axisYSelectedId;
            }
            set
            {
                // if value is equal to option in X add, reset X, stops duplicate selections in X and Y
                if (m_axisXSelectedId == value && value != 0)
                    SelectedXAxisId = 0;

                if (m_axisYDictionary.ContainsKey(value))
                {
                    m_sendEvents = false;
                    w_yAxisCombo.SelectedItem = m_axisYDictionary[value];
                    m_sendEvents = true;

                    m_axisYSelectedId = value;
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplyLocalizationStrings();

            // Binding to the dictionary's Values takes a snapshot; the add, remove and clear methods
            // refresh it.
            w_xAxisCombo.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding() { Source = m_axisXDictionary.Values });
            w_yAxisCombo.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding() { Source = m_axisYDictionary.Values });

            w_xAxisCombo.SelectionChanged += Event_XAxis_SelectionChanged;
            w_yAxisCombo.SelectionChanged += Event_YAxis_SelectionChanged;
        }

        public void ApplyLocalizationStrings()
        {
            w_title.Content = Localize.Mouse;
            w_xAxisLabel.Content = Localize.MouseX;
            w_yAxisLabel.Content = Localize.MouseY;
        }

        public void AddXAxisItem(UInt32 id, String name)
        {
            // Dictionary.Add throws if the id is already present.
            m_axisXDictionary.Add(id, new Label() { Content = name, Tag = id });
            w_xAxisCombo.Items.Refresh();
        }

        public void AddYAxisItem(UInt32 id, String name)
        {
            m_axisYDictionary.Add(id, new Label() { Content = name, Tag = id });
            w_yAxisCombo.Items.Refresh();
        }

        public void RemoveXAxisItem(UInt32 id)
        {
            // remove this value from the combobox
            if (m_axisXDictionary.ContainsKey(id))
                m_axisXDictionary.Remove(id);
            w_xAxisCombo.Items.Refresh();
        }

        public void RemoveYAXisItem(UInt32 id)
        {
            // remove this value from the combobox
            if (m_axisYDictionary.ContainsKey(id))
                m_axisYDictionary.Remove(id);
            w_yAxisCombo.Items.Refresh();
        }

        public void Clear()
        {
            m_axisXDictionary.Clear();
            m_axisYDictionary.Clear();
            w_xAxisCombo.Items.Refresh();
            w_yAxisCombo.Items.Refresh();
        }

        public void UpdateXAxisItem(UInt32 id, String name)
        {
            if (m_axisXDictionary.ContainsKey(id))
            {
                m_axisXDictionary[id].Content = name;

                if (SelectedXAxisId == id)
                {
                    m_sendEvents = false;
                    // Clearing and restoring the selection with events off re-selects the renamed
                    // label; meanwhile the handler briefly stores UInt32.MaxValue and then the id
                    // again.
                    w_xAxisCombo.SelectedItem = null;
                    w_xAxisCombo.SelectedItem = m_axisXDictionary[id];
                    m_sendEvents = true;
                }
            }
        }

        public void UpdateYAxisItem(UInt32 id, String name)
        {
            if (m_axisYDictionary.ContainsKey(id))
            {
                m_axisYDictionary[id].Content = name;

                if (SelectedYAxisId == id)
                {
                    m_sendEvents = false;
                    w_yAxisCombo.SelectedItem = null;
                    w_yAxisCombo.SelectedItem = m_axisYDictionary[id];
                    m_sendEvents = true;
                }
            }
        }

        private void Event_XAxis_SelectionChanged(object sender, EventArgs e)
        {
            // With no label selected the id becomes UInt32.MaxValue rather than 0, so an empty
            // selection never matches an id of 0.
            Label label = w_xAxisCombo.SelectedItem as Label;
            if (label != null)
                m_axisXSelectedId = (uint)label.Tag;
            else
                m_axisXSelectedId = UInt32.MaxValue;

            // Events carry null EventArgs, so subscribers read the new choice from SelectedXAxisId
            // or SelectedYAxisId.
            if (XAxisAssignmentChanged != null && m_sendEvents)
                XAxisAssignmentChanged(this, null);
        }

        private void Event_YAxis_SelectionChanged(object sender, EventArgs e)
        {
            Label label = w_yAxisCombo.SelectedItem as Label;
            if (label != null)
                m_axisYSelectedId = (uint)label.Tag;
            else
                m_axisYSelectedId = UInt32.MaxValue;

            if (YAxisAssignmentChanged != null && m_sendEvents)
                YAxisAssignmentChanged(this, null);
        }
    }
}
