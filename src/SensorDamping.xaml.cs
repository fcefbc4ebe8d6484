/*
 * Presents four radio buttons, Off, Low, Medium and High, as a single choice of DampingLevel, with
 * one matching picture shown at a time. Value reads and writes the choice through the radios'
 * checked state, so the radios are the only store of it. SelectionChanged forwards to each radio's
 * Checked event. The constructor gives the radios a group name unique to this instance and selects
 * DefaultValue. ToUpper and ApplyLocalizationStrings set the radio captions from localized text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pr0fileEditorForms;
using Zalvazo.Devices.Sensors;
using DampingLevel = Zalvazo.Devices.Sensors.SensorDamping.DampingLevel;

namespace Zalvazo.Branding.Mainstream
{
    /// <summary>
    /// Interaction logic for SensorDamping.xaml
    /// </summary>
    public partial class SensorDamping
    {
        private bool s_toUpper;

        public SensorDamping()
        {
            InitializeComponent();

            // A per-instance GUID keeps the radios of several controls on one window from
            // unchecking each other as one group.
            string uniqueGroupName = System.Guid.NewGuid().ToString();

            w_sensorDampingOffRadio.GroupName = uniqueGroupName;
            w_sensorDampingLowRadio.GroupName = uniqueGroupName;
            w_sensorDampingMediumRadio.GroupName = uniqueGroupName;
            w_sensorDampingHighRadio.GroupName = uniqueGroupName;

            // Must be set before ResetToDefaults, which copies it into Value, so a new control
            // starts with Off checked.
            DefaultValue = DampingLevel.Off;

            ResetToDefaults();
        }

        public event RoutedEventHandler SelectionChanged
        {
            // Subscribers are attached to all four radios, so they fire once for the radio that
            // becomes checked, with that radio as sender, and not for the one that becomes
            // unchecked.
            add
            {
                w_sensorDampingOffRadio.Checked += value;
                w_sensorDampingLowRadio.Checked += value;
                w_sensorDampingMediumRadio.Checked += value;
                w_sensorDampingHighRadio.Checked += value;
            }
            remove
            {
                w_sensorDampingOffRadio.Checked -= value;
                w_sensorDampingLowRadio.Checked -= value;
                w_sensorDampingMediumRadio.Checked -= value;
                w_sensorDampingHighRadio.Checked -= value;
            }
        }

        /// <summary>
        /// Gets or sets the image of the sensor damping control.
        /// </summary>
        /// <value>The image.</value>
        [System.ComponentModel.Category("Sensor Damping")]
        public ImageSource Image
        {
            get { return w_image.Source; }
            set { w_image.Source = value; }
        }

        /// <summary>
        /// Gets or sets the default value of the control.
        /// </summary>
        /// <value>The default value.</value>
        public DampingLevel DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the value of the control.
        /// </summary>
        /// <value>The value.</value>
        public DampingLevel Value
        {
            get
            {
                // If no radio is checked, the result is Off. If several were checked, the later
                // tests win, so High has priority. IsChecked.Value throws if a radio is in the
                // null, indeterminate state.
                DampingLevel value = DampingLevel.Off;

                if (w_sensorDampingOffRadio.IsChecked.Value)
                {
                    value = DampingLevel.Off;
                }
                if (w_sensorDampingLowRadio.IsChecked.Value)
                {
                    value = DampingLevel.Low;
                }
                if (w_sensorDampingMediumRadio.IsChecked.Value)
                {
                    value = DampingLevel.Medium;
                }
                if (w_sensorDampingHighRadio.IsChecked.Value)
                {
                    value = DampingLevel.High;
                }

                return value;
            }
            set
            {
                // Checking one radio lets the shared group uncheck the others and raises Checked,
                // and with it SelectionChanged. A level outside the four cases changes nothing.
                switch (value)
                {
                    case DampingLevel.Off:
                        w_sensorDampingOffRadio.IsChecked = true;
                        break;
                    case DampingLevel.Low:
                        w_sensorDampingLowRadio.IsChecked = true;
                        break;
                    case DampingLevel.Medium:
                        w_sensorDampingMediumRadio.IsChecked = true;
                        break;
                    case DampingLevel.High:
                        w_sensorDampingHighRadio.IsChecked = true;
                        break;
                }
            }
        }

        [System.ComponentModel.Description("All text to uppercase")]
        [System.ComponentModel.Category("Common Properties")]
        [System.ComponentModel.DisplayName("To uppercase")]
        public bool ToUpper
        {
            get { return s_toUpper; }
            set
            {
                // The captions are reapplied on every set, even when the value does not change.
                s_toUpper = value;
                ApplyLocalizationStrings();
            }
        }

        /// <summary>
        /// Updates the image when the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Brings the pictures in line with whichever radio the constructor or a later Value
            // set left checked.
            UpdateImage();
        }

        /// <summary>
        /// Applies the localization strings.
        /// </summary>
        public void ApplyLocalizationStrings()
        {
            // Each caption is the localized word, upper-cased when ToUpper is true.
            w_sensorDampingOffRadio.Content = ToUpper ? Localize.Off.ToUpper() : Localize.Off;
            w_sensorDampingLowRadio.Content = ToUpper ? Localize.Low.ToUpper() : Localize.Low;
            w_sensorDampingMediumRadio.Content = ToUpper ? Localize.Medium.ToUpper() : Localize.Medium;
            w_sensorDampingHighRadio.Content = ToUpper ? Localize.High.ToUpper() : Localize.High;
        }

        public void ResetToDefaults()
        {
            Value = DefaultValue;
        }

        /// <summary>
        /// Updates the controls image.
        /// </summary>
        private void UpdateImage()
        {
            // All four are hidden first so that at most one stays visible; Hidden keeps their
            // layout space, so the control does not resize when the level changes.
            w_offImage.Visibility = System.Windows.Visibility.Hidden;
            w_lowImage.Visibility = System.Windows.Visibility.Hidden;
            w_mediumImage.Visibility = System.Windows.Visibility.Hidden;
            w_highImage.Visibility = System.Windows.Visibility.Hidden;

            // Reads the level back from the radios, so a level outside the four cases leaves every
            // picture hidden.
            switch (Value)
            {
                case DampingLevel.Off:
                    w_offImage.Visibility = System.Windows.Visibility.Visible;
                    break;

                case DampingLevel.Low:
                    w_lowImage.Visibility = System.Windows.Visibility.Visible;
                    break;

                case DampingLevel.Medium:
                    w_mediumImage.Visibility = System.Windows.Visibility.Visible;
                    break;

                case DampingLevel.High:
                    w_highImage.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Gets called when a sensor damping setting has been selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Event_SensorDamping_Checked(object sender, RoutedEventArgs e)
        {
            // Runs when a radio becomes checked and re-syncs the pictures with the new level.
            UpdateImage();
        }
    }
}
