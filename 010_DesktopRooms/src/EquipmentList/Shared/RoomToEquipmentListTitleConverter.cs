/*
 * Builds the title for an equipment list from a room and a list type, returning null if either
 * binding value is missing or of another type. A room template gives "function number - name". A
 * room also adds its number in parentheses when present, plus the list's status text; e.g. "1.01",
 * "Office", "A12" and status "Created" give "1.01 - Office (A12): Created".
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Domain;
using Frontend.Infrastructure.DI;
using Desktop.Rooms.Commands;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public class RoomToEquipmentListTitleConverter : IMultiValueConverter
    {
        private IRoomEquipmentTypeCache cache;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var room = values[0] as AbstractRoom;
            var type = values[1] as EquipmentListType;

            if (type == null || room == null)
                return null;

            if (room is RoomTemplate)
                return room.RoomFunctionNumber + " - " + room.Name;

            var actualRoom = (Room) room;

            // The cache is fetched from the container on each conversion.
            cache = Container.Instance.Get<IRoomEquipmentTypeCache>();

            var roomEqType = cache.GetForEquipmentListTypeAndRoom(type.Id, room.Id);
            var sb = new StringBuilder();
            sb.AppendFormat("{0} - {1}", actualRoom.RoomFunctionNumber, actualRoom.Name);

            if (!string.IsNullOrEmpty(actualRoom.Number))
                sb.AppendFormat(" ({0})", actualRoom.Number);

            sb.AppendFormat(": {0}", roomEqType.EquipmentStatusText);

            return sb.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
