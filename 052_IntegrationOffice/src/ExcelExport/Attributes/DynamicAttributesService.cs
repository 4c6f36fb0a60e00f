/*
 * Loads dynamic attribute values for a set of item ids from a related values table and groups them
 * by row id. GetDynamicValues builds one SELECT against article_data or rfp_values, chosen by
 * whether the data source targets Article, and filters on T's key column. It then walks the
 * configured dynamic attributes in order. For each attribute it picks the result rows whose field
 * identifier matches and wraps each one as a DynamicDataColumn under that row's id.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Office.ExcelExport.Attributes
{
    public class DynamicAttributesService<T> where T : DbParametricItem, new()
    {
        private readonly ExcelExportDataSource relatedDataSource;
        private readonly IList<RelatedDbAttributeDefinitionProxy> dynAttributes;
        private readonly ISqlExecuter sqlExecuter;

        public DynamicAttributesService(
            ExcelExportDataSource relatedDataSource,
            IList<RelatedDbAttributeDefinitionProxy> dynAttributes,
            ISqlExecuter sqlExecuter)
        {
            this.relatedDataSource = relatedDataSource;
            this.dynAttributes = dynAttributes;
            this.sqlExecuter = sqlExecuter;
        }

        private string DynDataTable
        {
            get
            {
                if (relatedDataSource.TargetType == typeof(Article))
                {
                    return "article_data";
                }

                return "rfp_values";
            }
        }

        private string RowId
        {
            get
            {
                if (relatedDataSource.TargetType == typeof(Article))
                {
                    return "article_id";
                }

                return "id";
            }
        }

        public IDictionary<string, IList<DynamicDataColumn>> GetDynamicValues(IList<string> ids)
        {
            // performs sql query on the related dynamic data table
            var template = "SELECT * FROM {0} data WHERE {1} IN ({2})";

            // Single throws unless T's mapper has exactly one key value attribute; that
            // attribute's database name is the column the id list is matched against.
            var keyColumn =
                ((DbValueAttributeDefinition)
                    (((IDbItemMapper) DbItemMapperManager.GetInstance<T>()).ValueAttributes).OfType<DbValueAttributeDefinition>().Single(x => x.IsKey));
            // Each id is wrapped in single quotes with embedded quotes doubled, and null becomes
            // an empty string, e.g. [A1, O'B] gives 'A1','O''B'. An empty id list makes Aggregate
            // throw InvalidOperationException.
            var quotedIds = ids.Select(x => "'" + (x ?? string.Empty).Replace("'", "''") + "'");
            var query = template.FormatWith(DynDataTable, keyColumn.DbAttribName, quotedIds.Aggregate((s, x) => s + "," + x));

            ISqlEnumerableResult rows = sqlExecuter.ExecuteQuery(query);

            var rowData = new Dictionary<string, IList<DynamicDataColumn>>();

            // Attributes drive the outer loop, so each id's list follows dynAttributes order, and
            // the whole result set is scanned once per attribute.
            foreach (var k in dynAttributes)
            {
                foreach (var row in RowsForColumn(rows, k))
                {
                    // Grouping uses the RowId column (article_id or id), not the key column the
                    // query filtered on.
                    var rowId = row[RowId].ToString();
                    if (!rowData.ContainsKey(rowId))
                    {
                        rowData.Add(rowId, new List<DynamicDataColumn>());
                    }

                    rowData[rowId].Add(new DynamicDataColumn(k, row));
                }    
            }

            return rowData;
        }

        private IEnumerable<DataRow> RowsForColumn(ISqlEnumerableResult table, RelatedDbAttributeDefinitionProxy dynAttribute)
        {
            var rowsForColumn = new List<DataRow>();
            foreach (var row in table)
            {
                if (DynFieldIdentifier.FromRow(row).Equals(DynFieldIdentifier.FromAttribute(dynAttribute)))
                {
                    rowsForColumn.Add(row);
                }
            }

            return rowsForColumn;
        }
    }
}
