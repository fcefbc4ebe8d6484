/*
 * Shows a set of lift-height radio buttons beside an image and exposes the checked one as a
 * LiftHeight.Distance value. The constructor collects the radios from the stack panel, gives them
 * a group name unique to this instance and tags each with its distance. Value and
 * LiftHeightChanged both work through that collected list. Whenever a radio is checked, or
 * ImageMargin is set, the image's bottom margin is recomputed from the chosen distance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zalvazo.Devices.Sensors.PMW3360;
using Pr0fileEditorForms;

namespace Zalvazo.Branding.Mainstream
{
    public partial class LiftHeight_PMW3360 : UserControl
    {
        /// <summary>
        /// Filled once in the constructor with every RadioButton directly inside w_liftHeightStack,
        /// in panel order; the event accessors and Value only ever see these.
        /// </summary>
        List<RadioButton> m_radios = new List<RadioButton>();
		
		/// <summary>
		/// Subscribers go straight onto each radio's Checked event, so they run with the radio as
		/// sender only when a radio becomes checked, never when it is merely unchecked.
		/// </summary>
		public event RoutedEventHandler LiftHeightChanged
		{
			//events are just "special" delegates so we can easily forward this event to the child raios
			add { foreach(RadioButton radio in m_radios) radio.Checked += value; }
			remove { foreach(RadioButton radio in m_radios) radio.Checked -= value; }
		}

        public LiftHeight_PMW3360()
        {
            InitializeComponent();

            //This section creates a unique Guid for the radio group, so the radios on this control are joined together
            string groupName = Guid.NewGuid().ToString();

            foreach (UIElement element in w_liftHeightStack.Children)
                if (element is RadioButton)
                    m_radios.Add(element as RadioButton);

            foreach (RadioButton radio in m_radios)
                radio.GroupName = groupName;

            //Map tags to radio buttons
            w_liftOffHeightOff.Tag = LiftHeight.Distance.Off;
            w_liftOffHeight2mm.Tag = LiftHeight.Distance.TwoMm;
            w_liftOffHeight3mm.Tag = LiftHeight.Distance.ThreeMm;
        }

        [System.ComponentModel.Category("LiftHeight")]
        public LiftHeight.Distance Value
        {
            get
            {
                // Unknown is returned when no radio is checked; otherwise the first checked radio
                // in panel order decides, through the Distance stored in its Tag.
                LiftHeight.Distance returnValue = LiftHeight.Distance.Unknown;
                foreach (RadioButton radio in m_radios)
                    if (radio.IsChecked == true)
                    {
                        returnValue = (LiftHeight.Distance)radio.Tag;
                        break;
                    }

                return returnValue;
            }
            // Radios before the match are unchecked here and the loop stops at the match, leaving
            // the shared group to clear the rest; a value with no matching tag, such as Unknown,
            // leaves every radio unchecked.
            set
            {
                foreach (RadioButton radio in m_radios)
                    if ((LiftHeight.Distance)radio.Tag == value)
                    {
                        radio.IsChecked = true;
                        return;
                    }
                    else
                        radio.IsChecked = false;
            }
        }

        [System.ComponentModel.Category("LiftHeight")]
        public System.Windows.Media.ImageSource Image
        {
            get
            {
                return w_image.Source;
            }
            set
            {
                w_image.Source = value;
            }
        }

        System.Windows.Thickness s_imageMargin;
        [System.ComponentModel.Category("LiftHeight")]
        public System.Windows.Thickness ImageMargin
        {
            get
            {
                return s_imageMargin;
            }
            set
            {
                s_imageMargin = value;
                UpdateUi();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplyLocalizationStrings();
        }

        public void ApplyLocalizationStrings()
        {
            w_liftOffHeightOff.Content = Localize.Off;
        }

        private void UpdateUi()
        {
            // Only the bottom edge moves: it gains twice the distance's underlying integer, so an
            // underlying value of 3 adds 6 to ImageMargin.Bottom, while the other three edges are
            // copied unchanged.
            w_image.Margin = new Thickness(ImageMargin.Left, ImageMargin.Top, ImageMargin.Right, ImageMargin.Bottom + ((int)Value * 2));
        }

        private void Event_LiftOffHeight_Checked(Object sender, RoutedEventArgs e)
        {
            UpdateUi();
        }
    }
}
