/*
 * Holds a template type selection and an optional equipment list type; SetSelection takes both
 * values in one call.
 */
using Infrastructure.Syntax;
using Desktop.Common.DialogServices.DialogConfigurations;
using Domain;

namespace Desktop.Rooms.RoomTemplateList
{
    public interface IRoomTemplateTypeSelector
    {
        ShowType RoomTemplateTypeSelection { get; }
        Maybe<EquipmentListType> EquipmentListType { get; }
        void SetSelection(ShowType selection, Maybe<EquipmentListType> equipmentListType);
    }
}
