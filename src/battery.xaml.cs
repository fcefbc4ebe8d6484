/*
 * Draws a battery gauge whose fill colour, fill width, percentage label and charging indicator are
 * driven by properties that write straight to the named XAML elements; only the clamped percentage
 * is stored in a field.
 */
namespace Zalvazo.Branding.Mainstream
{
    #region Usings

    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    #endregion
    public partial class Battery : UserControl
    {
#region Properties

        /// <summary>
        /// Starts at 100, but the fill width and the label are set only when Percentage is
        /// assigned.
        /// </summary>
        UInt32 m_percentage = 100;

        [Category("Battery")]
        [DisplayName("Battery Fill")]
        public Brush FillColour
        {
            get
            {
                return w_batteryLevel.Fill;
            }
            set
            {
                w_batteryLevel.Fill = value;
            }
        }

        [Category("Battery")]
        [DisplayName("Charge Indicator Fill")]
        public Brush ChargeIndicatorFill
        {
            get
            {
                return w_chargeIndicator.Fill;
            }
            set
            {
                // The same brush is used for fill and outline, so the indicator is drawn in one
                // colour.
                w_chargeIndicator.Fill = value;
                w_chargeIndicator.Stroke = value;
            }
        }

        [Category("Battery")]
        [DisplayName("Percentage")]
        public Boolean IsCharging
        {
            get
            {
                return w_chargeIndicator.Visibility == Visibility.Visible;
            }
            set
            {
                w_chargeIndicator.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        [Category("Battery")]
        [DisplayName("Percentage")]
        public UInt32 Percentage
        {
            get
            {
                return m_percentage;
            }
            set
            {
                m_percentage = value;
                // Values above 100 are clamped, e.g. 150 becomes 100.
                if (m_percentage > 100)
                {
                    m_percentage = 100;
                }
                // The fill scales linearly with MaxWidth: a MaxWidth of 60 at 25 percent gives 60
                // / 100 × 25 = 15.
                w_batteryLevel.Width = w_batteryLevel.MaxWidth / 100.0 * m_percentage;
                w_percentageLabel.Content = m_percentage.ToString() + "%";
            }
        }

#endregion

#region Constructors

        public Battery()
        {
            InitializeComponent();
            // The indicator starts hidden, so IsCharging reads false until it is set.
            w_chargeIndicator.Visibility = Visibility.Collapsed;
        }

#endregion
    }
}
