/*
 * Maps the four rates 125, 250, 500 and 1000 to positions 0 to 3 and back, so a rate can be bound
 * to an index-based selector. Any other value, or input that cannot be converted, yields
 * DependencyProperty.UnsetValue instead of an exception, so the binding gets no value rather than
 * failing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Markup;

namespace Zalvazo.Branding.Mainstream.Converters
{
    public class HzToIndexConverter : IValueConverter
    {
        #region IValueConverter.Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Convert.ToUInt16 accepts numbers and numeric strings, so "500" gives 2. Negative
                // numbers, values above 65535 and non-numeric text throw and end in the catch.
                switch (System.Convert.ToUInt16(value))
                {
                    case 125:
                        return 0;
                    case 250:
                        return 1;
                    case 500:
                        return 2;
                    case 1000:
                        return 3;
                    default:
                        return DependencyProperty.UnsetValue;
                }
            }
            catch
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // An index of -1, which a selector reports when nothing is selected, overflows
                // UInt16 and returns UnsetValue, so no rate is produced.
                switch (System.Convert.ToUInt16(value))
                {
                    case 0:
                        return 125;
                    case 1:
                        return 250;
                    case 2:
                        return 500;
                    case 3:
                        return 1000;
                    default:
                        return DependencyProperty.UnsetValue;
                }
            }
            catch
            {
                return DependencyProperty.UnsetValue;
            }
        }

        #endregion
    }
}
