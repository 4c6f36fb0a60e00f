/*
 * Fills a WindowCache with the screen tree described by an IDynCacheSettings: flags, then their
 * groups, group elements and fields. The three parent queries run first, and if any of them fails
 * the cache is returned without anything added. The field query is then read through a reader
 * callback, and inside it flags, groups and elements are built in that order. Each child row finds
 * its parent with First on the parent's key, so every child key must be present among the rows its
 * parent query returned.
 */
using Infrastructure;
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Domain.DynGui
{
    public class DynamicCacheBuilder
    {
        /// <summary>
        /// Settings for the current Build call; BuildFlags reads UsePlacement and
        /// BuildGroupElements reads ContainsElementType from here, so the field is set before
        /// either of them runs.
        /// </summary>
        private IDynCacheSettings queries;

        /// <summary>
        /// Carrega a estrutura de dados das telas dinamicas com base em configurações especificas, 
        /// atenção deve ser dada em caso de alterações nestas configurações,
        /// esta carga é responsavel pela estrutura de dados de mais de uma tela,
        /// por exemplo o uso de 1 dos 4 opções de dados de tela.
        /// </summary>
        public WindowCache Build(WindowCache windowCache, ISqlExecuter executer, IDynCacheSettings cacheSettings)
        {
            queries = cacheSettings;
            // Each query is checked before the next one runs; the first failure returns the cache
            // as it was passed in.
            ISqlEnumerableResult queryFlag = executer.ExecuteQuery(queries.FlagQuery);
            if (!queryFlag.Success)
                return windowCache;
            ISqlEnumerableResult queryGroup = executer.ExecuteQuery(queries.GroupQuery);
            if (!queryGroup.Success)
                return windowCache;
            ISqlEnumerableResult queryGroupElement = executer.ExecuteQuery(queries.GroupElementQuery);
            if (!queryGroupElement.Success)
                return windowCache;
            // The parent lists are built inside the callback in parent-to-child order, because
            // each step searches the list returned by the step before it.
            executer.ExecuteToReader(queries.FieldQuery, (reader) =>
            {
                List<FlagCache> flags = BuildFlags(windowCache, queryFlag);
                List<GroupCache> groups = BuildGroups(flags, queryGroup);
                List<GroupElementCache> groupElements = BuildGroupElements(groups, queryGroupElement);
                BuildFields(groupElements, reader);
            });
            return windowCache;
        }

        /// <summary>
        /// Recebe os campos a serem importados e já disponibilizado em memória da aplicação pela carga dos tipos de tela e equipamento.
        /// </summary>
        private void BuildFields(List<GroupElementCache> groupElements, IDataReader reader)
        {
            List<FieldCache> fields = new List<FieldCache>();
            while (reader.Read())
            {
                string flagNo = reader["flag_no"].FromDbString();
                string groupNo = reader["group_no"].FromDbString();
                string groupElementNo = reader["group_element_no"].FromDbString();
                // The owning element is found by the full flag, group and element key; if the key
                // occurs more than once, the first element in query order wins.
                GroupElementCache groupElementCache = groupElements
                    .First(ge => ge.Group.Flag.FlagNo == flagNo && ge.Group.GroupNo == groupNo && ge.GroupElementNo == groupElementNo);
                object[] dataEnum = ConvertDbObjectArray(reader["data_enum"]);
                object disabledBy = reader["disabled_by"];
                string[] disabledArray;
                // A NULL disabled_by becomes an empty array, so the field never holds null here.
                if (disabledBy == DBNull.Value)
                {
                    disabledArray = new string[0];
                }
                else
                {
                    // The database array is expected as string[] and is trimmed in place, e.g. '
                    // f1 ' becomes 'f1'.
                    disabledArray = (string[])disabledBy;
                    for (int i = 0; i < disabledArray.Length; i++)
                        disabledArray[i] = disabledArray[i].Trim();
                }
                var type = FieldDataTypeHelper.GetFieldDataType((string)reader["type"]);
                // Arguments are positional, so their order follows the FieldCache constructor
                // rather than the column order of FieldQuery; field_label, for example, comes
                // after read_only here.
                FieldCache importedField = new FieldCache(groupElementCache, reader["field_no"].FromDbString(), reader["description"].FromDbString(),
                    type, reader["default_num"].ToInt(), reader["default_logic"].ToBool(), reader["default_char"].FromDbString(), dataEnum, disabledArray,
                    reader["gui_num"].ToInt(), reader["gui_logic"].ToBool(), reader["gui_char"].FromDbString(), reader["is_gui"].ToBool(), reader["read_only"].ToBool(), reader["field_label"].FromDbString(),
                    reader["field_position"].ToInt(), reader["field_label_show"].ToInt(), null, reader["ifc_propertyset_name"].FromDbString(), reader["ifc_property_name"].FromDbString(),
                    reader["width"].ToInt(), reader["height"].ToInt(), reader["owner_alignment"].ToInt(), reader["guid"].FromDbString(), reader["data_type"].ToInt());
                // Attaching the field to its element is what links it into the WindowCache tree.
                groupElementCache.AddField(importedField);
                fields.Add(importedField);
            }
        }

        private List<FlagCache> BuildFlags(WindowCache windowCache, ISqlQueryResult query)
        {
            List<FlagCache> flags = new List<FlagCache>();
            while (!query.EOF)
            {
                FlagCache flagCache = new FlagCache
                (
                    windowCache,
                    query.FieldGetStringByName("name"),
                    query.FieldGetStringByName("flag_no"),
                    query.FieldGetBoolByName("enable"),
                    query.FieldGetIntByName("flag_position"),
                    query.FieldGetStringByName("flag_template")
                );
                // Placement is read only when the settings say the flag table carries that column,
                // as ConsignationOnlyCacheSettings does.
                if (queries.UsePlacement)
                    flagCache.Placement = query.FieldGetStringByName("placement");
                // This runs after Placement is assigned, so loading a flag does not leave it
                // marked as changed.
                flagCache.ResetHasChanged();
                windowCache.AddFlag(flagCache);
                flags.Add(flagCache);
                query.Skip();
            }
            return flags;
        }

        private List<GroupCache> BuildGroups(List<FlagCache> flags, ISqlQueryResult query)
        {
            List<GroupCache> groups = new List<GroupCache>();
            while (!query.EOF)
            {
                string flagNo = query.FieldGetStringByName("flag_no");
                FlagCache flagCache = flags.First(f => f.FlagNo == flagNo);
                // frame is trimmed before the comparison, so 'F ' counts as framed, while null or
                // any other value does not.
                string frameVal = query.FieldGetStringByName("frame");
                GroupCache groupCache = new GroupCache(flagCache,
                    query.FieldGetStringByName("group_no"),
                    frameVal != null && frameVal.Trim() == "F",
                    query.FieldGetStringByName("group_help_text"),
                    query.FieldGetStringByName("group_label"),
                    query.FieldGetIntByName("pos_column"),
                    query.FieldGetIntByName("pos_row"),
                    query.FieldGetStringByName("group_template"));
                flagCache.AddGroup(groupCache);
                groups.Add(groupCache);
                query.Skip();
            }
            return groups;
        }

        private List<GroupElementCache> BuildGroupElements(List<GroupCache> groups, ISqlQueryResult query)
        {
            List<GroupElementCache> groupElements = new List<GroupElementCache>();
            while (!query.EOF)
            {
                string flagNo = query.FieldGetStringByName("flag_no");
                string groupNo = query.FieldGetStringByName("group_no");
                // A group is identified by flag and group number together, so both are compared.
                GroupCache groupCache = groups.First(g => g.Flag.FlagNo == flagNo && g.GroupNo == groupNo);
                GroupElementCache groupElementCache;
                // With element types, only the exact value 'I' gives InstanceOnly and any other
                // value, null included, gives TypeOnly; otherwise the constructor without a type
                // is used.
                if (queries.ContainsElementType)
                {
                    groupElementCache = new GroupElementCache(groupCache,
                    query.FieldGetStringByName("group_element_no"),
                    query.FieldGetStringByName("group_element_label"),
                    query.FieldGetStringByName("group_element_help_text"),
                    query.FieldGetIntByName("group_element_position"),
                    query.FieldGetStringByName("group_element_template"),
                    query.FieldGetIntByName("label_owner_alignment"),
                    query.FieldGetStringByName("element_type") == "I" ? ElementType.InstanceOnly : ElementType.TypeOnly);
                }
                else
                {
	                groupElementCache = new GroupElementCache(groupCache,
		                query.FieldGetStringByName("group_element_no"),
		                query.FieldGetStringByName("group_element_label"),
		                query.FieldGetStringByName("group_element_help_text"),
		                query.FieldGetIntByName("group_element_position"),
		                query.FieldGetStringByName("group_element_template"),
		                query.FieldGetIntByName("label_owner_alignment"));
				}
                groupCache.AddGroupElement(groupElementCache);
                groupElements.Add(groupElementCache);
                query.Skip();
            }
            return groupElements;
        }

        /// <summary>
        /// Converte o tipo objeto do Plga para um array valido no GUI Designer, 
        /// onde é preservado e mantido o enumerador interno e exibido o valor correspondente (label) ao selecionar no campo combo.
        /// </summary>
        private object[] ConvertDbObjectArray(object dbObjectArray)
        {
            // A NULL data_enum yields an empty string array.
            if (dbObjectArray == DBNull.Value)
            {
                return new string[0];
            }
            else if (dbObjectArray.GetType() == typeof(string[]))
            {
                var array = (string[])dbObjectArray;
                for (int i = 0; i < array.Length; i++)
                    array[i] = array[i].Trim();
                return array;
            }
            else if (dbObjectArray.GetType() == typeof(string[,]))
            {
                //bidimensional array 2x2 to array variant
                var array = (string[,])dbObjectArray;
                // Each row becomes a two-item object array of its trimmed first and second
                // columns, e.g. {{'1', ' Open'}, {'2', 'Closed '}} gives [['1', 'Open'], ['2',
                // 'Closed']]; further columns are not read.
                object[] result = new object[array.GetLength(0)];
                for (int i = 0; i < array.GetLength(0); i++)
                {
                    result[i] = new object[] { array[i, 0].Trim(), array[i, 1].Trim() };
                }
                return result;
            }
            // Any other runtime type, such as a numeric array, also yields an empty array.
            return new string[0];
        }
    }
}
