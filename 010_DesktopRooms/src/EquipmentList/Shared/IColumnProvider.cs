/*
 * Supplies grid column data: the attribute definitions behind the current columns, the column
 * manager, and the column used for default sorting.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public interface IColumnProvider
    {
        IEnumerable<AttributeDefinition> CurrentColumnAttributeDefinitions { get; }
        IColumnManager ColumnDefinitionsManager { get; }
        IGridListViewColumnDefinition DefaultSortColumn { get; }
    }
}
