/*
 * Turns an IsCornerCtrlCorner value into a WPF CornerRadius for one-way bindings, using two radii
 * packed into one integer that is passed as the converter parameter string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Frontend.Controls.WPF.NumericUpDownControl
{
    [ValueConversion(typeof(IsCornerCtrlCorner), typeof(CornerRadius))]
    public class IsCornerCtrlCornerToRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }

            if (!(value is IsCornerCtrlCorner))
            {
                throw new ArgumentException();
            }

            var configuration = (string)parameter;
            var isCornerCtrlCorner = (IsCornerCtrlCorner)value;
            int packedRadii;
            // The parameter is first read as a plain decimal integer; only if that fails must it
            // be "0x" or "0X" followed by hex digits, else ArgumentException is thrown.
            if (!int.TryParse(configuration, out packedRadii))
            {
                if (configuration[0] != '0' || (configuration[1] != 'x' && configuration[1] != 'X'))
                {
                    throw new ArgumentException();
                }

                if (!int.TryParse(configuration.Substring(2), NumberStyles.HexNumber, null, out packedRadii))
                {
                    throw new ArgumentException();
                }
            }

            // The low 8 bits give the radius for flagged corners and the bits above them give the
            // radius for the others; for example "0x0A04" parses to 2564, so unflagged corners get
            // 10 and flagged corners get 4.
            var radius = packedRadii >> 8;
            var cornerRadius = packedRadii & 0xff;
            return new CornerRadius
            {
                TopLeft = isCornerCtrlCorner.TopLeft ? cornerRadius : radius,
                TopRight = isCornerCtrlCorner.TopRight ? cornerRadius : radius,
                BottomRight = (isCornerCtrlCorner.BottomRight ? cornerRadius : radius),
                BottomLeft = (isCornerCtrlCorner.BottomLeft ? cornerRadius : radius)
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one way, so a TwoWay binding using this converter throws here.
            throw new NotSupportedException("Not Implemented.");
        }
    }
}
