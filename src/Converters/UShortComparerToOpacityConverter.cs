/*
 * Turns a match between a bound number and the converter parameter into full or zero opacity. When
 * several elements share one binding, only the one whose parameter equals the value shows.
 * ConvertBack reverses only the visible case.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Markup;

namespace Zalvazo.Branding.Mainstream.Converters
{
    public class UShortComparerToOpacityConverter : IValueConverter
    {
        #region IValueConverter.Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                UInt16 valueShort = System.Convert.ToUInt16(value);
                // The parameter usually arrives from XAML as a string, which ToUInt16 parses. With
                // value 3 and parameter "3" the result is 1.0; with parameter "2" it is 0.0.
                UInt16 parameterShort = System.Convert.ToUInt16(parameter);

                if (valueShort == parameterShort)
                {
                    return 1.0;
                }
                else
                {
                    return 0.0;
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
                Double valueDouble = System.Convert.ToDouble(value);
                UInt16 parameterShort = System.Convert.ToUInt16(parameter);

                // A tolerance is used instead of == because opacity is a double. Anything not near
                // 1.0, including 0.0, gives UnsetValue, since a hidden element stands for no
                // value.
                if (Math.Abs(valueDouble - 1.0) < 0.0001)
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
