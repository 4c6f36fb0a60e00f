/*
 * Multi-value converter that yields true only when every bound value is a boxed bool set to true;
 * null and non-bool values yield false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Desktop.Common.Occurrences.Providers
{
    public class AreAllValuesTrueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Despite its name, this holds true when no value is null.
            var anyValueIsNull = values.All(o => o != null);
            var anyValueIsNotBool = values.All(o => o is bool);

            // This check alone already rejects nulls and non-bools, so it decides the result; for
            // an empty array every All call returns true.
            var anyValueIsFalse = values.All(o =>
            {
                var isBool = (false);
                var value = false;
                if (o is bool)
                {
                    value = (bool) o;
                    isBool = true;
                }
                else
                {
                    isBool = false;
                }


                return isBool && value;
            });

            return anyValueIsNull && anyValueIsNotBool && anyValueIsFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
