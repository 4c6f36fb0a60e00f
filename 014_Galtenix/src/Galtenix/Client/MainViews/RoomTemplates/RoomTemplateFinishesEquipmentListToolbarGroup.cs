/*
 * Builds the toolbar group for a finishes equipment list type on the room templates' occurrence
 * tab. Instead of a direct create button, it shows a single dropdown whose popup content comes
 * from the injected category provider. The dropdown's caption uses the LANG_ADD_OCCURRENCE text
 * and gets an arrow.
 */
using System.ComponentModel.Composition;
using Desktop.Common;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.TemplateOccurrences;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// It is exported under the same interface as the plain group, so both kinds reach the
    /// occurrence tab through one resolver keyed by list type.
    /// </summary>
    [Export(typeof (IRoomTemplateEquipmentListToolbarGroup)),
     PartCreationPolicy(CreationPolicy.NonShared)]
    internal class RoomTemplateFinishesEquipmentListToolbarGroup : ToolbarGroupViewModel,
        IRoomTemplateEquipmentListToolbarGroup
    {
        /// <summary>
        /// The provider is passed as the dropdown's popup, so the choices offered come from it
        /// rather than from a fixed command.
        /// </summary>
        public RoomTemplateFinishesEquipmentListToolbarGroup(Mediator scope,
            EquipmentListType type,
            FinishesEquipmentListCategoryProvider provider)
            : base(new[]
            {
                new ToolbarDropdownButtonViewModel(
                    header: Language.GetLang("LANG_ADD_OCCURRENCE"),
                    largeIconName: "OccurrenceInRoomTemplateIcon", smallIconName: "AddIcon", mediator: scope,
                    popup: provider, addArrowToCaption: true,
                    threadToExecuteOn: CanExecuteThread.UiThread)
                {
                    // The caption is translated once at construction, while the tooltip stays a
                    // language constant name.
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_CREATE_TEMPLATE_OCCURRENCE"
                }
            })
        {
            // As in the plain group, the header is the list type's name, but the icon differs to
            // mark this as a finishes list.
            Header = type.Name;
            // This icon name differs from the plain group's.
            IconName = "FinishesIconBw";
        }
    }
}
