/*
 * Saves an in-memory window layout to database tables whose names a subclass supplies, and tidies
 * the data rows that depend on that layout. The layout is a tree: flags hold groups, groups hold
 * group elements, and group elements hold fields. Save walks the tree from the top: SaveFlag, then
 * SaveGroup, then SaveGroupElement, then SaveFields and SaveField. Each level writes its own row
 * before its children, so that numbers generated for a parent are already set when the children's
 * inserts read them. Each node is inserted, deleted or updated according to its IsNew, IsDeleted
 * and HasChanged flags, and a delete first goes through CheckDependantValues, which may ask the
 * user before removing dependent data. Field value changes queued by AddDependantObject are
 * applied only at the end of a Save that succeeds, and the queue is then cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.Data;

namespace Torvoza.Galtenix.DynGui.Manager
{
    using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
    /// <summary>
    /// Base class for the manager of one dynamic window. Subclasses set Name, DrawTab, the relation
    /// names and DataDependantTables, and provide the settings and cache access.
    /// </summary>
    public abstract class DynamicCacheManager
    {
        /// <summary>
        /// Queue of old and new field values recorded by AddDependantObject. Save reads it and then
        /// empties it.
        /// </summary>
        private readonly List<DependantObject> dependantObjects;

        protected DynamicCacheManager()
        {
            dependantObjects = new List<DependantObject>();
            // An empty array means there are no dependant tables, so IsDependant,
            // CheckDependantValues and the delete and update helpers all return early.
            DataDependantTables = new string[0];
        }

        /// <summary>
        /// Save calls this without a null check, so it must be assigned before Save is used.
        /// </summary>
        public EnableDisableManager EnableDisableManager { get; set; }

        /// <summary>
        /// When true, flag inserts and updates also write the placement column, with one extra
        /// parameter.
        /// </summary>
        public bool UsePlacement { get; set; }

        /// <summary>
        /// When true, group element inserts and updates also write the element_type column.
        /// </summary>
        public bool ContainsElementType { get; set; }

        /// <summary>
        /// Tables holding data rows keyed by flag_no, group_no, group_element_no and field_no. The
        /// value helpers also match on their text_data column.
        /// </summary>
        protected string[] DataDependantTables { get; set; }

        protected bool DrawTab { get; set; }

        /// <summary>
        /// The relation names are pasted straight into the SQL text built by the Save methods, so
        /// they must be valid table names.
        /// </summary>
        protected string FieldRelation { get; set; }

        protected string FlagRelation { get; set; }

        protected string GroupRelation { get; set; }

        protected string GroupElementRelation { get; set; }

        /// <summary>
        ///     The name of the window.
        /// </summary>
        protected string Name { get; set; }

        /// <summary>
        /// Not read by any method in this class.
        /// </summary>
        protected bool PlacementNotNull { get; set; }

        public abstract string ConfirmSavingCacheMessage { get; }

        public abstract IDynCacheSettings Settings { get; }

        public abstract WindowCache GetCache(BaseAppData appData);

        public abstract void InvalidateCache(BaseAppData appData);

        /// <summary>
        /// Only queues the change; the database is not touched until Save. When Save runs, an empty
        /// or null newValue deletes the rows that hold oldValue, and any other value renames them.
        /// </summary>
        public void AddDependantObject(FieldCache field, string oldValue, string newValue)
        {
            dependantObjects.Add(new DependantObject(field, oldValue, newValue));
        }

        /// <summary>
        ///     Gets all fields in a window cache whose data enum has changed.
        /// </summary>
        /// <param name="windowCache">window cache</param>
        /// <returns>Fields where the data enum has been changed</returns>
        public IList<FieldCache> GetAllFieldsWithDataEnumChanges(WindowCache windowCache)
        {
            // Walks all four levels of the tree and keeps every field whose OldDataEnum is set,
            // whether or not the field or its parents are marked deleted.
            return (from flag in windowCache.Flags
                    from @group in flag.Groups
                    from groupElement in @group.GroupElements
                    from @field in groupElement.Fields
                    where @field.OldDataEnum != null
                    select @field).ToList();
        }

        /// <summary>
        ///     Builds a window cache.
        /// </summary>
        /// <param name="connection">The DB connection.</param>
        /// <returns>The built window cache.</returns>
        public WindowCache Build(cSQLConnection connection)
        {
            // Starts from an empty WindowCache that carries Name and DrawTab. DynamicCacheBuilder
            // then fills it using Settings and a SqlExecuter created with ErrorHandling.UI.
            var windowCache = new WindowCache(Name, DrawTab);
            var cacheBuilder = new DynamicCacheBuilder();
            return cacheBuilder.Build(windowCache, new SqlExecuter(ErrorHandling.UI), Settings);
        }

        /// <summary>
        ///     Checks if the window cache has any children with changes.
        /// </summary>
        /// <param name="windowCache">The window cache which children should be checked for changes,</param>
        /// <returns>True if any child had changes, otherwise false.</returns>
        public bool HasAnyChildrenChanged(WindowCache windowCache)
        {
            // Checks depth first and returns at the first changed flag, group, group element or
            // field. The WindowCache's own state is not checked.
            foreach (FlagCache flag in windowCache.Flags)
            {
                if (flag.HasChanged)
                {
                    return true;
                }
                foreach (GroupCache group in flag.Groups)
                {
                    if (group.HasChanged)
                    {
                        return true;
                    }
                    foreach (GroupElementCache groupElement in group.GroupElements)
                    {
                        if (groupElement.HasChanged)
                        {
                            return true;
                        }
                        if (groupElement.Fields.Any(field => field.HasChanged))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether any dependant table has rows for this field. All tables are counted in
        /// one scalar query. With two tables the text becomes "SELECT 0 + (SELECT count(*) FROM A
        /// WHERE …) + (SELECT count(*) FROM B WHERE …)", with eight parameters: four per table, in
        /// placeholder order.
        /// </summary>
        public bool IsDependant(FieldCache field, cSQLConnection connection)
        {
            // Without dependant tables no query is run and the field counts as not dependant.
            if (DataDependantTables.Length == 0)
            {
                return false;
            }
            var parms = new List<string>();
            string query = "SELECT 0";
            foreach (string table in DataDependantTables)
            {
                query += " + (SELECT count(*) FROM " + table +
                         " WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=?) ";
                parms.Add(field.FlagNo);
                parms.Add(field.GroupNo);
                parms.Add(field.GroupElementNo);
                parms.Add(field.FieldNo);
            }
            // Copies the collected strings into the object array that ExecuteQuery takes.
            var parameters = new object[parms.Count];
            for (int i = 0; i < parms.Count; i++)
            {
                parameters[i] = parms[i];
            }
            var csqlQuery = CSQLQuery.ExecuteQuery(query, parameters);
            // A failed query is reported as "not dependant" rather than as an error.
            if (!csqlQuery.Success)
            {
                csqlQuery.Close();
                return false;
            }
            // The query returns one computed column, the summed count.
            int i1 = csqlQuery.FieldGetInt(1);
            csqlQuery.Close();
            return i1 > 0;
        }

        /// <summary>
        /// Returns false at the first failure or user refusal. Work done before that point is not
        /// undone by this method.
        /// </summary>
        public bool Save(WindowCache windowCache, cSQLConnection connection)
        {
            // Any stops at the first flag whose save fails, so later flags are not attempted.
            if (windowCache.Flags.Any(f => !SaveFlag(f)))
            {
                return false;
            }
            // Deleted flags are dropped from the cache only after their rows have been handled. A
            // flag whose deletion the user declined has had IsDeleted reset, so it stays.
            windowCache.RemoveDeletedFlags();

            // When this returns true, the tree is saved a second time. Nodes whose flags were
            // reset in the first pass are rewritten only if they were marked again in between.
            if (EnableDisableManager.UpdateEnableDisabledByValues())
            {
                if (windowCache.Flags.Any(flag => !SaveFlag(flag)))
                {
                    return false;
                }
            }

            // Queued value changes are applied only after the layout has saved. An earlier return
            // of false leaves the queue in place for the next Save.
            if (dependantObjects != null && dependantObjects.Count > 0)
            {
                foreach (DependantObject dependantObject in dependantObjects)
                {
                    // An empty new value means the value was removed, so the matching dependent
                    // rows are deleted instead of renamed.
                    if (string.IsNullOrEmpty(dependantObject.NewValue))
                    {
                        DeleteDependantValues(dependantObject.Field, dependantObject.OldValue);
                    }
                    else
                    {
                        UpdateDependantValues(dependantObject.Field, dependantObject.OldValue,
                            dependantObject.NewValue);
                    }
                }
                // The queue is cleared even if some statements failed, because the delete and
                // update helpers do not report failures.
                dependantObjects.Clear();
            }
            return true;
        }

        private bool SaveField(FieldCache field)
        {
            // The new field_no is worked out in SQL as the highest number in the same group
            // element plus one, or '10' if there is none. For example, existing numbers 10 and 11
            // give 12. The three key values at the start of the parameter list feed this subquery.
            // RETURNING sends back the generated number and guid.
            var insertFieldQuery = String.Format(
                "INSERT INTO {0} (field_no, group_element_no, group_no, flag_no, description, type, default_num,"
                +
                " default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, read_only, field_label, field_position, field_label_show, ifc_propertyset_name, ifc_property_name, width, height,"
                + " owner_alignment, guid, data_type)" +
                " VALUES ((SELECT COALESCE((SELECT Max(field_no)::integer + 1 FROM {1} WHERE group_element_no=? AND group_no=? AND flag_no=?), '10'))," +
                " ?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,? )" +
                " RETURNING field_no, guid",
                FieldRelation, FieldRelation);
            var updateFieldQuery = String.Format(
                "UPDATE {0} SET description=?, type=?, default_num=?, default_logic=?, default_char=?, data_enum=?, " +
                "disabled_by=?, gui_num=?, gui_logic=?, gui_char=?, is_gui=?, read_only=?, field_label=?, field_position=?, field_label_show=?, ifc_propertyset_name=?, ifc_property_name =?, width=?, height=?, owner_alignment=?, guid=?, data_type=?" +
                " WHERE field_no=? AND group_element_no=? AND group_no=? AND flag_no=?", FieldRelation);
            var deleteFieldQuery = String.Format(
                "DELETE FROM {0} WHERE field_no=? AND group_element_no=? AND group_no=? AND flag_no=?", FieldRelation);
            // Used after a dependency field is deleted. It resets disabled_by to an empty array on
            // every row whose disabled_by points at a field that no longer exists in the same
            // flag. The array is read as [1] field_no, [2] group_element_no, [3] group_no.
            var deleteDanglingFieldDependencyQuery = "UPDATE " + FieldRelation +
                                                     " SET disabled_by = '{}' WHERE disabled_by <> '{}' AND " +
                                                     "(SELECT count(*) FROM " + FieldRelation +
                                                     " p WHERE p.flag_no = " + FieldRelation +
                                                     ".flag_no AND p.group_no = trim(" + FieldRelation +
                                                     ".disabled_by[3])" +
                                                     " AND p.group_element_no = trim(" + FieldRelation +
                                                     ".disabled_by[2])" +
                                                     " AND p.field_no = trim(" + FieldRelation +
                                                     ".disabled_by[1])) = 0;";

            // A new field that is also marked deleted skips the insert and goes to the deleted
            // branch, where it is dropped without any SQL.
            if (field.IsNew && !field.IsDeleted)
            {
                // There are 28 values: three for the number subquery, three key columns, then the
                // 22 data columns in the order of the column list. EnabledDisabledBy is written as
                // an array literal such as "{a, b}".
                object[] parameters =
                    new object[]
                { 
                    field.GroupElement.GroupElementNo, field.GroupElement.Group.GroupNo,
                    field.GroupElement.Group.Flag.FlagNo, field.GroupElement.GroupElementNo,
                    field.GroupElement.Group.GroupNo, field.GroupElement.Group.Flag.FlagNo, field.Description,
                    FieldDataTypeHelper.GetFieldDatabaseValue(field.Type), field.DefaultNumber,
                    field.DefaultLogic, field.DefaultText, FromObjectArrayToDb(field.DataEnum),
                    
                    "{" + String.Join(", ", field.EnabledDisabledBy) + "}", field.GuiNumber, field.GuiLogic,
                    field.GuiText, field.IsGui, field.ReadOnly, field.Label, field.Position, field.LabelShow,
                    field.IfcPropertySet, field.IfcProperty, field.Width, field.Height, field.OwnerAlignment,
                    field.Guid, field.DataUnitType
                };
                // One entry per parameter, in the same order. If a parameter is added or moved,
                // this list must change with it.
                bool?[] parameterTypes = new bool?[]
                { 
                    false, false, false,
                    false, false, false, true, false,
                    true, true, true, true,
                    true, true, true, true, false,
                    false, true, false, 
                    false, true, true, true, true, true, null, true
                };
                var query = CSQLQuery.ExecuteQuery(insertFieldQuery, parameters, parameterTypes);
                if (!query.Success)
                {
                    return false;
                }
                // The generated key and guid are stored back on the field so later updates and
                // deletes can find its row.
                field.FieldNo = query.FieldGetStringByName("field_no");
                field.Guid = query.FieldGetStringByName("guid");
                field.ResetIsDeleted();
            }
            else if (field.IsDeleted)
            {
                // A field that was never saved has no row, so only saved fields run SQL.
                if (!field.IsNew)
                {
                    object[] whereParameters = new object[]
                    {
                        field.FieldNo, field.GroupElement.GroupElementNo, field.GroupElement.Group.GroupNo,
                        field.GroupElement.Group.Flag.FlagNo
                    };
                    // A false result means the user declined or the query failed. The field is
                    // then kept, and its save still counts as a success. This return skips the
                    // resets at the end, so the field's change flags stay as they were.
                    if (!CheckDependantValues(
                        "field_no=? AND group_element_no=? AND group_no=? AND flag_no=?",
                        whereParameters))
                    {
                        field.ResetIsDeleted();
                        return true;
                    }
                    if (!CSQLQuery.ExecuteNoneQuery(deleteFieldQuery, whereParameters))
                    {
                        return false;
                    }

                    // Only a dependency field can be named in other rows' disabled_by, so the
                    // cleanup runs only for that type.
                    if (field.Type == FieldDataType.FieldDependency)
                    {
                        if (!CSQLQuery.ExecuteNoneQuery(deleteDanglingFieldDependencyQuery, new object[0]))
                        {
                            return false;
                        }
                    }
                }
                // Deleted fields return before the resets. SaveGroupElement then removes them from
                // the cache with RemoveDeletedFields.
                return true;
            }
            else if (field.HasChanged)
            {
                // The 22 SET values come first, then the four key values in the order of the WHERE
                // clause, 26 in all, matching the 26 type entries below.
                object[] parameters = new object[]
                {
                    field.Description, FieldDataTypeHelper.GetFieldDatabaseValue(field.Type),
                    field.DefaultNumber, field.DefaultLogic, field.DefaultText, 
                    FromObjectArrayToDb(field.DataEnum),
                    "{" + String.Join(", ", field.EnabledDisabledBy) + "}", field.GuiNumber, field.GuiLogic,
                    field.GuiText, field.IsGui, field.ReadOnly, field.Label, field.Position, field.LabelShow,
                    field.IfcPropertySet, field.IfcProperty, field.Width, field.Height, field.OwnerAlignment, field.Guid, field.DataUnitType, field.FieldNo, field.GroupElement.GroupElementNo,
                    field.GroupElement.Group.GroupNo, field.GroupElement.Group.Flag.FlagNo

                };
                bool?[] parameterTypes = new bool?[]
                { 
                    true, false, true, true, true, true, true, true, true, true, false, false,
                    true, false, false, true,
                    true, true, true, true, null, true, false, false, false, false
                };
                if (!CSQLQuery.ExecuteNoneQuery(updateFieldQuery, parameters, parameterTypes))
                {
                    return false;
                }
                field.ResetIsDeleted();
            }

            // Reached after an insert, an update, or a field with no changes, so the field is
            // marked clean in every case.
            field.ResetHasChanged();
            field.ResetIsNew();
            field.ResetOldProperties();
            return true;
        }

        /// <summary>
        /// Saves the fields in order and stops at the first failure or refusal. Fields saved before
        /// that point stay written.
        /// </summary>
        private bool SaveFields(IEnumerable<FieldCache> fields)
        {
            foreach (FieldCache field in fields)
            {
                // Asks for confirmation whenever the recorded old type is not Text. It also asks
                // when a numeric field's GuiNumber drops from 6 or more to below 6 and the old
                // value was not zero; for example, old 7 and new 3 triggers the prompt.
                if (field.OldType != FieldDataType.Text ||
                    (field.OldGuiNumber != 0 && field.Type == FieldDataType.Numeric && field.GuiNumber < 6 &&
                     field.OldGuiNumber >= 6))
                {
                    // Answering No cancels the whole Save, because false travels back up through
                    // every level.
                    if (MessageBox.Show(string.Format("{0}: {1}{2}{3}", Language.Language.GetLang("LANG_FIELD"),
                        field.FieldFlagNameWithoutDatatypeInfo,
                        Environment.NewLine, Language.Language.GetLang("LAMG_POSSIBLE_LOSSS_OF_DYNGUI_DATA")),
                        Language.Language.GetLang("LANG_WARNING"),
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                    {
                        return false;
                    }
                }

                if (!SaveField(field))
                {
                    return false;
                }
            }
            return true;
        }

        private bool SaveFlag(FlagCache flag)
        {
            // The new flag_no is the highest number in the whole relation plus one, or '10' if
            // there is none. The placement column and its placeholder are added together when
            // UsePlacement is set.
            string insertFlagQuery =
                String.Format(
                    "INSERT INTO {0} (flag_no, name, flag_template, flag_position{1}) VALUES ((SELECT COALESCE((SELECT Max(flag_no)::integer + 1 FROM {2}), '10')), ?, ?, ?{3}) RETURNING flag_no",
                    FlagRelation, UsePlacement ? ", placement" : string.Empty, FlagRelation,
                    UsePlacement ? ", ?" : string.Empty);
            // With UsePlacement the SET list ends with placement=?, so the placement value must
            // come before flag_no in the parameters.
            string updateFlagQuery = String.Format("UPDATE {0} SET name=?, flag_template=?, flag_position=?{1} WHERE flag_no=?",
                                           FlagRelation, UsePlacement ? ", placement=?" : string.Empty);
            string deleteFlagQuery = String.Format("DELETE FROM {0} WHERE flag_no=?", FlagRelation);
            if (flag.IsNew && !flag.IsDeleted)
            {
                var parameters = new List<object> { flag.Name, flag.Template, flag.Position };
                var parameterTypes = new List<bool?> { true, true, false };
                if (UsePlacement)
                {
                    parameters.Add(flag.Placement);
                    parameterTypes.Add(null);
                }

                CSQLQuery query = CSQLQuery.ExecuteQuery(insertFlagQuery, parameters.ToArray(), parameterTypes.ToArray());
                if (!query.Success)
                {
                    return false;
                }
                flag.FlagNo = query.FieldGetStringByName("flag_no");
                flag.ResetIsDeleted();
            }
            else if (flag.IsDeleted)
            {
                if (!flag.IsNew)
                {
                    // Deleting a flag first checks every dependant row under that flag, whatever
                    // its group or field.
                    if (!CheckDependantValues("flag_no=?", new object[] { flag.FlagNo }))
                    {
                        flag.ResetIsDeleted();
                        return true;
                    }
                    CSQLQuery query = CSQLQuery.ExecuteQuery(deleteFlagQuery, new object[] { flag.FlagNo });
                    if (!query.Success)
                    {
                        query.Close();
                        return false;
                    }
                    query.Close();
                }
                // A deleted flag returns before the group loop, so its groups are not visited.
                return true;
            }
            else if (flag.HasChanged)
            {
                var parameters = new List<object> { flag.Name, flag.Template, flag.Position };
                var parameterTypes = new List<bool?> { true, true, false };
                if (UsePlacement)
                {
                    parameters.Add(flag.Placement);
                    parameterTypes.Add(null);
                }
                // flag_no goes last to match the WHERE clause.
                parameters.Add(flag.FlagNo);
                parameterTypes.Add(false);
                if (!CSQLQuery.ExecuteNoneQuery(updateFlagQuery, parameters.ToArray(), parameterTypes.ToArray()))
                {
                    return false;
                }
                flag.ResetIsDeleted();
            }
            // The flag is marked clean before its groups are saved, so it stays clean even if a
            // child fails.
            flag.ResetHasChanged();
            flag.ResetIsNew();

            // Deleted groups are removed from the cache only when every group saved successfully.
            if (flag.Groups.Any(g => !SaveGroup(g)))
                return false;
            flag.RemoveDeletedGroups();
            return true;
        }

        private bool SaveGroup(GroupCache group)
        {
            // The new group_no is the highest number within the flag plus one, or '10' if there is
            // none. The flag number is passed twice: once for the subquery and once for the
            // flag_no column. The frame column stores "F" when framed and "N" when not.
            string insertGroupQuery =
                String.Format(
                    "INSERT INTO {0} (group_no, flag_no, group_label, group_help_text, pos_row, pos_column, frame, group_template)" +
                    " VALUES ((SELECT COALESCE((SELECT max(group_no)::integer + 1 FROM {1} WHERE flag_no=?), '10')),?,?,?,?,?,?,?)" +
                    " RETURNING group_no",
                    GroupRelation, GroupRelation);
            string updateGroupQuery =
                String.Format(
                    "UPDATE {0} SET group_label=?, group_help_text=?, pos_row=?, pos_column=?, frame=?, group_template=? WHERE group_no=? AND flag_no=?",
                    GroupRelation);
            string deleteGroupQuery = String.Format("DELETE FROM {0} WHERE group_no=? AND flag_no=?", GroupRelation);
            if (group.IsNew && !group.IsDeleted)
            {
                object[] parameters = new object[]
                { 
                    group.Flag.FlagNo, group.Flag.FlagNo,
                    group.Label, group.HelpText, group.RowPosition, group.ColumnPosition,
                    group.IsFramed ? "F" : "N", group.Template
                };
                bool?[] parameterTypes = new bool?[] { false, false, true, true, false, false, false, true };
                CSQLQuery query = CSQLQuery.ExecuteQuery(insertGroupQuery, parameters, parameterTypes);
                if (!query.Success)
                {
                    return false;
                }
                group.GroupNo = query.FieldGetStringByName("group_no");
                group.ResetIsDeleted();
            }
            else if (group.IsDeleted)
            {
                if (!group.IsNew)
                {
                    // The dependency check takes the keys as flag, then group, while the delete
                    // below takes group, then flag, to match each WHERE clause.
                    if (!CheckDependantValues("flag_no=? AND group_no=?", new object[] { group.Flag.FlagNo, group.GroupNo }))
                    {
                        group.ResetIsDeleted();
                        return true;
                    }
                    CSQLQuery query = CSQLQuery.ExecuteQuery(deleteGroupQuery, new object[] { group.GroupNo, group.Flag.FlagNo });
                    if (!query.Success)
                    {
                        query.Close();
                        return false;
                    }
                    query.Close();
                }
                return true;
            }
            else if (group.HasChanged)
            {
                object[] parameters = new object[]
                { 
                    group.Label, group.HelpText, group.RowPosition, group.ColumnPosition,
                    group.IsFramed ? "F" : "N", group.Template, group.GroupNo, group.Flag.FlagNo
                };
                bool?[] parameterTypes = new bool?[] { true, true, false, false, false, true, false, false };
                CSQLQuery query = CSQLQuery.ExecuteQuery(updateGroupQuery, parameters, parameterTypes);
                if (!query.Success)
                {
                    query.Close();
                    return false;
                }
                group.ResetIsDeleted();
                query.Close();
            }
            // The group is marked clean before its elements are saved.
            group.ResetHasChanged();
            group.ResetIsNew();

            // Any stops at the first element that fails, and RemoveDeletedGroupElements is then
            // skipped.
            if (group.GroupElements.Any(ge => !SaveGroupElement(ge)))
                return false;
            group.RemoveDeletedGroupElements();
            return true;
        }

        private bool SaveGroupElement(GroupElementCache groupElement)
        {
            string insertGroupElementQuery;
            string updateGroupElementQuery;
            if (ContainsElementType) //If elementType column exists in the relation
            {
                // The new group_element_no is the highest number within the same group and flag
                // plus one, or '10' if there is none.
                insertGroupElementQuery = String.Format(
                    "INSERT INTO {0} (group_element_no, group_no, flag_no, group_element_label, group_element_help_text, group_element_template, group_element_position, label_owner_alignment, element_type)"
                    + " VALUES ((SELECT COALESCE((SELECT Max(group_element_no)::integer + 1 FROM {1} "
                    + " WHERE group_no=? AND flag_no=?), '10')), ?, ?, ?, ?, ?, ?, ?, ?) RETURNING group_element_no",
                    GroupElementRelation, GroupElementRelation);
                updateGroupElementQuery = String.Format(
                    "UPDATE {0} SET group_element_label=?, group_element_help_text=?, group_element_template=?, group_element_position=?,"
                    + " label_owner_alignment=?, element_type=? WHERE group_element_no=? AND group_no=? AND flag_no=?",
                    GroupElementRelation);
            }
            else
            {
                insertGroupElementQuery = String.Format(
                    "INSERT INTO {0} (group_element_no, group_no, flag_no, group_element_label, group_element_help_text, group_element_template, group_element_position, label_owner_alignment)"
                    + " VALUES ((SELECT COALESCE((SELECT Max(group_element_no)::integer + 1 FROM {1} "
                    + " WHERE group_no=? AND flag_no=?), '10')), ?, ?, ?, ?, ?, ?, ?) RETURNING group_element_no",
                    GroupElementRelation, GroupElementRelation);
                updateGroupElementQuery = String.Format(
                    "UPDATE {0} SET group_element_label=?, group_element_help_text=?, group_element_template=?, group_element_position=?,"
                    + " label_owner_alignment=? WHERE group_element_no=? AND group_no=? AND flag_no=?",
                    GroupElementRelation);
            }

            string deleteGroupElementQuery = String.Format(
                    "DELETE FROM {0} WHERE group_element_no=? AND group_no=? AND flag_no=?",
                    GroupElementRelation);
            if (groupElement.IsNew && !groupElement.IsDeleted)
            {
                // The group and flag numbers appear twice: first for the number subquery, then for
                // the group_no and flag_no columns.
                var parameters = new List<object>
                { 
                   groupElement.Group.GroupNo, groupElement.Group.Flag.FlagNo,
                   groupElement.Group.GroupNo, groupElement.Group.Flag.FlagNo,
                   groupElement.Label, groupElement.HelpText, groupElement.Template, groupElement.Position,
                   groupElement.OwnerAlignment
                };
                var parameterTypes = new List<bool?> { false, false, false, false, true, true, true, false, true };
                if (ContainsElementType)
                {
                    // element_type is stored as "I" for Input and "T" for any other element type.
                    parameters.Add(groupElement.ElementType == ElementType.Input ? "I" : "T");
                    parameterTypes.Add(false);
                }
                CSQLQuery query = CSQLQuery.ExecuteQuery(insertGroupElementQuery, parameters.ToArray(), parameterTypes.ToArray());
                if (!query.Success)
                {
                    return false;
                }
                groupElement.GroupElementNo = query.FieldGetStringByName("group_element_no");
                groupElement.ResetIsDeleted();
            }
            else if (groupElement.IsDeleted)
            {
                if (!groupElement.IsNew)
                {
                    // The order of these keys (flag, group, element) must match the fieldWhere
                    // text passed with them.
                    object[] whereParameters = new object[] { groupElement.Group.Flag.FlagNo, groupElement.Group.GroupNo, groupElement.GroupElementNo };
                    if (!CheckDependantValues(
                        "flag_no=? AND group_no=? AND group_element_no=?",
                        whereParameters))
                    {
                        groupElement.ResetIsDeleted();
                        return true;
                    }
                    CSQLQuery query = CSQLQuery.ExecuteQuery(deleteGroupElementQuery, new object[] { groupElement.GroupElementNo, groupElement.Group.GroupNo, groupElement.Group.Flag.FlagNo });
                    if (!query.Success)
                    {
                        query.Close();
                        return false;
                    }
                    query.Close();
                }
                return true;
            }
            else if (groupElement.HasChanged)
            {
                var parameters = new List<object>
                { 
                    groupElement.Label, groupElement.HelpText, groupElement.Template, groupElement.Position,
                    groupElement.OwnerAlignment
                };
                var parameterTypes = new List<bool?> { true, true, true, false, true, false, false, false };
                if (ContainsElementType)
                {
                    parameters.Add(groupElement.ElementType == ElementType.Input ? "I" : "T");
                    parameterTypes.Add(false);
                }
                // The keys are added after the optional element_type value so they line up with
                // the WHERE clause.
                parameters.AddRange(new object[] { groupElement.GroupElementNo, groupElement.Group.GroupNo, groupElement.Group.Flag.FlagNo });
                CSQLQuery query = CSQLQuery.ExecuteQuery(updateGroupElementQuery, parameters.ToArray(), parameterTypes.ToArray());
                if (!query.Success)
                {
                    query.Close();
                    return false;
                }
                groupElement.ResetIsDeleted();
                query.Close();
            }
            groupElement.ResetHasChanged();
            groupElement.ResetIsNew();

            // Fields are saved only after their group element's own row, so new fields can read
            // its new GroupElementNo.
            if (groupElement.Fields.Count > 0)
            {
                if (!SaveFields(groupElement.Fields))
                {
                    return false;
                }
            }
            // Runs only after all fields saved. Fields kept because the user declined their
            // deletion have IsDeleted reset, so they survive this step.
            groupElement.RemoveDeletedFields();
            return true;
        }

        /// <summary>
        /// Returns true when the caller may go ahead with the delete. All dependant tables are
        /// counted first with one summed query, and fieldParameters is repeated once per table. For
        /// example, "flag_no=? AND group_no=?" with three tables gives six parameters. If the total
        /// is zero, it returns true without asking the user.
        /// </summary>
        private bool CheckDependantValues(string fieldWhere, object[] fieldParameters)
        {
            if (!DataDependantTables.Any())
            {
                return true;
            }

            var parms = new List<object>();
            string query = "SELECT 0";
            foreach (string table in DataDependantTables)
            {
                query += string.Format(" + (SELECT count(*) FROM {0} WHERE {1})", table, fieldWhere);
                parms.AddRange(fieldParameters);
            }
            CSQLQuery csqlQuery = CSQLQuery.ExecuteQuery(query, parms.ToArray());
            if (!csqlQuery.Success)
            {
                csqlQuery.Close();
                return false;
            }
            int count = csqlQuery.FieldGetInt(1);
            csqlQuery.Close();
            if (count > 0)
            {
                // If the user answers No, the caller keeps the node. If the user answers Yes, the
                // matching rows are deleted from every dependant table.
                if (MessageBox.Show(
                        Language.Language.GetLang(
                            "LANG_CONFIRM_DELETE_DYNAMIC_FIELD_2"),
                        Language.Language.GetLang("LANG_WARNING"),
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                {
                    return false;
                }
                // Each table is counted again so that only tables that hold matching rows get a
                // DELETE.
                foreach (string table in DataDependantTables)
                {
                    query = string.Format("SELECT count(*) FROM {0} WHERE {1}", table, fieldWhere);
                    csqlQuery = CSQLQuery.ExecuteQuery(query, fieldParameters);
                    if (!csqlQuery.Success)
                    {
                        csqlQuery.Close();
                        return false;
                    }
                    if (csqlQuery.FieldGetInt(1) != 0)
                    {
                        query = string.Format("DELETE FROM {0} WHERE {1}", table, fieldWhere);
                        csqlQuery = CSQLQuery.ExecuteQuery(query, fieldParameters);
                        if (!csqlQuery.Success)
                        {
                            csqlQuery.Close();
                            return false;
                        }
                        csqlQuery.Close();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For each dependant table, deletes the field's rows whose text_data equals the old value.
        /// A failed statement is skipped, so the remaining tables are still processed and the
        /// caller is not told.
        /// </summary>
        private void DeleteDependantValues(FieldCache field, string oldValue)
        {
            if (DataDependantTables.Length == 0)
            {
                return;
            }

            object[] parameters = new object[] { oldValue, field.FlagNo, field.GroupNo, field.GroupElementNo, field.FieldNo };
            foreach (string table in DataDependantTables)
            {
                CSQLQuery csqlQuery = CSQLQuery.ExecuteQuery(
                    "DELETE FROM " + table +
                    " WHERE text_data=? AND flag_no=? AND group_no=? AND group_element_no=? AND field_no=?", parameters);
                if (!csqlQuery.Success)
                {
                    csqlQuery.Close();
                    continue;
                }
                csqlQuery.Close();
            }
        }

        /// <summary>
        /// Builds a PostgreSQL array literal. An empty list gives "{}". Nested object arrays are
        /// handled by recursion, ints are written bare, and any other value is quoted and escaped.
        /// For example, [1, object[] {2, 3}] gives "{1, {2, 3}}".
        /// </summary>
        private string FromObjectArrayToDb(IList<object> array)
        {
            if (array.Count == 0)
            {
                return "{}";
            }
            string dbArray = "{";
            for (int i = 0; i < array.Count; i++)
            {
                // The type check is exact, so only object[] is nested. Any other array type goes
                // through ToString.
                if (array[i].GetType() == typeof (object[]))
                {
                    dbArray += FromObjectArrayToDb((object[]) array[i]);
                }
                else if (array[i] is int)
                {
                    dbArray += array[i];
                }
                else
                {
                    dbArray = dbArray + @"""" + EscapePgArrayText(array[i].ToString()) + @" """;
                }
                if (i < array.Count - 1)
                {
                    dbArray += ", ";
                }
            }
            dbArray += "}";
            return dbArray;
        }

        /// <summary>
        /// Trims the text, then escapes backslashes before double quotes, so the backslashes added
        /// for quotes are not doubled again. For example, a"b becomes a\"b.
        /// </summary>
        private string EscapePgArrayText(string text)
        {
            return text.Trim().Replace("\\", "\\\\").Replace("\"", "\\\"");
        }


        /// <summary>
        /// Renames the field's value in every dependant table from the old text to the new. The
        /// result of each statement is ignored.
        /// </summary>
        private void UpdateDependantValues(FieldCache field, string oldValue, string newValue)
        {
            if (DataDependantTables.Length == 0)
            {
                return;
            }

            object[] parameters = new object[]
            {newValue, oldValue, field.FlagNo, field.GroupNo, field.GroupElementNo, field.FieldNo};
            foreach (string table in DataDependantTables)
            {
                CSQLQuery.ExecuteNoneQuery(
                    "UPDATE " + table +
                    " SET text_data=? WHERE text_data=? AND flag_no=? AND group_no=? AND group_element_no=? AND field_no=?",
                    parameters);
            }
        }
    }
}
