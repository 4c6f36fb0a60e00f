/*
 * Multi-value converter that builds a title for a room's equipment list from two bound values, the
 * room and the equipment list type. A template gets only its function number and name. A room also
 * gets its number and the formatted status attribute for that list type. Converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace SYVARO.Finishes.View
{
    public class RoomToEquipmentListTitle : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var room = values[0] as AbstractRoom;
            var equipmentListType = values[1] as EquipmentListType;

            // If either value is missing or of the wrong type, the result is null.
            if (equipmentListType == null || room == null)
            {
                return null;
            }

            if (room is RoomTemplate)
            {
                return string.Format("{0} - {1}", room.RoomFunctionNumber, room.Name);
            }

            // Any AbstractRoom that is not a template is treated as a Room; the cast throws for
            // any other subtype.
            var castRoom = (Room) room;

            // The status property is found by a string id built from the list type id, e.g. id 3
            // gives "equipment_status_3"; First throws if no property has that id.
            var dbAttr =
                Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>()
                    .GetAllDbProperties()
                    .First(
                        x =>
                            x.StringId == string.Format("equipment_status_{0}", equipmentListType.Id));

            var attr = castRoom.GetAttribute(dbAttr);

            var stringBuilder = new StringBuilder();

            // Traced: function 101, name Office, number 2.05 and status Done give "101 - Office
            // (2.05) : Done"; with no number, the two spaces give "101 - Office  : Done".
            stringBuilder.AppendFormat("{0} - {1} ", castRoom.RoomFunctionNumber, castRoom.Name);
            if (!string.IsNullOrEmpty(castRoom.Number))
            {
                stringBuilder.AppendFormat("({0})", castRoom.Number);
            }

            stringBuilder.AppendFormat(" : {0}", attr.FormattedValue);

            return stringBuilder.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
