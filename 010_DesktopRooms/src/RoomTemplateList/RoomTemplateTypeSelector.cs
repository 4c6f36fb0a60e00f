using Infrastructure.Syntax;
using Desktop.Common.DialogServices.DialogConfigurations;
using Domain;

namespace Desktop.Rooms.RoomTemplateList
{
    /// <summary>
    /// The kind of room template the template perspective shows now: RoomTemplatesPaneViewModel
    /// sets it from its selected list, CreateRoomTemplateCommand creates a template of that kind.
    /// Standard rooms until a list is chosen.
    /// </summary>
    public class RoomTemplateTypeSelector : IRoomTemplateTypeSelector
    {
        public ShowType RoomTemplateTypeSelection { get; private set; } = ShowType.StandardRoom;
        public Maybe<EquipmentListType> EquipmentListType { get; private set; }

        public void SetSelection(ShowType selection, Maybe<EquipmentListType> equipmentListType)
        {
            RoomTemplateTypeSelection = selection;
            EquipmentListType = equipmentListType;
        }
    }
}
