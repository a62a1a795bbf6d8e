using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace MisaLin.UI.Converters
{
    /// <summary>
    /// The parameter "A;B;C" names three colours: true gives a brush of A, false of B, anything
    /// else of C.
    /// </summary>
    public class BoolToColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var colours = parameter.ToString().Split(';');
            var colour = value is bool flag ? (flag ? colours[0] : colours[1]) : colours[2];
            return new BrushConverter().ConvertFromString(colour);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
