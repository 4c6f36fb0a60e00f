/*
 * Builds toolbar groups for one equipment list type. Each group has five buttons in fixed order:
 * unique, from template, derived, copied and delete. Both classes pass the same Mediator scope to
 * every button. Each button's first icon is chosen from type.IsFinishesType, and its second icon
 * names the action. The group header is always the type's Name. The classes differ only in the
 * group's own icon.
 */
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms;
using Desktop.Rooms.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Galtenix.Client.MainViews.Articles;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// It declares no members; both group classes implement it, so either can be handled through
    /// this one type.
    /// </summary>
    internal interface IRoomEquipmentListToolbarGroup
    {
    }

    internal class RoomEquipmentListToolbarGroup : ToolbarGroupViewModel, IRoomEquipmentListToolbarGroup
    {
        /// <summary>
        /// The commands arrive already created, and this class only wraps each in a button. For
        /// example, when IsFinishesType is true the unique button gets FinishesIcon and UniqueIcon;
        /// otherwise it gets EquipmentListIcon and UniqueIcon.
        /// </summary>
        public RoomEquipmentListToolbarGroup(Mediator scope,
            EquipmentListType type,
            CreateUniqueEquipmentCommand uniqueCommand,
            CreateStandardEquipmentCommand standardEquipmentCommand,
            CreateDerivedEquipmentCommand derivedEquipmentCommand,
            CreateCopiedEquipmentCommand copiedEquipmentCommand,
            DeleteEquipmentCommand deleteEquipmentCommand) : base(new[]
            {
                new ToolbarButtonViewModel(scope,
                    uniqueCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "UniqueIcon"),
                new ToolbarButtonViewModel(scope,
                    standardEquipmentCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "FromTemplateIcon"),
                new ToolbarButtonViewModel(scope,
                    derivedEquipmentCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "DerivedIcon"),
                new ToolbarButtonViewModel(scope,
                    copiedEquipmentCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "CopyIcon"),
                new ToolbarButtonViewModel(scope,
                    deleteEquipmentCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "RemovePermanentlyIcon")
            })
        {
            // The header is the equipment list type's name, so each list type shows a group with
            // its own label.
            Header = type.Name;
            // This uses the same choice as the buttons, so the group icon and the button icons
            // agree for a given type.
            IconName = type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon";
        }
    }

    /// <summary>
    /// Button construction is the same as in RoomEquipmentListToolbarGroup, including the
    /// IsFinishesType check. A type that is not a finishes type still gets EquipmentListIcon
    /// buttons here.
    /// </summary>
    internal class RoomFinishesEquipmentListToolbarGroup : ToolbarGroupViewModel, IRoomEquipmentListToolbarGroup
    {
        public RoomFinishesEquipmentListToolbarGroup(Mediator scope,
            EquipmentListType type,
            CreateUniqueEquipmentCommand uniqueCommand,
            CreateStandardEquipmentCommand standardEquipmentCommand,
            CreateDerivedEquipmentCommand derivedEquipmentCommand,
            CreateCopiedEquipmentCommand copiedEquipmentCommand,
            DeleteEquipmentCommand deleteEquipmentCommand)
            : base(new[]
            {
                new ToolbarButtonViewModel(
                    scope,
                    uniqueCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "UniqueIcon"),
                new ToolbarButtonViewModel(
                    scope,
                    standardEquipmentCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "FromTemplateIcon"),
                new ToolbarButtonViewModel(
                    scope,
                    derivedEquipmentCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "DerivedIcon"),
                new ToolbarButtonViewModel(
                    scope,
                    copiedEquipmentCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "CopyIcon"),
                new ToolbarButtonViewModel(
                    scope,
                    deleteEquipmentCommand,
                    type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon", "RemovePermanentlyIcon")
            })
        {
            Header = type.Name;
            // Unlike the other group, this icon ignores IsFinishesType and is FinishesIconBw for
            // every type.
            IconName = "FinishesIconBw";
        }
    }
}
