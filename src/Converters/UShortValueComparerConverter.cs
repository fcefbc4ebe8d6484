/*
 * Compares a bound number with the converter parameter and returns a boolean, which lets several
 * toggles such as radio buttons share one numeric property. Both sides are parsed with
 * Convert.ToUInt16, so numeric strings work as parameters.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Markup;

namespace Zalvazo.Branding.Mainstream.Converters
{
    public class UShortValueComparerConverter : IValueConverter
    {
        #region IValueConverter.Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                UInt16 valueShort = System.Convert.ToUInt16(value);
                UInt16 parameterShort = System.Convert.ToUInt16(parameter);

                // With value 1 and parameter "1" this gives true, and every toggle with another
                // parameter gets false.
                return (valueShort == parameterShort);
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
                bool valueBool = System.Convert.ToBoolean(value);
                UInt16 parameterShort = System.Convert.ToUInt16(parameter);

                // Only a true state writes back the parameter. False yields UnsetValue rather than
                // a number, so a toggle that is cleared supplies no value for the source.
                if (valueBool)
                {
                    return parameterShort;
                }
                else
                {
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
