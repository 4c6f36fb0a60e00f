/*
 * Room selection dialog options whose values are all set by the constructor and are read-only
 * afterwards.
 */
using Domain;
using Infrastructure.Syntax;

namespace Desktop.Common.CommonDialogs
{
    public sealed class SelectRoomDialogOptions
    {
        public SelectRoomDialogOptions(Maybe<EquipmentListType> onlyValidEquipmentListType, Maybe<Room> roomToIgnore, string title)
        {
            RoomToIgnore = roomToIgnore;
            EquipmentListTypeToUse = onlyValidEquipmentListType;
            // The picker shows only when no equipment list type is given. Nothing gives true; a
            // supplied type gives false and fixes the type to use.
            ShowEquipmentListPicker = !onlyValidEquipmentListType.HasValue;
            Title = title;
        }

        public bool ShowEquipmentListPicker { get; }

        public Maybe<Room> RoomToIgnore { get; }

        public Maybe<EquipmentListType> EquipmentListTypeToUse { get; }

        public string Title { get; }
    }
}
