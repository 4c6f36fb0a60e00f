/*
 * Manages the saved column layout of a grid list view under one key. It lazily fetches the
 * registered savers from the container and hands each request to the first saver of the interface
 * it needs: default-setup persisters handle the shared default layout and user savers handle the
 * personal one. Load first applies the default layout, which is the stored defaults or else the
 * system defaults sorted by position, and records it as the columns' defaults. It then lays the
 * user's layout over it. An empty key turns off saving, deleting and user loading, but system
 * defaults added beforehand can still be loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Framework.Configuration;
using Infrastructure.TypeDiscovery;

namespace Frontend.Controls.WPF.GridListView {
    public class GridListViewColumnPersisterManager : IGridListViewColumnDefinitionsStatePersister {
        /// <summary>
        /// Names the stored layout. When it is null or empty, the save and delete methods do
        /// nothing and the Can methods return false.
        /// </summary>
        private readonly string key;
        private IEnumerable<IGridListViewSaver> statePersisters;
        /// <summary>
        /// Stays null until AddSystemDefaultColumns is called. Load and ResetToDefault read it and
        /// must cope with null.
        /// </summary>
        private List<IDefaultGridListViewColumnInfo> systemDefaultColumns;

        public GridListViewColumnPersisterManager(string key) {
            this.key = key;
        }

        private IEnumerable<IGridListViewSaver> StatePersisters {
            get {
                // Fetched from the container on first use and kept in the field for later calls.
                return statePersisters ?? (statePersisters = Configure.Instance.Container.Get<IInstancesOf<IGridListViewSaver>>());
            }
        }

        public void AddSystemDefaultColumns(IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumnsToAdd) {
            systemDefaultColumns = systemDefaultColumns ?? new List<IDefaultGridListViewColumnInfo>();
            // Repeated calls add to the same list rather than replacing it.
            systemDefaultColumns.AddRangeUnique(systemDefaultColumnsToAdd);
        }

        public void SaveDefault(IList<IAttributeDefinition> editorState) {
            // Only column definitions are saved; other attribute definitions in the list are
            // dropped.
            var definitions = editorState.OfType<IGridListViewColumnDefinition>().ToList();
            if (string.IsNullOrEmpty(key)) {
                return;
            }
            // Only the first matching persister is used. If there is none, the call does nothing
            // and reports no error.
            var p = StatePersisters.OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            if (p != null) {
                p.SaveColumnsAndWidth(key, definitions);
            }
        }

        public void DeleteDefault() {
            if (string.IsNullOrEmpty(key)) {
                return;
            }
            var p = StatePersisters.OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            if (p != null) {
                p.DeleteColumnsAndWidth(key);
            }
        }

        public void ResetToDefault(IAttributeDefinition def) {
            var definition = def as IGridListViewColumnDefinition;
            if (definition == null) {
                return;
            }
            // Unlike the other methods there is no key check here, so an empty key and a null
            // default list reach the persister as they are.
            var p = StatePersisters.ToList().OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            if (p != null) {
                p.ResetToDefault(key, definition, systemDefaultColumns);
            }
        }

        public bool CanSaveDefault() {
            if (string.IsNullOrEmpty(key)) {
                return false;
            }
            var p = StatePersisters.OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            return p != null && p.CanSave;
        }

        public bool CanDeleteDefault() {
            if (string.IsNullOrEmpty(key)) {
                return false;
            }
            var p = StatePersisters.OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            return p != null && p.CanDelete(key);
        }

        public bool IsDifferentFromDefault(IList<IAttributeDefinition> columnState) {
            // Reports a change if a column is shown against its default, hidden against its
            // default, or shown at a position other than its default. Hidden columns' positions
            // are ignored, and an empty list gives false.
            return columnState.Any(d => (d.IsIncluded && d.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF) ||
                                        (!d.IsIncluded && d.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON) ||
                                        (d.IsIncluded && (d.CurrentPosition != d.DefaultPosition)));
        }

        public void Save(IList<IGridListViewColumnDefinition> columnState) {
            if (string.IsNullOrEmpty(key)) {
                return;
            }
            var p = StatePersisters.OfType<IGridListViewUserSaver>().FirstOrDefault();
            if (p != null) {
                p.SaveColumnsAndWidth(key, columnState);
            }
        }

        public void Load(IGridListViewColumnDefinitionsManager manager) {
            // With no key, only the system defaults can still be applied.
            if (string.IsNullOrEmpty(key) && systemDefaultColumns == null) {
                return;
            }
            var statePersisters = StatePersisters.ToList();
            if (!statePersisters.Any()) {
                return;
            }

            var pDefault = statePersisters.OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            if (pDefault != null) {
                // The project's saved default layout, else the system defaults.
                var defaults = string.IsNullOrEmpty(key) ? new List<IDefaultGridListViewColumnInfo>() : pDefault.Load(key).ToList();
                if (!defaults.Any() && systemDefaultColumns != null) {
                    defaults = systemDefaultColumns.OrderBy(d => d.Position).ToList();
                }
                // Passing true also stores the applied positions and widths as each column's
                // defaults.
                ApplyLayout(manager, defaults.Select(d => new RegistryColumnValue(d.StringId, d.Width)).ToList(), true);
            }

            var pUser = statePersisters.OfType<IGridListViewUserSaver>().FirstOrDefault();
            if (pUser != null && !string.IsNullOrEmpty(key)) {
                // Applied after the defaults, so the user's order and widths win, while the
                // defaults recorded in the step before stay unchanged.
                ApplyLayout(manager, pUser.LoadDefaults(key).ToList(), false);
            }
        }

        /// <summary>
        /// Shows exactly the layout's columns (mandatory ones stay as they are), in its order and
        /// widths (a width of 0 or less keeps the column's); a default layout sets the defaults
        /// too. An empty layout changes nothing.
        /// </summary>
        private static void ApplyLayout(IGridListViewColumnDefinitionsManager manager, IList<RegistryColumnValue> layout, bool isDefault) {
            if (!layout.Any()) {
                return;
            }
            // Hides every non-mandatory column first, so only the layout's columns end up shown.
            foreach (var column in manager.GetCurrentVisibleColumns().Where(c => c.IncludeOption != ListViewColumnIncludeOption.MANDATORY)) {
                column.IsIncluded = false;
            }
            var position = 1;
            foreach (var entry in layout) {
                // An id the manager does not know returns null and is skipped without using a
                // position.
                var column = manager.AddColumnColumnById(entry.StringId);
                if (column == null) {
                    continue;
                }
                column.IsIncluded = true;
                // Positions count only the columns found, so a layout of A, unknown, B gives A
                // position 1 and B position 2.
                column.CurrentPosition = position++;
                if (entry.Width > 0) {
                    column.CurrentWidth = entry.Width;
                }
                if (isDefault) {
                    // Copied after the width update, so the defaults match what was just applied.
                    column.DefaultPosition = column.CurrentPosition;
                    column.DefaultWidth = column.CurrentWidth;
                }
            }
        }
    }
}
