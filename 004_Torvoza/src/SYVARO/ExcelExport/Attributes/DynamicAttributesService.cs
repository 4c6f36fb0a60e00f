/*
 * Loads the dynamic attribute values of items of type T in one query and groups them by item id.
 * Rows from the data table are matched to each requested attribute definition through
 * DynFieldIdentifier, and each match becomes a DynamicDataColumn. Which table and id column are
 * used depends on whether the data source targets articles.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

using Domain;

namespace SYVARO.ExcelExport.Attributes
{
    public class DynamicAttributesService<T> where T : DbParametricItem, new()
    {
        private readonly SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportDataSource relatedDataSource;
        private readonly IList<RelatedDbAttributeDefinitionProxy> dynAttributes;
        public DynamicAttributesService(SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportDataSource relatedDataSource, IList<RelatedDbAttributeDefinitionProxy> dynAttributes)
        {
            this.relatedDataSource = relatedDataSource;
            this.dynAttributes = dynAttributes;
        }

        private string DynDataTable
        {
            get
            {
                if (relatedDataSource.TargetType == typeof(Article)) return "article_data";
                return "rfp_values";
            }
        }

        private string RowId
        {
            get
            {
                if (relatedDataSource.TargetType == typeof (Article)) return "article_id";
                return "id";
            }
        }

        public IDictionary<string, IList<DynamicDataColumn>> GetDynamicValues(IList<string> ids)
        {
            const string sql = "SELECT * FROM {0} data WHERE {1} IN ({2})";

            // The key column comes from T's mapper; Single throws unless exactly one value
            // attribute is marked as key.
            DbValueAttributeDefinition itemKeyAttribute = ((IDbItemMapper) DbItemMapperManager.GetInstance<T>()).ValueAttributes.OfType<DbValueAttributeDefinition>().Single(x => x.IsKey);

            // Each id is quoted by QuoteLiteral and the quoted ids are joined with commas. The ids
            // list must not be empty, because Aggregate without a seed throws on an empty
            // sequence.
            DataTable result = CSQLQuery.ExecuteQuery(sql.FormatWith(DynDataTable, itemKeyAttribute.DbAttribName, ids.Select(QuoteLiteral).Aggregate((s, x) => s + "," + x))).GetResultTable();

            Dictionary<string, IList<DynamicDataColumn>> values = new Dictionary<string, IList<DynamicDataColumn>>();
            foreach (var attribute in dynAttributes)
            {
                foreach (var row in RowsForColumn(result, attribute))
                {
                    // Results are keyed by the RowId column, which is "article_id" for articles
                    // and "id" otherwise.
                    string id = row[RowId].ToString();
                    if(!values.ContainsKey(id)) values.Add(id, new List<DynamicDataColumn>());

                    values[id].Add(new DynamicDataColumn(attribute, row));
                }
            }

            return values;
        }

        /// <summary>
        /// Wraps a value in single quotes and doubles any quote inside it, so a'b becomes 'a''b';
        /// null becomes ''.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Every row is scanned once per attribute, so the cost grows with rows times attributes.
        /// If an attribute's id cannot be parsed, FromAttribute gives null, Equals(null) is false,
        /// and no rows match.
        /// </summary>
        private IEnumerable<DataRow> RowsForColumn(DataTable table, RelatedDbAttributeDefinitionProxy dynAttribute)
        {
            List<DataRow> list = new List<DataRow>();
            
            foreach (DataRow row in table.Rows)
            {
                if (DynFieldIdentifier.FromRow(row).Equals(DynFieldIdentifier.FromAttribute(dynAttribute)))
                {
                    list.Add(row);
                }
            }

            return list;
        }
    }
}
