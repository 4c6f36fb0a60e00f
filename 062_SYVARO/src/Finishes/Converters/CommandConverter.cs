/*
 * Turns a bound dialog object into a command. When the value is one of four dialog types, it
 * returns a DelegateCommand whose execution calls that dialog's Show, so a button can open the
 * dialog through a binding. Any other value, null included, yields null. Converting back is not
 * supported.
 */
using System.Windows.Data;

namespace SYVARO.Finishes.Converters
{
    public class CommandConverter : IValueConverter
    {
        /// <summary>
        /// The type checks run in order and the first match wins. Each conversion builds a new
        /// command that ignores its parameter and captures the bound dialog instance.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Copy.SelectSingleRoom)
            {
                var dialog = (Copy.SelectSingleRoom)value;
                return new Frontend.Infrastructure.Commands.DelegateCommand((o) => dialog.Show());
            }

            if (value is Copy.SelectSingleRoomTemplate)
            {
                var dialog = (Copy.SelectSingleRoomTemplate)value;
                return new Frontend.Infrastructure.Commands.DelegateCommand((o) => dialog.Show());
            }

            if (value is Copy.SelectMultipleRoomTemplates)
            {
                var dialog = (Copy.SelectMultipleRoomTemplates)value;
                return new Frontend.Infrastructure.Commands.DelegateCommand((o) => dialog.Show());
            }

            if (value is Copy.SelectMultipleRooms)
            {
                var dialog = (Copy.SelectMultipleRooms)value;
                return new Frontend.Infrastructure.Commands.DelegateCommand((o) => dialog.Show());
            }

            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
