/*
 * Decorators for columns whose values come from outside the main table. MultiSelectSettingsColumn
 * wraps a combo column and stores the relation table, its key column, a subquery builder and an
 * optional fixed value expression. SettingsTable.Read and the many-to-many persisters use these.
 */
using System;
using Infrastructure.ORM;

namespace Torvoza.Galtenix.Settings.Model
{
    public class ArraySettingsColumn<TItem> : SettingsColumnDecorator where TItem : DbParametricItem
    {
        public ArraySettingsColumn(ISettingsColumn settingsColunm) : base(settingsColunm)
        {
        }
    }

    public class MultiSelectSettingsColumn : SettingsColumnDecorator
    {
        public MultiSelectSettingsColumn(ISettingsColumn settingsColunm, string keyColumnName, string tableName, Func<string, string> selectMappingValuesAs, string selectMappingColumnId)
            : base(settingsColunm)
        {
            // IsA searches the whole decorator chain, so the combo may sit under other decorators;
            // any other column throws.
            if (!settingsColunm.IsA<ComboSettingsColumn>())
            {
                throw new ApplicationException("Can apply a multiselect only on a combo column");
            }

            KeyColumnName = keyColumnName;
            TableName = tableName;
            GetSelectMappingValuesColumnAsFunc = selectMappingValuesAs;
            // When set, this text takes the place of the value's '?' in
            // ManyToManyDeletePersister's DELETE.
            SelectMappingColumnId = selectMappingColumnId;
        }

        public string KeyColumnName { get; private set; }

        public string TableName { get; private set; }

        /// <summary>
        /// Takes the main table's name and returns subquery SQL, which Read puts in parentheses and
        /// aliases.
        /// </summary>
        public Func<string, string> GetSelectMappingValuesColumnAsFunc { get; private set; }
        public string SelectMappingColumnId { get; private set; }
    }
}
