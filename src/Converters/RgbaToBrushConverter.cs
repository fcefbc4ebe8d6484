using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace Zalvazo.Branding.Mainstream.Converters
{
    /// <summary>
    /// Builds a SolidColorBrush from four channel values given in the order red, green, blue,
    /// alpha. Each value must convert to a byte, so 0–255 as byte, int or double.
    /// </summary>
    public class RgbaToBrushConverter : IMultiValueConverter
    {
        #region IMultiValueConverter.Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Fewer than four values, an unset value or one outside 0–255 makes this throw,
                // and the catch turns that into UnsetValue.
                byte red = System.Convert.ToByte(values[0]);
                byte green = System.Convert.ToByte(values[1]);
                byte blue = System.Convert.ToByte(values[2]);
                byte alpha = System.Convert.ToByte(values[3]);

                return new SolidColorBrush(Color.FromArgb(alpha, red, green, blue));
            }
            catch
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The brush is only shown, never edited, so there is no way back.
            throw new NotSupportedException();
        }

        #endregion
    }
}
