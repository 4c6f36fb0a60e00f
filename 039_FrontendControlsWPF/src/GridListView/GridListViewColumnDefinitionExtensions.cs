/*
 * Turns column definitions into default layout entries, one per non-null definition. Each entry
 * keeps the definition's string id and default position.
 */
using System.Collections.Generic;
using System.Linq;

namespace Frontend.Controls.WPF.GridListView
{
    public static class GridListViewColumnDefinitionExtensions
    {
        public static IEnumerable<IDefaultGridListViewColumnInfo> ToDefaultColumnInfo(this IEnumerable<IGridListViewColumnDefinition> definitions)
        {
            var infos = new List<IDefaultGridListViewColumnInfo>();

            foreach (var columnDefinition in definitions)
            {
                // A null definition is skipped; the valid definitions still get their layout.
                if (columnDefinition == null)
                {
                    continue;
                }

                // Width and inclusion come from ColumnDefaultValues, not from the definition, and
                // no custom template is attached.
                var defaultInfo = new DefaultGridListViewColumnInfo(columnDefinition.StringId, columnDefinition.DefaultPosition,
                    ColumnDefaultValues.DefaultWidth, null, ColumnDefaultValues.InclusionState);

                infos.Add(defaultInfo);
            }

            return infos;
        }
    }
}
