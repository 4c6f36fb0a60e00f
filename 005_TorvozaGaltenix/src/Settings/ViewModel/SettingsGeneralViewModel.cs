/*
 * Shows and saves the preferences of one value_group section as a single editable row. Reload
 * reads the name, value, help text, type code and default of each preference and turns every row
 * into a settings column. It then appends any extra columns and builds a fresh
 * SettingsEditViewModel over the combined lists. Saving writes each edited preference back to the
 * preferences table by name, hands extra-column values to their own Persist, and reloads. Every
 * WithExtraColumn and WithValidator call rebuilds the editor, so unsaved edits in the previous one
 * are lost.
 */
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.Model.Persisters;
using Torvoza.Galtenix.Settings.View;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using Infrastructure.Data;
using Frontend.WPF.ViewModel;
using Languages;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    using Language = Languages.Language;
    public class SettingsGeneralViewModel : ViewModelBase<SettingsGeneralView>, IDetail
    {
        private readonly ISqlExecuter executer;
        private readonly string section;

        /// <summary>
        /// columns and values are parallel lists: preference rows first, in read order, then the
        /// extra columns in the order they were added.
        /// </summary>
        private IEnumerable<ISettingsColumn> columns;
        private IEnumerable<string> values;
        private readonly IList<ExtraColumn> extraColumns = new List<ExtraColumn>();

        /// <summary>
        /// Keyed by preference name; applied to the matching column on each Reload.
        /// </summary>
        private readonly IDictionary<string, Func<string, string>> validators = new Dictionary<string, Func<string, string>>();

        public SettingsGeneralViewModel(SettingsGeneralView view, ISqlExecuter executer, string section) : base(view)
        {
            this.executer = executer;
            this.section = section;

            Reload();
        }

        public event Action Close;

        public SettingsEditViewModel Edit { get; private set; }

        /// <summary>
        /// Reads the Edit built by the most recent Reload, since Reload replaces it.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return Edit.IsDirty;
            }
        }

        public bool IsValid
        {
            get
            {
                return Edit.IsValid;
            }
        }

        public SettingsGeneralViewModel WithExtraColumn(ExtraColumn column)
        {
            extraColumns.Add(column);

            Reload();

            return this;
        }

        public SettingsGeneralViewModel WithValidator(string preferenceKey, Func<string, string> validator)
        {
            // A second validator for the same key replaces the first.
            if (!validators.ContainsKey(preferenceKey))
            {
                validators.Add(preferenceKey, validator);
            }
            else
            {
                validators[preferenceKey] = validator;
            }

            Reload();

            return this;
        }

        public void SaveChanges()
        {
            // Only edited entries are non-null here (see EditedValues), so unchanged preferences
            // are skipped below while extra columns are persisted on every save.
            values = Edit.EditedValues(false).ToList();

            // Key on name and write value, so each call updates the single preferences row with
            // that name.
            var table = new SettingsTable(executer, "preferences", new List<ISettingsColumn> { new SettingsColumn("name").Key(), new SettingsColumn("value") },
                null, null);

            for (var i = 0; i < values.Count(); i++)
            {
                if (values.ElementAt(i) != null || columns.ElementAt(i) is ExtraColumn)
                {
                    try
                    {
                        var column = columns.ElementAt(i);
                        if (column is ExtraColumn)
                        {
                            (column as ExtraColumn).Persist(values.ElementAt(i));
                        }
                        else
                        {
                            var value = ConvertStringToDbString(values.ElementAt(i), column.DataType);
                            new DefaultUpdatePersister(table).Persist(new SettingsRow(new List<string> { column.ColumnName, value,  }, SettingsRowState.Default));
                        }
                    }
                    catch(Exception e)
                    {
                        // A failure on one entry is reported and the loop goes on with the
                        // remaining entries.
                        Error(e.Message);
                    }
                }
            }

            // Rebuilds Edit from the stored data, so afterwards nothing is dirty.
            Reload();
        }

        private string ConvertStringToDbString(string value, DbType dataType)
        {
            if (dataType == DbType.Double)
            {
                return Convert.ToDouble(value).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return value;
            }
        }


        /// <summary>
        /// Maps the data_type code to a DbType. Blank, list ("a...") and foreign-key ("fk...")
        /// codes are strings, the single letters must match exactly, and anything else, including
        /// "nfk..." codes, falls back to String.
        /// </summary>
        private DbType StringToDbType(string type)
        {
            if (string.IsNullOrWhiteSpace(type))
            {
                return DbType.String;
            }
            if (type.StartsWith("a"))
            {
                return DbType.String;
            }
            else if (type.StartsWith("fk"))
            {
                return DbType.String;
            }

            var dict = new Dictionary<string, DbType>
            {
                { "s", DbType.String },
                { "d", DbType.Double },
                { "f", DbType.Double },
                { "i", DbType.Int32 },
                { "b", DbType.Boolean },
            };

            if (dict.ContainsKey(type))
            {
                return dict[type];
            }

            return DbType.String;
        }

        private void Reload()
        {
            // Single quotes in the section are doubled so the name stays inside the SQL string
            // literal.
            var table = new SettingsTable(executer, "preferences", new List<ISettingsColumn> { new SettingsColumn("name").Key(), new SettingsColumn("value"), new SettingsColumn("help_text") ,
                new SettingsColumn("data_type"), new SettingsColumn("default_value") }, $"WHERE value_group = '{section?.Replace("'", "''")}'", null);

            var previous = table.Read().ToList();

            columns = (previous.Select(x =>
                {
                    var columnName = x.Values.ElementAt(0);

                    // The label key is derived from the name, e.g. "max-rows" becomes
                    // "LANG_MAX_ROWS".
                    ISettingsColumn converted = new SettingsColumn(columnName, "LANG_" + columnName.Replace('-', '_').ToUpper(), StringToDbType(x.Values.ElementAt(3)))
                    {
                        HelpText = x.Values.ElementAt(2)
                    };

                    if (validators.ContainsKey(columnName))
                    {
                        converted = converted.ValidateFor(validators[columnName]);
                    }

                    if (x.Values.ElementAt(3).StartsWith("a"))
                    {
                        // Drops two leading characters and one trailing, so "a(x,y)" gives "x,y"
                        // and the choices "x" and "y"; the split runs each time the values are
                        // requested.
                        converted = converted.ForValues(() => x.Values.ElementAt(3).Substring(2, x.Values.ElementAt(3).Count() - 3).Split(','));
                    }

                    if(x.Values.ElementAt(3).StartsWith("fk"))
                    {
                        // "fk(t,c)" has seven characters, so Substring(3, 3) yields "t,c", taken
                        // as foreign table "t" and column "c" after trimming.
                        var foreignTable = x.Values.ElementAt(3).Substring(3, x.Values.ElementAt(3).Count() - 4).Split(',').ElementAt(0).Trim();
                        var foreignColumn = x.Values.ElementAt(3).Substring(3, x.Values.ElementAt(3).Count() - 4).Split(',').ElementAt(1).Trim();

                        converted = converted.ForValues(SettingsColumnExtensions.FromTable(executer, foreignTable, null).Column(foreignColumn));
                    }

                    if (x.Values.ElementAt(3).StartsWith("nfk"))
                    {
                        var foreignTable = x.Values.ElementAt(3).Substring(4, x.Values.ElementAt(3).Count() - 5).Split(',').ElementAt(0).Trim();
                        var foreignColumn = x.Values.ElementAt(3).Substring(4, x.Values.ElementAt(3).Count() - 5).Split(',').ElementAt(1).Trim();

                        // Same parsing as fk with one more prefix character, and an empty string
                        // is put first so no value can be chosen.
                        converted = converted.ForValues(() => new List<string> { string.Empty }.Concat(SettingsColumnExtensions.FromTable(executer, foreignTable, null).Column(foreignColumn)()));
                    }

                    return converted;
                })).Concat(extraColumns).ToList();


            // An empty stored value falls back to default_value; extra columns supply their own
            // initial values.
            values = (previous.Select(x => string.IsNullOrEmpty(x.Values.ElementAt(1)) ? x.Values.ElementAt(4) : x.Values.ElementAt(1)))
                .Concat(extraColumns.Select(x => x.GetInitialValue()));


            // A new view is created for each Reload, and its Close is routed to OnClose.
            var settingsView = new SettingsEditGeneralView();
            settingsView.Close += OnClose;
            Edit = new SettingsEditViewModel(settingsView, columns, new SettingsRow(values, SettingsRowState.Default));
            Edit.Commit += Edit_Commit;
            Notify(() => Edit);
        }

        private void Edit_Commit(IEnumerable<string> obj)
        {
            // SaveChanges re-reads the edits from Edit and keeps only the dirty ones.
            values = obj;

            SaveChanges();
        }

        private void OnClose()
        {
            // Declining to save closes without saving; agreeing while the data is invalid returns
            // without closing.
            if (IsDirty)
            {
                var save = AskForBool(Language.GetLang("LANG_ASK_TO_SAVE_CHANGES"));
                if (save)
                {
                    if (!IsValid)
                    {
                        return;
                    }

                    // CommitChanges runs the editor's Ok path, which raises Commit when dirty and
                    // so already reaches SaveChanges through Edit_Commit.
                    Edit.CommitChanges();
                    SaveChanges();
                }
            }

            Close();
        }
    }
}
