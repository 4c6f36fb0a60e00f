/*
 * Builds the toolbar group for one plain equipment list type on the room templates' occurrence
 * tab. It holds a single large button that runs the injected create-occurrence command, and the
 * group's header is taken from the list type's name.
 */
using System.ComponentModel.Composition;
using Desktop.Common;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.TemplateOccurrences;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// The group of one equipment list type on the room templates' occurrence tab (plain or finishes list).
    /// </summary>
    internal interface IRoomTemplateEquipmentListToolbarGroup : IToolbarGroupViewModel
    {
    }

    /// <summary>
    /// The class is exported under the shared group interface with a non-shared creation policy, so
    /// each import gets a new instance bound to its own list type and command.
    /// </summary>
    [Export(typeof (IRoomTemplateEquipmentListToolbarGroup)),
     PartCreationPolicy(CreationPolicy.NonShared)]
    internal class RoomTemplateEquipmentListToolbarGroup : ToolbarGroupViewModel, IRoomTemplateEquipmentListToolbarGroup
    {
        /// <summary>
        /// The button array is built inline in the base constructor call, so the group has exactly
        /// one button and never changes after construction.
        /// </summary>
        public RoomTemplateEquipmentListToolbarGroup(Mediator scope,
            EquipmentListType type,
            CreateTemplateOccurrenceCommand createOccurrenceCommand)
            : base(new[]
            {
                new ToolbarButtonViewModel(scope, createOccurrenceCommand,
                    icon: "OccurrenceInRoomTemplateIcon", overlay: "AddIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    // The tooltip is set as a language constant name rather than translated text,
                    // unlike the group header below.
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_CREATE_TEMPLATE_OCCURRENCE"
                }
            })
        {
            // The header shows the list type's own name, so two groups for different list types
            // are told apart only by this text.
            Header = type.Name;
            // Both equipment-list group classes set their own group icon, which lets the finishes
            // group look different from this one.
            IconName = "EquipmentListIconBw";
        }
    }
}
