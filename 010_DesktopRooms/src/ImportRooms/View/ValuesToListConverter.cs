using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Desktop.Rooms.ImportRooms.View
{
    /// <summary>
    /// Hands several bound values on as one list, e.g. a group's rooms and its check box state to
    /// ImportRoomsViewModel.CheckUncheckAllInGroupCommand.
    /// </summary>
    public class ValuesToListConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => values.ToList();

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
