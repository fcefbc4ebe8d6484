/*
 * Shows a battery gauge with its percentage and an optional estimated time remaining, spelled out
 * in years, days, hours and minutes from a stored minute count. The text is rebuilt whenever the
 * count is set, when the template is applied and when localized strings are reapplied, so the unit
 * words follow the current language.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Pr0fileEditorForms;

namespace Zalvazo.Branding.Mainstream {
    /// <summary>
    /// Interaction logic for BatteryWithTime.xaml
    /// </summary>
    public partial class BatteryWithTime : UserControl {
        /// <summary>
        /// A year is counted as 365 days (365 × 1440), with no leap days.
        /// </summary>
        private const UInt32 MinutesPerYear = 525600;
        private const UInt32 MinutesPerDay = 1440;
        private const UInt32 MinutesPerHour = 60;

        public BatteryWithTime() {
            this.InitializeComponent();
        }

        [Category("Battery")]
        [DisplayName("Show time caluclation")]
        public Boolean ShowingTime {
            // Reads actual visibility, so it can be false after being set true if the control or
            // an ancestor is not shown.
            get { return w_estimatedTime.IsVisible; }
            set {
                if (value) {
                    w_estimatedTime.Visibility = Visibility.Visible;
                    w_estimatedTimeTitle.Visibility = Visibility.Visible;
                } else {
                    w_estimatedTime.Visibility = Visibility.Collapsed;
                    w_estimatedTimeTitle.Visibility = Visibility.Collapsed;
                }
            }
        }

        [Category("Battery")]
        [DisplayName("Percentage")]
        public UInt32 Percentage {
            get { return w_battery.Percentage; }
            // Passes straight through to the inner battery element, with no range check here.
            set { w_battery.Percentage = value; }
        }

        [Category("Battery")]
        [DisplayName("Minutes Left")]
        public UInt64 MinutesLeft {
            get { return m_minutesLeft; }
            set {
                // The value is stored first so later template and localization refreshes can
                // redraw it.
                m_minutesLeft = value;
                UpdateBatteryTimeLeft(m_minutesLeft);
            }
        }
        private UInt64 m_minutesLeft;

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // Redraws the stored count once the template is in place.
            UpdateBatteryTimeLeft(m_minutesLeft);
        }

        public void ApplyLocalizationStrings() {
            w_title.Content = Localize.BatteryLife;
            w_estimatedTimeTitle.Content = Localize.EstimatedTimeRemaining;

            UpdateBatteryTimeLeft(m_minutesLeft);
        }

        /// <summary>
        /// Splits the count into units by repeated division and remainder. For example, 1530
        /// minutes gives 0 years, then 1 day with 90 left over, then 1 hour and 30 minutes, each
        /// followed by its localized unit word. Units with a zero count are skipped, so 0 minutes
        /// yields an empty label, and the text always ends with a trailing space.
        /// </summary>
        private void UpdateBatteryTimeLeft(UInt64 minutesLeft) {
            UInt64 years = minutesLeft / MinutesPerYear;
            minutesLeft %= MinutesPerYear;
            UInt64 days = minutesLeft / MinutesPerDay;
            minutesLeft %= MinutesPerDay;
            UInt64 hours = minutesLeft / MinutesPerHour;
            UInt64 minutes = minutesLeft % MinutesPerHour;

            String yearString = String.Empty;
            String dayString = String.Empty;
            String hourString = String.Empty;
            String minuteString = String.Empty;
            if (years > 0) {
                // The singular word is used only for exactly 1. Every other count takes the
                // plural.
                yearString = years.ToString("0") + " " + (years == 1 ? Localize.Year : Localize.Years) + " ";
            }
            if (days > 0) {
                dayString = days.ToString("0") + " " + (days == 1 ? Localize.Day : Localize.Days) + " ";
            }
            if (hours > 0) {
                hourString = hours.ToString("0") + " " + (hours == 1 ? Localize.Hour : Localize.Hours) + " ";
            }
            if (minutes > 0) {
                minuteString = minutes.ToString("0") + " " + (minutes == 1 ? Localize.Minute : Localize.Minutes) + " ";
            }
            w_estimatedTime.Content = yearString + dayString + hourString + minuteString;
        }
    }
}
