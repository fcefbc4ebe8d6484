/*
 * Presents four power-level radio buttons in one group unique to this instance and converts
 * between them and a PowerLevel value. PowerLevelChanged hands subscribers straight to the radios'
 * Checked events, Value reads or sets the checked radio, and ApplyLocalizationStrings writes
 * upper-cased localized captions onto them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Devices.Sensors.PowerConsumption;
using Pr0fileEditorForms;

namespace Zalvazo.Branding.Mainstream
{
    public partial class PowerConsumption : UserControl
    {
        /// <summary>
        /// Handlers run with the radio as sender each time one of the four becomes checked; a radio
        /// being unchecked alone raises nothing.
        /// </summary>
        public event RoutedEventHandler PowerLevelChanged
        {
            //events are just "special" delegates so we can easily forward these events to the child raios
            add 
            {   w_powerHighRadio.Checked += value;
                w_powerMediumRadio.Checked += value;
                w_powerLowRadio.Checked += value;
                w_powerFullRadio.Checked += value;
            }
            remove
            {
                w_powerHighRadio.Checked -= value;
                w_powerMediumRadio.Checked -= value;
                w_powerLowRadio.Checked -= value;
                w_powerFullRadio.Checked -= value;
            }
        }

        public PowerConsumption()
        {
            InitializeComponent();

            // A fresh Guid per instance keeps separate PowerConsumption controls from sharing one
            // radio group.
            string groupName = Guid.NewGuid().ToString();

            w_powerFullRadio.GroupName = groupName;
            w_powerHighRadio.GroupName = groupName;
            w_powerMediumRadio.GroupName = groupName;
            w_powerLowRadio.GroupName = groupName;
        }

        public PowerLevel Value
        {
            get
            {
                // Radios are tested in the order High, Medium, Low, Full, and Unknown remains when
                // none is checked.
                PowerLevel returnValue = PowerLevel.Unknown;

                if (w_powerHighRadio.IsChecked == true)
                    returnValue = PowerLevel.High;
                else if (w_powerMediumRadio.IsChecked == true)
                    returnValue = PowerLevel.Medium;
                else if (w_powerLowRadio.IsChecked == true)
                    returnValue = PowerLevel.Low;
                else if (w_powerFullRadio.IsChecked == true)
                    returnValue = PowerLevel.Full;

                return returnValue;
            }
            set
            {
                // Checking one radio unchecks the others through the shared group name, so each
                // named case sets only its own radio.
                switch (value)
                {
                    case PowerLevel.Full:
                        w_powerFullRadio.IsChecked = true;
                        break;
                    case PowerLevel.High:
                        w_powerHighRadio.IsChecked = true;
						break;
					case PowerLevel.Low:
                        w_powerLowRadio.IsChecked = true;
                        break;
                    case PowerLevel.Medium:
                        w_powerMediumRadio.IsChecked = true;
                        break;
                    // Any other value, such as Unknown, unchecks all four radios, after which the
                    // getter reports Unknown.
                    default:
                        w_powerFullRadio.IsChecked = false;
                        w_powerHighRadio.IsChecked = false;
                        w_powerLowRadio.IsChecked = false;
                        w_powerMediumRadio.IsChecked = false;
                        break;
                }
            }
        }

        public void ApplyLocalizationStrings()
        {
            // ToUpper without arguments applies the current culture's casing rules to each
            // caption.
            w_powerHighRadio.Content = Localize.High.ToUpper();
            w_powerMediumRadio.Content = Localize.Medium.ToUpper();
            w_powerLowRadio.Content = Localize.Low.ToUpper();
            w_powerFullRadio.Content = Localize.Full.ToUpper();
        }
    }
}
