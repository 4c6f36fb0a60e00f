/*
 * Pane view model that exposes the selected template show type and an optional equipment list type
 * wrapped in Maybe.
 */
using Infrastructure.Syntax;
using Desktop.Common.Panes;
using Domain;
using Desktop.Common.DialogServices.DialogConfigurations;

namespace Desktop.Rooms.RoomTemplateList
{
    public interface IRoomTemplateListViewModel : IPaneViewModel
    {
        Maybe<EquipmentListType> EquipmentListType { get; }
        ShowType SelectedTemplateType { get; }
    }
}
