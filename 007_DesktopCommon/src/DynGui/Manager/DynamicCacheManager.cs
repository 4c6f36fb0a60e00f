/*
 * Saves an editable tree of dynamic GUI definitions (flags containing groups, group elements and
 * fields) to database tables whose names a subclass supplies, and can build that tree through
 * DynamicCacheBuilder. Save works top-down: each flag is inserted, updated or deleted, then its
 * groups, then their group elements, then their fields. This order puts a parent's
 * database-assigned number on the object before its children's SQL reads it. Before a stored node
 * is deleted, rows that refer to it in DataDependantTables are counted, and the user must agree
 * before they are removed. Value replacements queued with AddDependantObject reach those tables
 * only at the end of a Save whose flag passes succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Domain.DynGui;

using Frontend.WPF;
using Frontend.WPF.Services;

using Infrastructure;
using Infrastructure.Data;

using Languages;

namespace Desktop.Common.DynGui.Manager
{
    /// <summary>
    /// Class that manages the cache of the dynamic modules
    /// </summary>
    public abstract class DynamicCacheManager
    {
        /// <summary>
        /// List with objects that needs to me removed or updated when saving the cache
        /// </summary>
        private readonly List<DependantObject> dependantObjects;

        /// <summary>
        /// Shows the blocking yes/no warnings during a save: the possible-data-loss prompt in
        /// SaveFields and the prompt to delete dependent data in CheckDependantValues.
        /// </summary>
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// Text that appears when its needed to ask the user if the new cache should be saved
        /// </summary>
        public abstract string ConfirmSavingCacheMessage { get; }

        /// <summary>
        /// Gets or sets values to control the time out during the actions that handles with the databaase
        /// </summary>
        public abstract IDynCacheSettings Settings { get; }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicCacheManager" /> class.
        /// </summary>
        /// <param name="messageBoxService">The message box service.</param> 
        protected DynamicCacheManager(IMessageBoxService messageBoxService)
        {
            this.messageBoxService = messageBoxService;
            // Queued value changes stay here until Save applies and clears them; nothing in the
            // list is written to the database when it is added.
            this.dependantObjects = new List<DependantObject>();
            // Starts empty, so IsDependant, CheckDependantValues and both dependant-value writers
            // return early without touching the database until a subclass assigns table names.
            this.DataDependantTables = new string[0];
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the EnableDisableManager
        /// </summary>
        public EnableDisableManager EnableDisableManager { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use placement].
        /// A new field in flag placement varies for applications, so this property won't save or update
        /// the placement if is false (default value). Only update to true when the app has placement
        /// </summary>
        public bool UsePlacement { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [contains element type] (default DochyllElement).
        /// </summary>
        public bool ContainsElementType { get; set; }

        /// <summary>
        /// Gets or sets the data dependant tables (tables where dynamic data is saved, e.g Document table) 
        /// </summary>
        protected string[] DataDependantTables { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [draw tab]
        /// </summary>
        protected bool DrawTab { get; set; }

        /// <summary>
        /// Gets or sets the name of the field table
        /// </summary>
        protected string FieldRelation { get; set; }

        /// <summary>
        /// Gets or sets the name of the flag table
        /// </summary>
        protected string FlagRelation { get; set; }

        /// <summary>
        /// Gets or sets the name of the group table
        /// </summary>
        protected string GroupRelation { get; set; }

        /// <summary>
        /// Gets or sets the name of the groupelement table
        /// </summary>
        protected string GroupElementRelation { get; set; }

        /// <summary>
        /// Gets or sets the name of the window
        /// </summary>
        protected string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [placement is not null]
        /// </summary>
        protected bool PlacementNotNull { get; set; }

        #endregion Properties

        #region Public methods
        #region Implement in subclasses

        /// <summary>
        /// Gets the cache.
        /// </summary>
        /// <param name="appData">The application data.</param>
        /// <returns>IWindowCache.</returns>
        public abstract WindowCache GetCache(IWindowCacheProvider appData);

        /// <summary>
        /// Resets the cache.
        /// </summary>
        /// <param name="appData">The application data.</param>
        public abstract void InvalidateCache(IWindowCacheManager appData);
        #endregion Implement in subclasses

        /// <summary>
        /// Add a field that needs to be removed from another table when saving cache
        /// </summary>
        /// <param name="field"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        public void AddDependantObject(FieldCache field, string oldValue, string newValue)
        {
            // Only queues the change; no SQL runs until Save. Entries are not merged, so adding
            // the same field twice applies both, in the order they were added. An empty or null
            // newValue later means the rows holding oldValue are deleted instead of updated.
            this.dependantObjects.Add(new DependantObject(field, oldValue, newValue));
        }

        /// <summary>
        /// Gets the fields that have old data enum (them that is changed)
        /// </summary>
        /// <param name="windowCache">Windowcache that will search the fields with old data enum</param>
        /// <returns>List with fields that have changed</returns>
        public IList<FieldCache> GetAllFieldsWithDataEnumChanges(WindowCache windowCache)
        {
            // Flattens flags to groups, group elements and then fields with chained SelectMany,
            // and keeps the fields whose OldDataEnum is set; returns a new list, which is empty
            // when no field has one.
            return
                windowCache.Flags.SelectMany(flag => flag.Groups, (flag, group) => new { flag, group })
                    .SelectMany(a => a.group.GroupElements, (a, groupElement) => new { a, groupElement })
                    .SelectMany(a => a.groupElement.Fields, (a, field) => new { a, field })
                    .Where(a => a.field.OldDataEnum != null)
                    .Select(a => a.field)
                    .ToList();
        }

        /// <summary>
        /// Gets the cache for specific object.
        /// </summary>
        /// <param name="executer">Executer that will  </param>
        /// <returns>Cache of the chosen application</returns>
        public WindowCache Build(ISqlExecuter executer)
        {
            // The builder fills this empty WindowCache using the executer and the subclass's
            // Settings, so Name and DrawTab must be set by the subclass beforehand.
            var windowCache = new WindowCache(Name, DrawTab);
            return new DynamicCacheBuilder().Build(windowCache, executer, Settings);
        }

        /// <summary>
        /// Determines whether [has any children changed] [the specified window cache].
        /// </summary>
        /// <param name="windowCache">The window cache.</param>
        /// <returns><c>true</c> if [has any children changed] [the specified window cache]; otherwise, <c>false</c>.</returns>
        public bool HasAnyChildrenChanged(WindowCache windowCache)
        {
            // Depth-first search that returns true at the first node whose HasChanged is set. It
            // checks each flag before its groups, each group before its elements and each element
            // before its fields. Only HasChanged is read, not IsNew or IsDeleted.
            foreach (var flag in windowCache.Flags)
            {
                if (flag.HasChanged)
                {
                    return true;
                }

                foreach (var group in flag.Groups)
                {
                    if (group.HasChanged)
                    {
                        return true;
                    }

                    foreach (var groupElement in group.GroupElements)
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
        /// Determines whether the field has any data attached that's depending of it
        /// </summary>
        /// <param name="field">Field cache</param>
        /// <param name="executer">Executer</param>
        /// <returns><c>true</c> if contains any data that's attached to the field otherwise, <c>false</c></returns>
        public bool IsDependant(FieldCache field, ISqlExecuterWithParams executer)
        {
            // With no dependent tables no stored data can refer to the field, so the query is
            // skipped.
            if (this.DataDependantTables.Length == 0)
            {
                return false;
            }

            var fieldCollector = new List<string>();
            // The leading 0 lets each table add one " + (SELECT count(*) ...)" term, so the query
            // yields a single summed count. With two tables the query is SELECT 0 + (count in T1)
            // + (count in T2), and it needs eight parameters.
            var sql = "SELECT 0";
            foreach (var dataDependantTable in DataDependantTables)
            {
                sql += " + (SELECT count(*) FROM " + dataDependantTable +
                       " WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=?) ";
                // Four parameters per table, in the same order as the flag_no, group_no,
                // group_element_no and field_no placeholders of the term just appended.
                fieldCollector.Add(field.FlagNo);
                fieldCollector.Add(field.GroupNo);
                fieldCollector.Add(field.GroupElementNo);
                fieldCollector.Add(field.FieldNo);
            }

            var arr = new object[fieldCollector.Count];
            for (var i = 0; i < fieldCollector.Count; i++)
            {
                arr[i] = fieldCollector[i];
            }

            using (var sqlResult = executer.ExecuteQueryParams(sql, arr))
            {
                // True only when the query succeeded and the summed count is above zero; a failed
                // query reports the field as not dependant.
                return sqlResult.Success && sqlResult.FieldGetInt(1) > 0;
            }
        }
        
        /// <summary>
        /// Saves the specified window cache.
        /// </summary>
        /// <param name="windowCache">The window cache.</param>
        /// <param name="executer">The executer.</param>
        /// <returns><c>true</c> if saving succeeded; otherwise, <c>false</c>.</returns>
        public bool Save(WindowCache windowCache, ISqlExecuterWithParams executer)
        {
            // Any stops at the first flag whose save fails. Flags handled before it stay written,
            // and the queued dependant objects stay queued for a later Save.
            if (windowCache.Flags.Any(f => !SaveFlag(f, executer)))
            {
                return false;
            }

            // Drops flags marked deleted after their rows were handled, so the second pass below
            // does not visit them again.
            windowCache.RemoveDeletedFlags();

            // Call this function since Enabled/Disabled are enterprise feature
            if (EnableDisableManager.UpdateEnableDisabledByValues())
            {
                // EnableDisableManager must be set before Save is called. When its update reports
                // true, every flag is saved again so the enabled/disabled-by values it changed
                // reach the database.
                if (windowCache.Flags.Any(flag => !SaveFlag(flag, executer)))
                {
                    return false;
                }
            }
            
            // Reached only after all flag passes succeeded. Each queued entry either deletes
            // dependent rows that still hold the old value (empty or null new value) or rewrites
            // them from the old value to the new one.
            if (this.dependantObjects != null && this.dependantObjects.Count > 0)
            {
                foreach (var dependantObject in this.dependantObjects)
                {
                    if (string.IsNullOrEmpty(dependantObject.NewValue))
                    {
                        this.DeleteDependantValues(dependantObject.Field, dependantObject.OldValue, executer);
                    }
                    else
                    {
                        this.UpdateDependantValues(dependantObject.Field, dependantObject.OldValue, dependantObject.NewValue, executer);
                    }
                }

                // Cleared after processing so the next Save does not apply the same replacements
                // again.
                this.dependantObjects.Clear();
            }

            return true;
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Saves the chosen field
        /// </summary>
        /// <param name="field">Field cache</param>
        /// <param name="executer">Executer</param>
        /// <returns><c>true</c> if save/update/delete was successfull otherwise, <c>false</c></returns>
        private bool SaveField(FieldCache field, ISqlExecuterWithParams executer)
        {
            // Field numbers are counted per group element. The subselect takes the highest
            // field_no under the same group_element_no, group_no and flag_no and adds one, or uses
            // '10' when there is none. With existing numbers 10 and 11, the new field gets 12.
            // RETURNING hands back the stored number and guid.
            var sqlInsert = string.Format("INSERT INTO {0} (field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, read_only, field_label, field_position, field_label_show, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type) VALUES ((SELECT COALESCE((SELECT Max(field_no)::integer + 1 FROM {1} WHERE group_element_no=? AND group_no=? AND flag_no=?), '10')), ?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)" +
                                  " RETURNING field_no, guid", FieldRelation, FieldRelation);

            // The key columns come last, in the WHERE clause, so the update's value array ends
            // with the field, group element, group and flag numbers in that order.
            var sqlUpdate = string.Format("UPDATE {0} SET description=?, type=?, default_num=?, default_logic=?, default_char=?, data_enum=?, disabled_by=?, gui_num=?, gui_logic=?, gui_char=?, is_gui=?, read_only=?, field_label=?, field_position=?, field_label_show=?, ifc_propertyset_name=?, ifc_property_name =?, width=?, height=?, owner_alignment=?, guid=?, data_type=? WHERE field_no=? AND group_element_no=? AND group_no=? AND flag_no=?", FieldRelation);

            var sqlDelete = string.Format("DELETE FROM {0} WHERE field_no=? AND group_element_no=? AND group_no=? AND flag_no=?", FieldRelation);
            // Runs after a DateTime field is deleted. It resets disabled_by to an empty array on
            // each row whose disabled_by points, through its first three elements (trimmed field,
            // group element and group numbers), at a field that no longer exists in the same flag.
            // PostgreSQL arrays are indexed from 1.
            var sqlCleanDatUnit = "UPDATE " + FieldRelation + " SET disabled_by = '{}' WHERE disabled_by <> '{}' AND " +
                                  "(SELECT count(*) FROM " + FieldRelation + " p WHERE p.flag_no = " + FieldRelation + ".flag_no AND p.group_no = trim(" + FieldRelation + ".disabled_by[3]) AND p.group_element_no = trim(" + FieldRelation + ".disabled_by[2]) AND p.field_no = trim(" + FieldRelation + ".disabled_by[1])) = 0;";

            // A field that is both new and deleted never reached the database. It falls to the
            // deleted branch and gets no SQL there.
            if (field.IsNew && !field.IsDeleted)
            {
                // The first three values feed the numbering subselect and the next three fill the
                // key columns, so the parent numbers appear twice. The array has 28 entries, one
                // per placeholder, in placeholder order.
                var values = new object[]
                {
                    field.GroupElement.GroupElementNo,
                    field.GroupElement.Group.GroupNo,
                    field.GroupElement.Group.Flag.FlagNo,
                    field.GroupElement.GroupElementNo,
                    field.GroupElement.Group.GroupNo,
                    field.GroupElement.Group.Flag.FlagNo,
                    field.Description,
                    FieldDataTypeHelper.GetFieldDatabaseValue(field.Type),
                    field.DefaultNumber,
                    field.DefaultLogic,
                    field.DefaultText,
                    this.FromObjectArrayToDb((object[])field.DataEnum),
                    "{" + string.Join(", ", field.EnabledDisabledBy) + "}",
                    field.GuiNumber,
                    field.GuiLogic,
                    field.GuiText,
                    field.IsGui,
                    field.ReadOnly,
                    field.Label,
                    field.Position,
                    field.LabelShow,
                    field.IfcPropertySet,
                    field.IfcProperty,
                    field.Width,
                    field.Height,
                    field.OwnerAlignment,
                    field.Guid,
                    field.DataUnitType
                };
                // Holds one entry per entry of values, in the same order (28 each), and is handed
                // to ExecuteQueryParams with them. A new column needs an entry in the SQL, in
                // values and here.
                var valueNulls = new bool?[]
                {
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    true,
                    true,
                    true,
                    true,
                    true,
                    true,
                    true,
                    false,
                    false,
                    true,
                    false,
                    false,
                    true,
                    true,
                    true,
                    true,
                    true,
                    null,
                    true
                };

                var result = executer.ExecuteQueryParams(sqlInsert, values, valueNulls);

                if (!result.Success)
                {
                    return false;
                }

                // Stores the database-assigned number and guid on the cache, so later saves of
                // this field use the real key.
                field.FieldNo = result.FieldGetStringByName("field_no");
                field.Guid = result.FieldGetStringByName("guid");
                field.ResetIsDeleted();
            }
            else if (field.IsDeleted)
            {
                // Only a field that already exists in the database is checked and deleted. A
                // new-and-deleted field returns true without running any SQL.
                if (!field.IsNew)
                {
                    // The key order matches both sqlDelete and the WHERE text given to the check,
                    // so one array serves both.
                    var sqlParams = new object[] { field.FieldNo, field.GroupElement.GroupElementNo, field.GroupElement.Group.GroupNo, field.GroupElement.Group.Flag.FlagNo };

                    // If the check or the dependent deletion fails, or the user declines, the
                    // field's deletion mark is reset and success is returned. The field then
                    // stays, and the rest of the save carries on.
                    if (!this.CheckDependantValues("field_no=? AND group_element_no=? AND group_no=? AND flag_no=?", sqlParams, executer))
                    {
                        field.ResetIsDeleted();
                        return true;
                    }

                    // A false result here travels back through SaveFields, SaveGroupElement,
                    // SaveGroup and SaveFlag and makes Save return false.
                    if (!executer.ExecuteNoneQueryParams(sqlDelete, sqlParams))
                    {
                        return false;
                    }

                    // Only cleanup datetime if DataType removed
                    if (field.Type == FieldDataType.DateTime)
                    {
                        if (!executer.ExecuteNonQuery(sqlCleanDatUnit))
                        {
                            return false;
                        }
                    }
                }

                // Returns before the state resets at the end of the method. The parent's
                // RemoveDeletedFields call runs only after all of its fields are processed.
                return true;
            }
            else if (field.HasChanged)
            {
                // Uses the same column values as the insert but without the numbering subselect,
                // and appends the four key numbers last to match the WHERE clause; 26 entries.
                var values = new object[]
                {
                    field.Description,
                    FieldDataTypeHelper.GetFieldDatabaseValue(field.Type),
                    field.DefaultNumber,
                    field.DefaultLogic,
                    field.DefaultText,
                    this.FromObjectArrayToDb((object[])field.DataEnum),
                    "{" + string.Join(", ", field.EnabledDisabledBy) + "}",
                    field.GuiNumber,
                    field.GuiLogic,
                    field.GuiText,
                    field.IsGui,
                    field.ReadOnly,
                    field.Label,
                    field.Position,
                    field.LabelShow,
                    field.IfcPropertySet,
                    field.IfcProperty,
                    field.Width,
                    field.Height,
                    field.OwnerAlignment,
                    field.Guid,
                    field.DataUnitType,
                    field.FieldNo,
                    field.GroupElement.GroupElementNo,
                    field.GroupElement.Group.GroupNo,
                    field.GroupElement.Group.Flag.FlagNo
                };
                // One entry per value (26), in the same order; the last four belong to the key
                // columns.
                var valueNulls = new bool?[]
                {
                    true,
                    false,
                    true,
                    true,
                    true,
                    true,
                    true,
                    true,
                    true,
                    true,
                    false,
                    false,
                    true,
                    false,
                    false,
                    true,
                    true,
                    true,
                    true,
                    true,
                    null,
                    true,
                    false,
                    false,
                    false,
                    false
                };

                if (!executer.ExecuteNoneQueryParams(sqlUpdate, values, valueNulls))
                {
                    return false;
                }

                field.ResetIsDeleted();
            }

            // Reached after a successful insert or update, and also for fields with no pending
            // change. It clears the pending-state markers so the next save does not write this
            // field again.
            field.ResetHasChanged();
            field.ResetIsNew();
            field.ResetOldProperties();

            return true;
        }

        /// <summary>
        /// Saves the list of fields
        /// </summary>
        /// <param name="fields">List with fields</param>
        /// <param name="executer">Executer</param>
        /// <returns><c>true</c> if save/update/delete was successfull otherwise, <c>false</c></returns>
        private bool SaveFields(IEnumerable<FieldCache> fields, ISqlExecuterWithParams executer)
        {
            // Iterates a copy of the collection, so the loop does not enumerate the live field
            // collection while each field is saved.
            foreach (var field in fields.ToList())
            {
                // Asks before saving a field whose type changed (OldType is no longer None), or a
                // Number field whose gui number drops from 6 or above to below 6. Either change
                // may lose stored data.
                if (field.OldType != FieldDataType.None || 
                    ((field.OldGuiNumber != 0 && field.Type == FieldDataType.Number && field.GuiNumber < 6 && field.OldGuiNumber >= 6)))
                {
                    // Joins the localized field label, the field's name and the localized
                    // data-loss warning into a two-line message.
                    var message = string.Format(
                        "{0}: {1}{2}{3}",
                        Language.GetLang("LANG_FIELD"),
                        field.FieldFlagNameWithoutDataTypeInfo,
                        Environment.NewLine,
                        Language.GetLang("LANG_POSSIBLE_LOSS_OF_DYNGUI_DATA"));
                    // A No answer makes Save return false, but fields earlier in the list have
                    // already been written.
                    if (this.messageBoxService.YesNoWarning(message) == MessageBoxResult.No)
                    {
                        return false;
                    }
                }

                if (!this.SaveField(field, executer))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Save a flag
        /// </summary>
        /// <param name="flag">Cache of flag</param>
        /// <param name="executer">Executer with params for the database</param>
        /// <returns><c>true</c> if save/update/delete was successfull otherwise, <c>false</c></returns>
        private bool SaveFlag(FlagCache flag, ISqlExecuterWithParams executer)
        {
            // Flag numbers are counted over the whole table: the highest flag_no plus one, or '10'
            // for an empty table. UsePlacement adds both the placement column and its placeholder,
            // which keeps the column and value counts equal.
            var sqlInsert = string.Format("INSERT INTO {0} (flag_no, name, flag_template, flag_position{1}) VALUES ((SELECT COALESCE((SELECT Max(flag_no)::integer + 1 FROM {2}), '10')), ?, ?, ?{3}) RETURNING flag_no", FlagRelation, UsePlacement ? ", placement" : string.Empty, FlagRelation, UsePlacement ? ", ?" : string.Empty);

            // With UsePlacement the placement placeholder comes before the WHERE key, so its value
            // must be added before FlagNo.
            var sqlUpdate = string.Format("UPDATE {0} SET name=?, flag_template=?, flag_position=?{1} WHERE flag_no=?", FlagRelation, UsePlacement ? ", placement=?" : string.Empty);

            var sqlDelete = string.Format("DELETE FROM {0} WHERE flag_no=?", FlagRelation);

            if (flag.IsNew && !flag.IsDeleted)
            {
                // Name, template and position fill the three placeholders after the numbering
                // subselect, which takes no parameter for flags.
                var values = new List<object> { flag.Name, flag.Template, flag.Position };
                var valueNulls = new List<bool?> { true, true, false };

                if (UsePlacement)
                {
                    values.Add(flag.Placement);
                    valueNulls.Add(null);
                }

                var result = executer.ExecuteQueryParams(sqlInsert, values.ToArray(), valueNulls.ToArray());
                if (!result.Success)
                {
                    return false;
                }

                // The new flag number is stored before the groups are saved below, because the
                // group SQL reads group.Flag.FlagNo.
                flag.FlagNo = result.FieldGetStringByName("flag_no");
                flag.ResetIsDeleted();
            }
            else if (flag.IsDeleted)
            {
                if (!flag.IsNew)
                {
                    // Dependent rows are matched by flag_no alone, so rows under any group or
                    // field of this flag count. If the check fails or the user declines, the
                    // flag's deletion mark is reset and the save continues.
                    if (!this.CheckDependantValues("flag_no=?", new object[] { flag.FlagNo }, executer))
                    {
                        flag.ResetIsDeleted();
                        return true;
                    }

                    using (var result = executer.ExecuteQueryParams(sqlDelete, new object[] { flag.FlagNo }))
                    {
                        if (!result.Success)
                        {
                            return false;
                        }
                    }
                }

                // A deleted flag returns here without visiting its groups.
                return true;
            }
            else if (flag.HasChanged)
            {
                var values = new List<object> { flag.Name, flag.Template, flag.Position };
                var valueNulls = new List<bool?> { true, true, false };

                if (UsePlacement)
                {
                    values.Add(flag.Placement);
                    valueNulls.Add(null);
                }

                // The key goes last to match WHERE flag_no=?, after the optional placement value.
                values.Add(flag.FlagNo);
                valueNulls.Add(false);

                if (!executer.ExecuteNoneQueryParams(sqlUpdate, values.ToArray(), valueNulls.ToArray()))
                {
                    return false;
                }

                flag.ResetIsDeleted();
            }

            // Cleared before the children are saved, so a later group failure still leaves this
            // flag unmarked as new or changed.
            flag.ResetHasChanged();
            flag.ResetIsNew();

            // Groups are saved after the flag row, so new groups can use the flag number just
            // assigned. The first group that fails stops the rest.
            if (flag.Groups.Any(g => !this.SaveGroup(g, executer)))
            {
                return false;
            }

            flag.RemoveDeletedGroups();

            return true;
        }

        /// <summary>
        /// Saves the specified group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="executer">The executer.</param>
        /// <returns><c>true</c> if saving succeeded; otherwise, <c>false</c>.</returns>
        private bool SaveGroup(GroupCache group, ISqlExecuterWithParams executer)
        {
            // Group numbers are counted per flag: the highest group_no under the same flag_no plus
            // one, or '10' when the flag has no groups.
            var sqlInsert = string.Format(
                "INSERT INTO {0} (group_no, flag_no, group_label, group_help_text, pos_row, pos_column, frame, group_template) VALUES ((SELECT COALESCE((SELECT max(group_no)::integer + 1 FROM {1} WHERE flag_no=?), '10')),?,?,?,?,?,?,?) RETURNING group_no",
                this.GroupRelation,
                this.GroupRelation);
            var sqlUpdate = string.Format(
                "UPDATE {0} SET group_label=?, group_help_text=?, pos_row=?, pos_column=?, frame=?, group_template=? WHERE group_no=? AND flag_no=?",
                this.GroupRelation);
            var sqlDelete = string.Format("DELETE FROM {0} WHERE group_no=? AND flag_no=?", this.GroupRelation);

            // Uses the same new/deleted/changed branching as SaveFlag, so a group that is both new
            // and deleted never reaches the database.
            if (group.IsNew && !group.IsDeleted)
            {
                // FlagNo appears twice, once for the numbering subselect's WHERE and once for the
                // flag_no column. IsFramed is stored as "F" when framed and "N" otherwise.
                var values = new object[]
                                 {
                                     group.Flag.FlagNo, group.Flag.FlagNo, group.Label, group.HelpText, group.RowPosition,
                                     group.ColumnPosition, group.IsFramed ? "F" : "N", group.Template
                                 };
                var valueNulls = new bool?[] { false, false, true, true, false, false, false, true };

                var result = executer.ExecuteQueryParams(sqlInsert, values, valueNulls);

                if (!result.Success)
                {
                    return false;
                }

                group.GroupNo = result.FieldGetStringByName("group_no");
                group.ResetIsDeleted();
            }
            else if (group.IsDeleted)
            {
                if (!group.IsNew)
                {
                    // The check lists flag before group, while the delete below lists group before
                    // flag. Each parameter array follows its own WHERE clause.
                    if (!this.CheckDependantValues("flag_no=? AND group_no=?", new object[] { group.Flag.FlagNo, group.GroupNo }, executer))
                    {
                        group.ResetIsDeleted();
                        return true;
                    }

                    using (var result = executer.ExecuteQueryParams(sqlDelete, new object[] { group.GroupNo, group.Flag.FlagNo }))
                    {
                        if (!result.Success)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            else if (@group.HasChanged)
            {
                // Eight values: six column values, then GroupNo and FlagNo for the WHERE clause.
                var values = new object[]
                                 {
                                     group.Label, group.HelpText, group.RowPosition, group.ColumnPosition,
                                     group.IsFramed ? "F" : "N", group.Template, group.GroupNo, group.Flag.FlagNo
                                 };
                var valueNulls = new bool?[] { true, true, false, false, false, true, false, false };

                using (var result = executer.ExecuteQueryParams(sqlUpdate, values, valueNulls))
                {
                    if (!result.Success)
                    {
                        return false;
                    }

                    group.ResetIsDeleted();
                }
            }

            // Cleared before the group elements are saved, as in SaveFlag.
            group.ResetHasChanged();
            group.ResetIsNew();

            // Iterates a copy of the elements. Each group element saves its own fields, and the
            // first failure stops the rest.
            if (group.GroupElements.ToList().Any(ge => !this.SaveGroupElement(ge, executer)))
            {
                return false;
            }

            group.RemoveDeletedGroupElements();

            return true;
        }

        /// <summary>
        /// Saves the specified group element.
        /// </summary>
        /// <param name="groupElement">The group element.</param>
        /// <param name="executer">The executer.</param>
        /// <returns><c>true</c> if saving succeeded; otherwise, <c>false</c>.</returns>
        private bool SaveGroupElement(GroupElementCache groupElement, ISqlExecuterWithParams executer)
        {
            string sqlInsert;
            string sqlUpdate;

            // ContainsElementType selects the SQL that includes the element_type column. The value
            // lists below must then get the extra value at the matching position.
            if (this.ContainsElementType)
            {
                sqlInsert = string.Format(
                    "INSERT INTO {0} (group_element_no, group_no, flag_no, group_element_label, group_element_help_text, group_element_template, group_element_position, label_owner_alignment, element_type) VALUES ((SELECT COALESCE((SELECT Max(group_element_no)::integer + 1 FROM {1} WHERE group_no=? AND flag_no=?), '10')), ?, ?, ?, ?, ?, ?, ?, ?) RETURNING group_element_no",
                    this.GroupElementRelation,
                    this.GroupElementRelation);
                sqlUpdate = string.Format(
                    "UPDATE {0} SET group_element_label=?, group_element_help_text=?, group_element_template=?, group_element_position=?, label_owner_alignment=?, element_type=? WHERE group_element_no=? AND group_no=? AND flag_no=?",
                    this.GroupElementRelation);
            }
            else
            {
                sqlInsert = string.Format(
                    "INSERT INTO {0} (group_element_no, group_no, flag_no, group_element_label, group_element_help_text, group_element_template, group_element_position, label_owner_alignment) VALUES ((SELECT COALESCE((SELECT Max(group_element_no)::integer + 1 FROM {1} WHERE group_no=? AND flag_no=?), '10')), ?, ?, ?, ?, ?, ?, ?) RETURNING group_element_no",
                    this.GroupElementRelation,
                    this.GroupElementRelation);
                sqlUpdate = string.Format(
                    "UPDATE {0} SET group_element_label=?, group_element_help_text=?, group_element_template=?, group_element_position=?, label_owner_alignment=? WHERE group_element_no=? AND group_no=? AND flag_no=?",
                    this.GroupElementRelation);
            }
            
            var sqlDelete = string.Format(
                "DELETE FROM {0} WHERE group_element_no=? AND group_no=? AND flag_no=?",
                this.GroupElementRelation);

            // A group element that is both new and deleted skips the insert and gets no SQL in the
            // deleted branch.
            if (groupElement.IsNew && !groupElement.IsDeleted)
            {
                // GroupNo and FlagNo first feed the numbering subselect, then fill the group_no
                // and flag_no columns.
                var values = new List<object>
                                 {
                                     groupElement.Group.GroupNo, groupElement.Group.Flag.FlagNo, groupElement.Group.GroupNo, groupElement.Group.Flag.FlagNo,
                                     groupElement.Label, 
                                     groupElement.HelpText,
                                     groupElement.Template,
                                     groupElement.Position,
                                     groupElement.OwnerAlignment
                                 };

                var valueNulls = new List<bool?>
                                     {
                                         false, false, false, false,
                                         true, 
                                         true, 
                                         true,
                                         false,
                                         true
                                     };

                // Element type is the last insert column, so appending its value keeps the values
                // in step with the placeholders.
                if (this.ContainsElementType)
                {
                    // Stored as "I" for instance-only elements and "T" for type-only ones.
                    values.Add(groupElement.ElementType == ElementType.InstanceOnly ? "I" : "T");
                    valueNulls.Add(false);
                }

                var result = executer.ExecuteQueryParams(sqlInsert, values.ToArray(), valueNulls.ToArray());

                if (!result.Success)
                {
                    return false;
                }

                // The assigned number is stored before the fields are saved below, because the
                // field SQL reads it through field.GroupElement.
                groupElement.GroupElementNo = result.FieldGetStringByName("group_element_no");
                groupElement.ResetIsDeleted();
            }
            else if (groupElement.IsDeleted)
            {
                if (!groupElement.IsNew)
                {
                    // The order flag, group, element follows the check's WHERE text. The delete
                    // below passes them in reverse to match its own WHERE clause.
                    var sqlParams = new object[] { groupElement.Group.Flag.FlagNo, groupElement.Group.GroupNo, groupElement.GroupElementNo };

                    if (!this.CheckDependantValues("flag_no=? AND group_no=? AND group_element_no=?", sqlParams, executer))
                    {
                        groupElement.ResetIsDeleted();
                        return true;
                    }

                    using (var result = executer.ExecuteQueryParams(sqlDelete, new object[] { groupElement.GroupElementNo, groupElement.Group.GroupNo, groupElement.Group.Flag.FlagNo }))
                    {
                        if (!result.Success)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            else if (groupElement.HasChanged)
            {
                var values = new List<object>
                                 {
                                     groupElement.Label, 
                                     groupElement.HelpText,
                                     groupElement.Template, 
                                     groupElement.Position,
                                     groupElement.OwnerAlignment
                                };

                var valueNulls = new List<bool?> { true, true, true, false, true };

                // In the update the element type value goes after label_owner_alignment but before
                // the three key values, matching the SET list followed by the WHERE clause.
                if (this.ContainsElementType)
                {
                    values.Add(groupElement.ElementType == ElementType.InstanceOnly ? "I" : "T");
                    valueNulls.Add(false);
                }

                values.Add(groupElement.GroupElementNo);
                values.Add(groupElement.Group.GroupNo);
                values.Add(groupElement.Group.Flag.FlagNo);
                
                valueNulls.Add(false);
                valueNulls.Add(false);
                valueNulls.Add(false);
                
                using (var result = executer.ExecuteQueryParams(sqlUpdate, values.ToArray(), valueNulls.ToArray()))
                {
                    if (!result.Success)
                    {
                        return false;
                    }

                    groupElement.ResetIsDeleted();
                }
            }

            groupElement.ResetHasChanged();
            groupElement.ResetIsNew();

            // Fields are saved only when there are any, and only after the element row is written,
            // so new fields can use its number.
            if (groupElement.Fields.Count > 0 && !this.SaveFields(groupElement.Fields, executer))
            {
                return false;
            }

            groupElement.RemoveDeletedFields();

            return true;
        }

        /// <summary>
        /// Checks the dependant values by deleting the data that's attached to the field
        /// </summary>
        /// <param name="fieldWhere">The field where text</param>
        /// <param name="fieldParameters">The field parameters</param>
        /// <param name="executer">The executer</param>
        /// <returns><c>false</c> if deletion failed otherwise, <c>true</c></returns>
        private bool CheckDependantValues(string fieldWhere, object[] fieldParameters, ISqlExecuterWithParams executer)
        {
            // With no dependent tables nothing can block the deletion, so success is reported.
            if (!this.DataDependantTables.Any())
            {
                return true;
            }
            var dataCollector = new List<object>();
            // Uses the same summed-count pattern as IsDependant, but with the caller's WHERE text
            // and its parameters repeated once per table. Two tables and a two-parameter clause
            // give four parameters.
            var sql = "SELECT 0";
            foreach (var dataDependantTable in DataDependantTables)
            {
                sql += string.Format(" + (SELECT count(*) FROM {0} WHERE {1})", dataDependantTable, fieldWhere);
                dataCollector.AddRange(fieldParameters);
            }

            var sqlResult = executer.ExecuteQueryParams(sql, dataCollector.ToArray());
            if (!sqlResult.Success)
            {
                return false;
            }

            // The user is asked only when some table holds dependent rows; a total of zero skips
            // straight to success.
            if (sqlResult.FieldGetInt(1) > 0)
            {
                if (this.messageBoxService.YesNoWarning(Language.GetLang("LANG_CONFIRM_DELETE_DYNAMIC_FIELD_2")) == MessageBoxResult.No)
                {
                    return false;
                }

                // After the user agrees, each table is counted again and its matching rows deleted
                // only when it has any. A failing count or delete returns false, and deletions
                // already done in earlier tables stay in place.
                foreach (var dataDependantTable in DataDependantTables)
                {
                    sql = string.Format("SELECT count(*) FROM {0} WHERE {1}", dataDependantTable, fieldWhere);
                    sqlResult = executer.ExecuteQueryParams(sql, fieldParameters);
                    if (!sqlResult.Success)
                    {
                        return false;
                    }

                    if (sqlResult.FieldGetInt(1) != 0)
                    {
                        sql = string.Format("DELETE FROM {0} WHERE {1}", dataDependantTable, fieldWhere);
                        sqlResult = executer.ExecuteQueryParams(sql, fieldParameters);
                        if (!sqlResult.Success)
                        {
                            return false;
                        }
                    }
                }
            }

            // True tells the caller it may go on to delete its own row.
            return true;
        }

        /// <summary>
        /// Delete the data that's saved when removing a field
        /// </summary>
        /// <param name="field">Field cache</param>
        /// <param name="oldValue">Old value (the value which will be deleted)</param>
        /// <param name="executer">Executer</param>
        private void DeleteDependantValues(FieldCache field, string oldValue, ISqlExecuterWithParams executer)
        {
            if (this.DataDependantTables.Length == 0)
            {
                return;
            }

            // Parameter order follows the WHERE clause: the old text value, then the flag, group,
            // group element and field numbers.
            var param = new object[] { oldValue, field.FlagNo, field.GroupNo, field.GroupElementNo, field.FieldNo };

            foreach (var dataDependantTable in DataDependantTables)
            {
                var sqlUpdate = "DELETE FROM " + dataDependantTable +
                            " WHERE text_data=? AND flag_no=? AND group_no=? AND group_element_no=? AND field_no=?";
                var result = executer.ExecuteQueryParams(sqlUpdate, param);
                if (!result.Success)
                {
                    continue;
                }
            }
        }
        
        /// <summary>
        /// Casts a object[] right to the database
        /// </summary>
        /// <param name="array">Array</param>
        /// <returns>Array in db format</returns>
        private string FromObjectArrayToDb(IReadOnlyList<object> array)
        {
            // An empty list becomes the PostgreSQL empty-array literal {}.
            if (array.Count == 0)
            {
                return "{}";
            }

            var ret = "{";

            for (var i = 0; i < array.Count; i++)
            {
                // A nested object array recurses into an inner literal, so [1, [2, 3]] becomes {1,
                // {2, 3}}.
                if (array[i].GetType() == typeof(object[]))
                {
                    ret += this.FromObjectArrayToDb((object[])array[i]);
                }
                else if (array[i] is int)
                {
                    // Integers are written bare; any other value is quoted and escaped as text.
                    ret += array[i];
                }
                else
                {
                    ret += "\"" + this.EscapePgArrayText(array[i].ToString()) + " \"";
                }

                // Elements are separated by ", ", with no separator after the last one.
                if (i < array.Count - 1)
                {
                    ret += ", ";
                }
            }

            ret += "}";

            return ret;
        }

        /// <summary>
        /// Escapes a string, so that it can be safely used in PostgreSQL text array literals.
        /// </summary>
        /// <param name="text">The text to escape.</param>
        /// <returns>Escaped text</returns>
        private string EscapePgArrayText(string text)
        {
            // Surrounding whitespace is trimmed, then backslashes are doubled before quotes are
            // escaped. In the other order, the backslash added before each quote would be doubled
            // as well. For example, a"b becomes a\"b and a\b becomes a\\b.
            return text.Trim().Replace(@"\", @"\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Update the row in another table when saving cache
        /// </summary>
        /// <param name="field">Field cache</param>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        /// <param name="executer">Executer</param>
        private void UpdateDependantValues(FieldCache field, string oldValue, string newValue, ISqlExecuterWithParams executer)
        {
            if (this.DataDependantTables.Length == 0)
            {
                return;
            }

            // newValue comes first for SET text_data=?, followed by the old value and the four key
            // numbers for the WHERE clause.
            var param = new object[] { newValue, oldValue, field.FlagNo, field.GroupNo, field.GroupElementNo, field.FieldNo };

            foreach (var dataDependantTable in DataDependantTables)
            {
                // Each dependent table receives the same statement with the same parameter array.
                var sqlUpdate = "UPDATE " + dataDependantTable +
                            " SET text_data=? WHERE text_data=? AND flag_no=? AND group_no=? AND group_element_no=? AND field_no=?";
                executer.ExecuteNoneQueryParams(sqlUpdate, param);
            }
        }
        #endregion Private methods
    }
}
