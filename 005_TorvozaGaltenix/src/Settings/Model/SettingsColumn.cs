/*
 * Base column definition that decorators wrap, holding the name, label, database type, help text
 * and a list of validators. Validate runs every validator and keeps the non-empty messages. IsA is
 * always false here, so a type check only matches through a decorator layer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model
{
    public class SettingsColumn : ISettingsColumn
    {
        /// <summary>
        /// The label defaults to "LANG_" plus the upper-cased name, e.g. "name" -&gt; "LANG_NAME".
        /// </summary>
        public SettingsColumn(string columnName) : this(columnName, "LANG_" + columnName.ToUpper(), DbType.String)
        {
        }

        public SettingsColumn(string columnName, DbType type) : this(columnName, "LANG_" + columnName.ToUpper(), type)
        {
        }

        public SettingsColumn(string columnName, string columnLabelConstant, DbType type)
        {
            this.ColumnName = columnName;
            // Only a null label falls back to the name with its first letter upper-cased.
            this.ColumnLabel = columnLabelConstant ?? columnName.ToUpperFirstLetter();
            this.DataType = type;
            this.ValidationLogic = new List<Func<string, string>>();
        }

        public string ColumnName { get; private set; }

        public string ColumnLabel { get; private set; }

        public string HelpText { get; set; }

        public DbType DataType { get; private set; }

        protected IList<Func<string, string>> ValidationLogic { get; set; }

        public ISettingsColumn ValidateFor(Func<string, string> validator)
        {
            this.ValidationLogic.Add(validator);
            // Returns the column itself, so several ValidateFor calls can be chained.
            return this;
        }

        public IEnumerable<string> Validate(string value)
        {
            return
                this.ValidationLogic.Select(x => x.Invoke(value))
                    .Where(x => !string.IsNullOrEmpty(x))
                    .ToList();
        }

        public bool IsA<T>() where T : ISettingsColumn
        {
            return false;
        }
    }
}
