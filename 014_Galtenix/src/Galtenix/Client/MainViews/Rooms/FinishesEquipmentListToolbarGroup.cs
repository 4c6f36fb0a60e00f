/*
 * Builds the toolbar group for a finishes equipment list type. It has the same create and delete
 * buttons as EquipmentListToolbarGroup, but with finishes icons, and it leads with an add-to-room
 * dropdown whose items come from FinishesEquipmentListCategoryProvider instead of a single
 * occurrence command.
 */
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.Occurrences;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.Rooms
{
    internal class FinishesEquipmentListToolbarGroup : ToolbarGroupViewModel, IEquipmentListToolbarGroup
    {
        public FinishesEquipmentListToolbarGroup(Mediator scope, EquipmentListType type, CreateUniqueEquipmentCommand uniqueCommand, CreateStandardEquipmentCommand standardEquipmentCommand, CreateDerivedEquipmentCommand derivedEquipmentCommand, 
            CreateCopiedEquipmentCommand copiedEquipmentCommand, FinishesEquipmentListCategoryProvider provider, DeleteEquipmentCommand deleteEquipmentCommand)
            : base(new ToolbarButtonViewModel[]
            {
                new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_ADD_OCCURRENCE"), "OccurrenceInRoomIcon", "AddIcon", scope, provider, true)
                {
                    // UseLargeIcon is set to false explicitly, so the leading dropdown is drawn
                    // small.
                    ToolTipConstant = "LANG_TOOLTIP_ADD_TO_ROOM",
                    UseLargeIcon = false
                },
                new ToolbarButtonViewModel(scope, uniqueCommand, "FinishesIcon", "UniqueIcon"),
                new ToolbarButtonViewModel(scope, standardEquipmentCommand, "FinishesIcon", "FromTemplateIcon"),
                new ToolbarButtonViewModel(scope, derivedEquipmentCommand, "FinishesIcon", "DerivedIcon"),
                new ToolbarButtonViewModel(scope, copiedEquipmentCommand, "FinishesIcon", "CopyIcon"),
                new ToolbarButtonViewModel(scope, deleteEquipmentCommand, "FinishesIcon", "DeleteOverlayIcon")
            })
        {
            // As in the plain group, the header is the list type's name. Both groups implement
            // IEquipmentListToolbarGroup, so either can stand for a type.
            Header = type.Name;
            IconName = "FinishesIconBw";
        }
    }
}
