/*
 * Exposes every level of the room_function_structure tree as id, number and name attributes for a
 * room. CreateSubSelectQuery builds a UNION ALL with one branch per level. Each branch starts at
 * root rows (parent IS NULL) and descends one LEFT JOIN on parent per level, so branch i yields
 * the nodes at depth i together with all their ancestors. CreateAttributes wraps that query as the
 * subquery function_levels, joined on its id column, and assigns the same FROM part to every
 * attribute it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public class FunctionalLocationAttributeBuilder
    {
        /// <summary>
        /// Serves as the table name and as the base of the per-level aliases and column names, such
        /// as room_function_structure_0 and room_function_structure_0_no.
        /// </summary>
        private const string ColumnPrefix = "room_function_structure";
        /// <summary>
        /// Alias of the UNION subquery; every attribute's select path is qualified with it.
        /// </summary>
        private const string SubSelectAlias = "function_levels";
        /// <summary>
        /// Returns three attributes per level, in the order number, name, id. An empty list gives
        /// an empty result.
        /// </summary>
        public IEnumerable<AttributeDefinition> CreateAttributes(IList<RoomFunctionStructureName> roomLevelNames)
        {
            List<DbExternalSelectAttributeDefinition> attr = new List<DbExternalSelectAttributeDefinition>();

            // The query depends only on the number of levels; the level names only label the
            // attributes.
            string lvl_Query = CreateSubSelectQuery(roomLevelNames);

            for (int i = 0; i < roomLevelNames.Count; i++)
            {
                RoomFunctionStructureName level = roomLevelNames[i];
                // For i = 1 this gives room_function_structure_1_name, _1_no and _1_id, which must
                // match the aliases that CreateSubSelect emits.
                string keyName = String.Format("{0}_{1}", ColumnPrefix, i);
                string colName = keyName + "_name";
                string colNo = keyName + "_no";
                string colId = keyName + "_id";

                // The label is the level name plus a suffix, and the id column is typed as integer
                // storage.
                DbExternalSelectAttributeDefinition attrId =
                    new DbExternalSelectAttributeDefinition($"{level.Name} (Id)", SubSelectAlias + "." + colId,
                        colId, new AttributeType(AttributeStorageType.INTEGER, AttributeDataType.Int));

                DbExternalSelectAttributeDefinition attrNo = new DbExternalSelectAttributeDefinition(
                        $"{level.Name} ({Language.GetLang("LANG_NO")})", SubSelectAlias + "." + colNo, colNo,
                        new AttributeType(AttributeDataType.Text));

                DbExternalSelectAttributeDefinition attrName = new DbExternalSelectAttributeDefinition(
                    $"{level.Name} ({Language.GetLang("LANG_NAME")})", SubSelectAlias + "." + colName, colName,
                    new AttributeType(AttributeDataType.Text));

                attr.Add(attrNo);
                attr.Add(attrName);
                attr.Add(attrId);
            }

            // The subquery's id is the id of the deepest node in each branch, so a structure row
            // matches exactly one branch row.
            string fromPath = "(" + lvl_Query + ") " + SubSelectAlias + " On (" + ColumnPrefix + ".id = " +
                              SubSelectAlias + ".id)";

            // If there are no levels, the list is empty and no FROM part is used.
            attr.ForEach(a => a.FromPart = fromPath);
            return attr.Cast<AttributeDefinition>().ToList();
        }
        /// <summary>
        /// With two levels, the second branch reads FROM room_function_structure
        /// room_function_structure_0 LEFT JOIN room_function_structure room_function_structure_1 ON
        /// (room_function_structure_0.id = room_function_structure_1.parent) WHERE
        /// room_function_structure_0.parent IS NULL AND room_function_structure_1.id IS NOT NULL.
        /// </summary>
        private string CreateSubSelectQuery(IList<RoomFunctionStructureName> roomLevelNames)
        {
            int maxLevels = roomLevelNames.Count;
            string[] subSelect = new string[maxLevels];
            string[] from = new string[maxLevels];
            string[] where = new string[maxLevels];
            for (int i = 0; i < maxLevels; i++)
            {
                // create sub select query of current level
                string s = CreateSubSelect(i, maxLevels);
                subSelect[i] = s;

                string add_from = String.Format("{0} {1}_{2}", ColumnPrefix, ColumnPrefix, i);
                // The root condition is in every branch, so each path starts at a top-level node.
                string add_where = "WHERE " + ColumnPrefix + "_0.parent IS NULL";
                // building froms of the query for the current level

                if (i == 0)
                {
                    from[i] = String.Format("FROM {0} {1}_{2} ", ColumnPrefix, ColumnPrefix, i);
                }
                else
                {
                    // Copies the previous level's FROM and adds one more join, so from[i] holds i
                    // joins.
                    from[i] = from[i - 1];
                    from[i] += String.Format("LEFT JOIN {0} ON ({1}_{2}.id = {1}_{3}.parent) ", add_from, ColumnPrefix,
                        i - 1, i);
                    // Drops paths that end before depth i, so branch i yields only nodes that are
                    // exactly at depth i.
                    add_where += String.Format(" AND {0}_{1}.id IS NOT NULL", ColumnPrefix, i);
                }
                where[i] = add_where;
            }
            StringBuilder lvl_Query = new StringBuilder();

            for (int i = 0; i <= maxLevels-1; i++)
            {
                if (i > 0)
                {
                    // UNION ALL needs the same columns in each branch, and CreateSubSelect
                    // provides them by padding the levels below the current one.
                    lvl_Query.Append(" \nUNION ALL\n ");
                }
                lvl_Query.Append(subSelect[i]);
                lvl_Query.Append(from[i]);
                lvl_Query.Append(where[i]);
            }
            return lvl_Query.ToString();
        }
        /// <summary>
        /// Selects id, trimmed no and name for levels 0 to currentLevel. Deeper levels get NULL and
        /// empty strings, so every branch has 3 * levelCount + 1 columns.
        /// </summary>
        private string CreateSubSelect(int currentLevel, int levelCount)
        {
            StringBuilder query = new StringBuilder("SELECT ");
            for (int i = 0; i < levelCount; i++)
            {
                string cLevel = String.Format("{0}_{1}", ColumnPrefix, i);
                if (i <= currentLevel)
                {
                    query.Append(cLevel + ".id AS " + cLevel + "_id, ");
                    query.Append("trim(" + cLevel + ".no) AS " + cLevel + "_no, ");
                    query.Append(cLevel + ".name AS " + cLevel + "_name, ");
                }
                else
                {
                    // The PostgreSQL cast gives the padded id column the integer type of the real
                    // id columns, which the UNION needs.
                    query.Append("NULL::integer AS " + cLevel + "_id, ");
                    query.Append("'' AS " + cLevel + "_no, ");
                    query.Append("'' AS " + cLevel + "_name, ");
                }
            }
            // The trailing id is the current level's node id, which the outer join matches.
            query.Append(String.Format("{0}_{1}.id AS id ", ColumnPrefix, currentLevel));
            return query.ToString();
        }

        
    }
}
