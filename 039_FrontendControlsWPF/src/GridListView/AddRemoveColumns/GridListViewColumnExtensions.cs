/*
 * Extension methods that convert grid column definitions into attribute-picker objects: underlying
 * attribute definitions, or GridCustomAttribute instances built from each column's settings.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public static class GridListViewColumnExtensions
    {
        public static IEnumerable< AttributeDefinition > ToAttributeDefinitions( this IEnumerable< IGridListViewColumnDefinition > columns )
        {
            // The hard cast throws InvalidCastException if any column is not an
            // AttributeGridListViewColumnDefinition, and ToList makes that happen immediately;
            // GetAttributeDefinitionsFrom filters such columns out instead.
            return columns.Select( gridListViewColumnDefinition => ( (AttributeGridListViewColumnDefinition)gridListViewColumnDefinition ).AttributeDefinition ).ToList();
        }

        public static IEnumerable< AttributeDefinition > GetAttributeDefinitionsFrom( this IEnumerable< IGridListViewColumnDefinition > columns )
        {
            return columns.OfType< AttributeGridListViewColumnDefinition >().Select( col => col.AttributeDefinition ).AsList();
        }

        public static IEnumerable< IGridCustomAttribute > ToCustomAttributes( this IEnumerable< IGridListViewColumnDefinition > columns )
        {
            return columns.Select( col => col.ToCustomAttribute() ).AsList();
        }

        public static IGridCustomAttribute ToCustomAttribute( this IGridListViewColumnDefinition columnDefinition )
        {
            // IncludeOption is translated through ColumnIncludeOptionMap, whose indexer throws
            // KeyNotFoundException for an unmapped option. Width comes from the column's current
            // width rather than a default, and the read-only override is always No.
            return new GridCustomAttribute( ColumnIncludeOptionMap.Instance.Mapping[ columnDefinition.IncludeOption ], columnDefinition.DefaultPosition, columnDefinition.StringId, columnDefinition.Label, columnDefinition.GroupName, columnDefinition.HelpText, columnDefinition.DataFormat, columnDefinition.CurrentWidth, IsReadOnlyOverride.No );
        }
    }
}
