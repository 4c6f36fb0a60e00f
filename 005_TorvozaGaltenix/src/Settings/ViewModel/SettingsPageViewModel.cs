/*
 * Runs a settings editing page by wiring a control bar, a table view model and the page view
 * together, and sends Add, Edit and Delete commands to dialogs that change rows in memory only.
 * Each row carries a state, and saving looks up a persister for that state. All rows are written
 * inside one transaction, which is committed only if no persister fails or throws and, when a
 * position column exists, position normalization also succeeds. OnDelete, OnSave, CanDeleteIf,
 * NoAdd and HelpText configure the page after construction and return the same instance so calls
 * can be chained. Closing with unsaved changes offers to save before Close is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.Model.Persisters;
using Torvoza.Galtenix.Settings.View;
using Frontend.WPF.ViewModel;
using Frontend.WPF.Dialogs;
using System.Windows;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    using Language = Languages.Language;
    public class SettingsPageViewModel : ViewModelBase<SettingsPageView>, IDetail
    {
        private readonly SettingsTable mapping;

        private SettingsRow selection;

        /// <summary>
        /// One persister per row state; Default maps to a no-op so unchanged rows pass through a
        /// save without writes.
        /// </summary>
        private IDictionary<SettingsRowState, IPersister> persisters = new Dictionary<SettingsRowState, IPersister>();

        public SettingsPageViewModel(SettingsPageView view, SettingsTable mapping, IPersister insertPersister = null, IPersister updatePersister = null, IPersister deletePersister = null)
            : base(view)
        {
            Controls = new SettingsControlViewModel(new SettingsControlView());

            persisters[SettingsRowState.Default] = new NoopPersister();
            // A persister passed by the caller replaces the default built from the mapping, and
            // null keeps the default.
            persisters[SettingsRowState.Edited] = updatePersister ?? new DefaultUpdatePersister(mapping);
            persisters[SettingsRowState.Deleted] = deletePersister ?? new DefaultDeletePersister(mapping);
            persisters[SettingsRowState.New] = insertPersister ?? new DefaultInsertPersister(mapping);

            Controls.Add += Controls_Add;
            Controls.Edit += Controls_Edit;
            Controls.Delete += Controls_Delete;

            // By default every delete is allowed with an empty message; OnDelete replaces this
            // check.
            BeforeDelete = row => new Tuple<bool, string>(true, string.Empty);

            AfterSave = () => { };

            // Reloading after the save rebuilds the rows from what the mapping reads back, so the
            // table shows stored data even when the save rolled back.
            View.Save += () =>
            {
                SaveChanges();
                Table.Reload();
            };
            View.Close += OnClose;
            View.Undo += View_Undo;

            Table = new SettingsTableViewModel(mapping);
            // Double-click and delete in the table reach the same handlers as the control bar
            // buttons.
            Table.Edit += Controls_Edit;
            Table.Delete += Controls_Delete;
            Table.SelectionChanged += Table_SelectionChanged;

            this.mapping = mapping;

            // First throws when no column is a KeySettingsColumn, so the mapping must contain a
            // key column.
            var keyIndex = this.mapping.Columns.First(x => x.IsA<KeySettingsColumn>());

            // Each multi-select column wraps the current persisters: for deletes the many-to-many
            // persister is the first argument, for inserts and updates the second. With two such
            // columns, Deleted becomes Composite(M2, Composite(M1, base)).
            foreach (var x in this.mapping.Columns.Where(x => x.IsA<MultiSelectSettingsColumn>()))
            {
                persisters[SettingsRowState.Deleted] = new CompositePersister(new ManyToManyDeletePersister(this.mapping, keyIndex, x), persisters[SettingsRowState.Deleted]);
                persisters[SettingsRowState.New] = new CompositePersister(persisters[SettingsRowState.New], new ManyToManyInsertPersister(this.mapping, keyIndex, x));
                persisters[SettingsRowState.Edited] = new CompositePersister(persisters[SettingsRowState.Edited], new ManyToManyUpdatePersister(this.mapping, keyIndex, x));
            }
        }

        public event Action Close;

        public Func<SettingsRow, Tuple<bool, string>> BeforeDelete { get; private set; }

        public Action AfterSave { get; set; }

        public SettingsControlViewModel Controls { get; private set; }

        public SettingsTableViewModel Table { get; private set; }

        public bool IsDirty
        {
            get
            {
                // Reports false while Table is still null.
                return Table?.IsDirty ?? false;
            }
        }

        /// <summary>
        /// The setter keeps Controls.HasSelection in step with the selection, so assign through
        /// this property rather than the field.
        /// </summary>
        private SettingsRow Selection
        {
            get
            {
                return selection;
            }
            set
            {
                selection = value;
                Controls.HasSelection = (value != null);
            }
        }

        public SettingsPageViewModel OnDelete(Func<SettingsRow, Tuple<bool, string>> predicate)
        {
            BeforeDelete = predicate;
            return this;
        }

        public void SaveChanges()
        {
            mapping.Executer.BeginTransaction();

            bool success = true;

            // Rows are persisted in table order, and the first false result or exception stops the
            // loop; an exception's message is shown through Error.
            foreach (var row in Table.Rows.Select(x => x.Row))
            {
                try
                {
                    if (!persisters[row.State].Persist(row))
                    {
                        success = false;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    Error(ex.Message);
                    break;
                }
            }

            // Normalization runs inside the same transaction, so if it fails, every row write is
            // also rolled back.
            if (success && mapping.Columns.Any(x => x.IsA<PositionSettingsColumn>()))
            {
                success = new PositionNormalizer(mapping).Normalize();
            }

            if (success)
            {
                mapping.Executer.Commit();
            }
            else
            {
                mapping.Executer.Rollback();
            }
            // AfterSave runs after a commit and after a rollback alike.
            this.AfterSave();
        }

        public SettingsPageViewModel OnSave(Action action)
        {
            AfterSave = action;
            return this;
        }

        public SettingsPageViewModel CanDeleteIf(Func<bool> canDeleteFunc)
        {
            // canDeleteFunc is evaluated once, when the page is configured, not on each delete;
            // Hidden keeps the button's layout space, unlike NoAdd's Collapsed.
            Controls.DeleteVisibility = (canDeleteFunc()) ? Visibility.Visible : Visibility.Hidden;

            return this;
        }

        public SettingsPageViewModel NoAdd()
        {
            Controls.AddVisibility = Visibility.Collapsed;

            return this;
        }

        public SettingsPageViewModel HelpText(string helpTextKey)
        {
            Table.HelpText = Languages.Language.GetLang(helpTextKey);

            return this;
        }

        private void Controls_Edit()
        {
            var dialog = new SettingsEditViewModel(new SettingsEditView(), mapping.Columns, Selection);
            dialog.Commit += (x) =>
                {
                    // Commit replaces the selected row's values with the list from the dialog;
                    // nothing happens if the dialog is cancelled.
                    Selection.Edit(x.ToList());
                };
            DialogHelper.ShowDialog((Window)dialog.View, dialog, true);
            Table.View.ResetFocus();
            Notify(() => IsDirty);

            Table.Refresh();
        }

        private void Controls_Add()
        {
            // Starting values follow column order: a column's DefaultValue when it is a
            // DefaultValueSettingsColumn, otherwise an empty string.
            var values = this.mapping.Columns.Select(x => (x.IsA<DefaultValueSettingsColumn>()) ? ((SettingsColumnDecorator)x).As<DefaultValueSettingsColumn>().DefaultValue : string.Empty);            
            var row = new SettingsRow(values, SettingsRowState.New);           
            // Moves the new row's position past the current maximum before the dialog shows it.
            row = Table.NormalizeRow(row);
            var dialog = new SettingsEditViewModel(new SettingsEditView(), mapping.Columns, row);
            // The row joins the table only on commit, so a cancelled dialog leaves the table
            // unchanged.
            dialog.Commit += (x) =>
                {
                    row.Edit(x.ToList());
                    Table.Add(row);
                    Notify(() => IsDirty);
                };
            dialog.ShowDialog();
        }

        private void Controls_Delete()
        {
            // When Item1 is false, the delete is refused and Item2 is shown as the error.
            var canDelete = BeforeDelete(Selection);

            if (!canDelete.Item1)
            {
                Error(canDelete.Item2);
                return;
            }

            if (AskForBool(Languages.Language.GetLang("LANG_CONFIRM_DELETE_RECORD")))
            {
                // New rows were never stored, so they are removed outright; stored rows are only
                // marked, leaving the delete persister to remove them at save.
                if (selection.State == SettingsRowState.New)
                {
                    Table.Remove(Selection);
                    // important to reset the selection when an element got removed
                    Selection = null;
                }
                else
                {
                    Selection.MarkAsDeleted();

                }
            }

            Notify(() => IsDirty);

            Table.Refresh();
        }

        private void Table_SelectionChanged(SettingsRow obj)
        {
            Selection = obj;
        }

        private void View_Undo()
        {
            // Undo reloads from the mapping, which discards every unsaved add, edit and delete.
            if (AskForBool(Languages.Language.GetLang("LANG_CONFIRM_UNDO")))
            {
                Table.Reload();
                Notify(() => Table);
                Notify(() => IsDirty);
            }
        }

        private void OnClose()
        {
            // The prompt appears only when there are changes, and Close is raised even if the user
            // declines to save.
            if (IsDirty && AskForBool(Languages.Language.GetLang("LANG_ASK_TO_SAVE_CHANGES")))
            {
                SaveChanges();
                Table.Reload();
            }
            Close();
        }
    }
}
