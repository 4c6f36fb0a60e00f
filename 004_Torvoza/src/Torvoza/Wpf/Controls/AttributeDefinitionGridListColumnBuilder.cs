/*
 * Builds grid column definitions from attribute definitions, keyed by each attribute's StringId,
 * and lets callers mark some columns as shown by default. The public constructor loads every
 * attribute the manager returns. Create gives a builder with no columns, so callers choose which
 * attribute sets to add, possibly over several calls with item paths and group names.
 * SetDefaultColumn and GetCurrentAttributes only work on columns already added, and the collected
 * definitions leave through ColumnDefinitions or GetColumnDefinitions.
 */
using Torvoza.Galtenix.Classes.Item;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Wpf.Controls
{
    public class AttributeDefinitionGridListColumnBuilder
    {
        private Torvoza.Galtenix.Classes.Item.IDbAttributeManager attManager;
        /// <summary>
        /// Keyed by attribute StringId; the same key later finds the column in SetDefaultColumn and
        /// the attribute in GetCurrentAttributes.
        /// </summary>
        private readonly Dictionary<string, GridListColumnDefinition> columns = new Dictionary<string, GridListColumnDefinition>();

        public IEnumerable<GridListColumnDefinition> ColumnDefinitions => columns.Values;

        public AttributeDefinitionGridListColumnBuilder(Galtenix.Classes.Item.IDbAttributeManager attManager)
            
        {
            this.attManager = attManager;
            AddAvailableColumns(this.attManager.GetAllAttributeDefinitions());
        }

        private AttributeDefinitionGridListColumnBuilder()
        {
           
        }

        public static AttributeDefinitionGridListColumnBuilder Create(Torvoza.Galtenix.Classes.Item.IDbAttributeManager attManager)
        {
            // The private constructor loads no attributes, so this builder stays empty until
            // AddAvailableColumns is called.
            return new AttributeDefinitionGridListColumnBuilder() { attManager = attManager};
        }

        public GridListViewColumnDefinitionCollection GetColumnDefinitions()
        {
            return new GridListViewColumnDefinitionCollection(columns.Values);
        }

        public List<DbAttributeDefinition> GetCurrentAttributes()
        {
            // Maps each included column back to its attribute through the manager, in the
            // dictionary's enumeration order.
            return
                columns.Where(e => e.Value.IsIncluded).Select(e => attManager.GetAttributeDefinition(e.Key)).ToList();
        }

        public void SetDefaultColumn(string columnId, int? width = null)
        {
           
            // An id that was never added throws KeyNotFoundException from the indexer.
            var column = columns[columnId];
            column.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
            if (width != null)
            {
                column.DefaultWidth = width.Value;
            }
            // Position is the count of included columns, taken after the include option changes,
            // so the order of calls decides placement.
            column.DefaultPosition = columns.Values.Count((c) => c.IsIncluded);
        }

        public void AddAvailableColumns(IEnumerable<AttributeDefinition> attributes, string itemPath = null, string groupName = null, string groupNamePrefix = null)
        {
            foreach (var attribute in attributes)
            {
                // Foreign-key attributes get no column.
                if (attribute.AttributeType.UnitType == AttributeUnitType.ForeignKeyID)
                {
                    continue;
                }

                ListViewColumnDataFormat dataFormat;
                int width;

                switch (attribute.AttributeType.StorageType)
                {
                    case AttributeStorageType.Int:
                        dataFormat = ListViewColumnDataFormat.Integer;
                        width = 60;
                        break;
                    case AttributeStorageType.Decimal:
                        dataFormat = ListViewColumnDataFormat.Numeric;
                        width = 60;
                        break;
                    case AttributeStorageType.Boolean:
                        dataFormat = ListViewColumnDataFormat.Boolean;
                        width = 40;
                        break;
                    default:
                        dataFormat = ListViewColumnDataFormat.Text;
                        width = 100;
                        break;
                }

                // Every new column starts optional and off until SetDefaultColumn turns it on; Int
                // and Decimal get width 60, Boolean 40, and any other storage type 100.
                var columnDefinition = new GridListColumnDefinition("GetValue", attribute.StringId, attribute.Label, dataFormat, width, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF, itemPath);

                // An explicit groupName wins, then the prefix joined to the attribute's group
                // label, e.g. prefix "Parent" with label "Size" gives "Parent: Size", else the
                // label alone.
                if (groupName != null)
                {
                    columnDefinition.GroupName = groupName;
                }
                else if (groupNamePrefix != null)
                {
                    columnDefinition.GroupName = groupNamePrefix + ": " + attribute.GroupLabel;
                }
                else
                {
                    columnDefinition.GroupName = attribute.GroupLabel;
                }

                // Add throws ArgumentException for a StringId already present, e.g. when the same
                // attribute set is added twice.
                columns.Add(attribute.StringId, columnDefinition);
            }
        }


    }
}
