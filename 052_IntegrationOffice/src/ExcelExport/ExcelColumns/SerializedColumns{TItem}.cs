/*
 * Parses serialized column definitions into export columns for one item type, using a column
 * builder injected through the constructor. Definitions follow the same format as the static
 * SerializedColumns. A type letter comes before the first '|', followed by an attribute string id,
 * a composite template with '°'-separated children, or a fixed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Integration.Office.ExcelExport.ExcelColumns
{
    public class SerializedColumns<TItem> : ISerializedColumns where TItem : DbParametricItem, new()
    {
        private readonly ItemPropertyMapperExcelColumnBuilder<TItem> builder;

        public SerializedColumns(ItemPropertyMapperExcelColumnBuilder<TItem> builder)
        {
            this.builder = builder;
        }

        public IList<IExcelColumn> FromString(string[] columns)
        {
            var result = new List<IExcelColumn>();
            // Null or empty input gives null; otherwise the result is a list, possibly empty.
            if (columns == null || !columns.Any())
            {
                return null;
            }

            foreach (var col in columns)
            {
                try
                {
                    // An exception from one definition, such as Aggregate failing on a definition
                    // without '|', drops only that definition.
                    var column = GetColumn(col, builder);
                    if (column != null)
                    {
                        result.Add(column);
                    }
                }
                catch (Exception)
                {
                }
            }

            return result.IgnoreNulls().ToList();
        }

        public IExcelColumn GetColumn(string definition, IExcelColumnBuilder columnBuilder)
        {
            if (string.IsNullOrEmpty(definition)) return null;

            var id = definition.Split('|').First();
            var rest = definition.Split('|').Skip(1).Aggregate((x1, x2) => x1 + "|" + x2);

            switch (id)
            {
                case "s":
                    // excel column

                    var columnDef = columnBuilder.GetAttributeDescriptorForColumnId(rest);
                    if (columnDef != null)
                    {
                        return new ExcelColumn(columnDef);
                    }

                    return null;

                case "c":
                    // composite column

                    var format = rest.Split(':').First();
                    // The template is the text before the first ':'; a rest with no ':' makes
                    // Aggregate throw, and FromString catches that.
                    var all = rest.Split(':').Skip(1).Aggregate((x1, x2) => x1 + ":" + x2);

                    var columns = string.IsNullOrEmpty(all)
                        ? new List<IExcelColumn>()
                        : all.Split('°').Select(x => GetColumn(x, columnBuilder)).IgnoreNulls().ToList();


                    // Children that fail to resolve are filtered out, and a composite left with
                    // none returns null.
                    if (columns.Any()) return new CompositeExcelColumn(columns, format);

                    return null;

                case "f":
                    // fixed value column

                    return new FixedValueExcelColumn(rest);
            }

            // Any other type letter yields null.
            return null;
        }
    }
}
