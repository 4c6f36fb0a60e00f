/*
 * Extends IMenuItemProvider with a settable source equipment list view model and a method that
 * builds context menu item view models.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public interface IEquipmentListMenuItemsProvider : IMenuItemProvider
    {
        IEquipmentListViewModel Source { get; set; }
        IEnumerable<ContextMenuItemViewModel> BuildContextMenu();
    }
}
