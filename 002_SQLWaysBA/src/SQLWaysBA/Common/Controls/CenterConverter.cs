/*
 * A one-way WPF converter that halves a bound value, for example 300 becomes 150. The bound value
 * must be a boxed double, or the cast throws. Converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SQLWaysBA.Common.Controls
{
    public class CenterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
