/*
 * Lets the user pick a lift-off distance from the radio buttons in a stack, and shows an image
 * whose bottom margin moves with that choice. The constructor collects the radios, puts them in
 * one group and tags each with its Distance value. Value reads and writes the selection through
 * those tags. Checking a radio or setting ImageMargin runs UpdateUi, which rebuilds the image
 * margin from ImageMargin and the current Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Pr0fileEditorForms;
using Zalvazo.Devices.Sensors.PMW3330;

namespace Zalvazo.Branding.Mainstream
{
    public partial class LiftHeight_PMW3330 : UserControl
    {
        #region Variables
        private List<RadioButton> m_radios = new List<RadioButton>();
        private Thickness s_imageMargin;
        #endregion

        #region Constructors
        public LiftHeight_PMW3330()
        {
            InitializeComponent();

            // Grab each radio from the stack so we can operate on it / them
            String radioGroupName = Guid.NewGuid().ToString();
            foreach (UIElement element in w_liftHeightStack.Children)
            {
                if (element is RadioButton)
                    m_radios.Add(element as RadioButton);
            }

            // Put all the radios in the same group
            foreach (RadioButton radio in m_radios)
            {
                // The group name is a new Guid for each instance, so two of these controls on one
                // window don't uncheck each other's radios.
                radio.GroupName = radioGroupName;
            }

            // Value casts every collected radio's Tag to a Distance in both directions, so each
            // radio in the stack needs a tag set here.
            w_liftOffHeightOff.Tag = LiftHeight.Distance.Off;
            w_liftOffHeight2mm.Tag = LiftHeight.Distance.Mid;
            w_liftOffHeight3mm.Tag = LiftHeight.Distance.High;
        }
        #endregion

        #region Events
        /// <summary>
        /// Subscribers are attached to each radio's Checked event, so they run once for each radio
        /// that becomes checked, with that radio as sender.
        /// </summary>
        public event RoutedEventHandler LiftHeightChanged
        {
            add
            {
                foreach (RadioButton radio in m_radios)
                    radio.Checked += value;
            }
            remove
            {
                foreach (RadioButton radio in m_radios)
                    radio.Checked -= value;
            }
        }
        #endregion

        #region Properties
        [Category("LiftHeight")]
        public LiftHeight.Distance Value
        {
            get
            {
                // 0xFF stands for "no radio checked"; UpdateUi treats it as a distance of 0.
                LiftHeight.Distance liftHeight = (LiftHeight.Distance)0xFF;
                foreach (RadioButton radio in m_radios)
                {
                    if (radio.IsChecked == true)
                    {
                        liftHeight = (LiftHeight.Distance)radio.Tag;
                        break;
                    }
                }
                return liftHeight;
            }
            set
            {
                // Radios before the match are unchecked here and the loop stops at the match. If
                // no tag matches, every radio ends up unchecked.
                foreach (RadioButton radio in m_radios)
                {
                    if ((LiftHeight.Distance)radio.Tag == value)
                    {
                        radio.IsChecked = true;
                        break;
                    }

                    radio.IsChecked = false;
                }
            }
        }

        [Category("LiftHeight")]
        public System.Windows.Media.ImageSource Image
        {
            get { return w_image.Source; }
            set { w_image.Source = value; }
        }

        [Category("LiftHeight")]
        public Thickness ImageMargin
        {
            get
            {
                return s_imageMargin;
            }
            set
            {
                s_imageMargin = value;
                // UpdateUi reads Value, so the new margin includes the offset for the radio
                // checked at this moment.
                UpdateUi();
            }
        }
        #endregion

        #region Functions
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplyLocalizationStrings();
        }

        public void ApplyLocalizationStrings()
        {
            // Only the Off radio's label is localized; the other radios keep their existing
            // content.
            w_liftOffHeightOff.Content = Localize.Off;
        }

        private void UpdateUi()
        {
            // The bottom margin grows by twice the numeric distance value; with a value of 2 and a
            // bottom of 10 it becomes 14. With no radio checked (0xFF) the image stays at ImageMargin.
            int distance = (Value == (LiftHeight.Distance)0xFF) ? 0 : (int)Value;
            w_image.Margin = new Thickness(ImageMargin.Left, ImageMargin.Top, ImageMargin.Right, ImageMargin.Bottom + distance * 2);
        }
        #endregion

        #region UI Callbacks
        /// <summary>
        /// Runs only when a radio becomes checked; unchecking a radio does not recompute the image
        /// margin.
        /// </summary>
        void Event_LiftOffHeight_Checked(object sender, RoutedEventArgs e)
        {
            UpdateUi();
        }
        #endregion
    }
}
