/*
 * Shows lift-off distance choices as radio buttons taken from w_liftHeightStack and exposes the
 * checked one as a LiftHeight.Distance. The constructor collects the radios, gives them a fresh
 * shared group name and tags each with its distance; Value reads and writes the checked radio
 * through those tags. A checked radio runs Event_LiftOffHeight_Checked, which moves the image's
 * bottom margin by the chosen distance and raises ValueChangeEvent. The calibration state only
 * changes the caption of the Off radio.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;
using System.Windows.Media;
using Zalvazo.Devices.Sensors.PMW3389;
using System.Drawing.Imaging;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interaction logic for LiftHeight_PMW3389.xaml
    /// </summary>
    public partial class LiftHeight_PMW3389 : UserControl
    {
        public enum CALIBRATState
        {
            CALIBRATION,
            CALIBRATED,
            CALIBRATING
        }

        public delegate void ValueChangeHandler(LiftHeight.Distance val);
        public event ValueChangeHandler ValueChangeEvent;
        private Thickness s_imageMargin;
        private List<RadioButton> m_radios = new List<RadioButton>();
        
        private CALIBRATState currentCalibrateState;
        public LiftHeight_PMW3389()
        {
            this.InitializeComponent();
            // A new GUID per instance becomes the group name, so radios in two of these controls
            // on one window do not uncheck each other.
            string guid = System.Guid.NewGuid().ToString();

            foreach (var radio in w_liftHeightStack.Children)
            {
                if (radio is RadioButton)
                {
                    m_radios.Add((RadioButton)radio);
                }
            }

            foreach (RadioButton rb in m_radios)
            {
                rb.GroupName = guid;
            }

            // Value casts every radio's Tag to LiftHeight.Distance, so each radio in the stack
            // needs a tag set here.
            w_liftOffHeightOff.Tag = LiftHeight.Distance.OFF;
            w_liftOffHeight2mm.Tag = LiftHeight.Distance.TWO_mm;
            w_liftOffHeight3mm.Tag = LiftHeight.Distance.THREE_mm;
        }

        public void SetCALIBRATState(CALIBRATState state)
        {
            currentCalibrateState = state;
            ApplyLocalizationStrings();
        }

        /// <summary>
        /// Adding a handler attaches it to the Checked event of each radio collected in the
        /// constructor.
        /// </summary>
        public event RoutedEventHandler LiftHeightChanged
        {
            add
            {
                foreach (var radio in m_radios)
                {
                    radio.Checked += value;
                }
            }
            remove
            {
                foreach (var radio in m_radios)
                {
                    radio.Checked -= value;
                }
            }
        }
       
        [Category("LiftHeight")]
        public LiftHeight.Distance Value
        {          
            get
            {
                // This is returned unchanged when no radio is checked.
                LiftHeight.Distance liftHeight = (LiftHeight.Distance)255;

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
                // Radios before the match are cleared and the loop stops at the match. If nothing
                // matches, every radio ends up cleared.
                foreach (RadioButton radio in m_radios)
                {
                    if ((LiftHeight.Distance)radio.Tag == value)
                    {
                        radio.IsChecked = true;
                        return;
                    }
                    else
                    {                        
                        radio.IsChecked = false;
                    }
                }
            }
        }

        [Category("LiftHeight")]
        public ImageSource Image
        {
            get { return this.w_image.Source; }
            set { this.w_image.Source = value; }
        }

        [Category("LiftHeight")]
        public Thickness ImageMargin
        {
            get { return this.s_imageMargin; }
            set
            {
                this.s_imageMargin = value;
                // The image margin is recomputed at once, using the current Value.
                UpdateUi();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();           
            this.ApplyLocalizationStrings();
        }

        /// <summary>
        /// Sets the Off radio's caption to the upper-cased localized text for the current state. It
        /// is called from SetCALIBRATState and OnApplyTemplate; until a state is set, the field's
        /// default, CALIBRATION, is used.
        /// </summary>
        private void ApplyLocalizationStrings()
        {
            switch(currentCalibrateState)
            {
                case CALIBRATState.CALIBRATED:
                    this.w_liftOffHeightOff.Content = Pr0fileEditorForms.Localize.Calibrated.ToUpper();
                    break;
                case CALIBRATState.CALIBRATING:
                    this.w_liftOffHeightOff.Content = Pr0fileEditorForms.Localize.Calibrating.ToUpper();
                    break;
                case CALIBRATState.CALIBRATION:
                    this.w_liftOffHeightOff.Content = Pr0fileEditorForms.Localize.Calibration.ToUpper();
                    break;
            }          
        }

        private void UpdateUi()
        {
            // The bottom margin grows by twice the distance's integer value. For example, an
            // underlying value of 3 adds 6, and the unchecked value 255 adds 510.
            this.w_image.Margin = new Thickness(this.ImageMargin.Left, this.ImageMargin.Top, this.ImageMargin.Right, this.ImageMargin.Bottom + ((int)this.Value * 2));
        }

        private void Event_LiftOffHeight_Checked(object sender, RoutedEventArgs e)
        {
            this.UpdateUi();
            // With no subscribers the event is null, so it is only raised after this check.
            if (ValueChangeEvent != null)
            {
                ValueChangeEvent(this.Value);
            }
        }
    }
}
