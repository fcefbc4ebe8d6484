/*
 * Fills a combo box with the profile's shift nodes each time new profile data arrives and writes
 * the selected shift back as the current shift state. Non-shift nodes in the list are skipped. The
 * first three shifts each get one of three fixed half-transparent brushes, keyed by their Guid,
 * which colours the combo border while that shift is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zalvazo.CustomArgs;

namespace Zalvazo.Branding.Mainstream
{
    public partial class ModesComboBox : UserControl
    {
        SolidColorBrush m_mode1Brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#80ff0000");
        SolidColorBrush m_mode2Brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#800000ff");
        SolidColorBrush m_mode3Brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#80ff00ff");

        /// <summary>
        /// Rebuilt on every profile update and holds at most three entries, because brushes are
        /// handed out in list order until they run out.
        /// </summary>
        Dictionary<Guid, SolidColorBrush> m_modeColours = new Dictionary<Guid, SolidColorBrush>();
        List<SolidColorBrush> m_modeBrushes = new List<SolidColorBrush>();

        public ModesComboBox()
        {
            InitializeComponent();

            m_modeBrushes.Add(m_mode1Brush);
            m_modeBrushes.Add(m_mode2Brush);
            m_modeBrushes.Add(m_mode3Brush);

            w_modesComboBox.SelectionChanged += Event_ModesComboBox_SelectionChanged;
            ProfileEvents.EventsInstance.Events.NewProfileData.Register(Event_NewProfileData);
        }

        private void UpdateModesComboBox()
        {
            // Dropping the selection before clearing makes the handler see index -1 and return, so
            // emptying the list does not push a shift into ShiftState.
            w_modesComboBox.SelectedIndex = -1;
            w_modesComboBox.Items.Clear();

            int counter = 0;
            m_modeColours.Clear();
            foreach(SaiNode.Base node in ProfileControl.ProfileParts.Instance.ShiftList)
            {
                SaiNode.Schema.SD.Shift shift = node as SaiNode.Schema.SD.Shift;
                if(shift != null)
                {
                    if(counter < m_modeBrushes.Count)
                        m_modeColours.Add(shift.Guid, m_modeBrushes[counter++]);

                    w_modesComboBox.Items.Add(node);
                }
            }

            // Selecting the first entry raises SelectionChanged, which colours the border and sets
            // ShiftState to that shift.
            w_modesComboBox.SelectedIndex = 0;
        }

        private void Event_NewProfileData(NewProfileDataArgs args)
        {
            UpdateModesComboBox();
        }

        private void Event_ModesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            if (w_modesComboBox.SelectedIndex < 0)
                return;

            SaiNode.Schema.SD.Shift shift = w_modesComboBox.SelectedItem as SaiNode.Schema.SD.Shift;
            // A shift beyond the third has no colour, since only three brushes exist.
            SolidColorBrush brush;
            m_modeColours.TryGetValue(shift.Guid, out brush);
            // TryGetValue leaves brush null for a shift without a colour, which clears the border
            // brush.
            w_modesComboBox.BorderBrush = brush;

            ProfileControl.ProfileParts.Instance.ShiftState = shift;			
		}
    }
}
