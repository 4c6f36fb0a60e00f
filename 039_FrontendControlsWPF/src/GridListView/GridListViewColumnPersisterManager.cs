using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Framework.Configuration;
using Infrastructure.TypeDiscovery;

namespace Frontend.Controls.WPF.GridListView {
    /// <summary>
    /// Every operation is a no-op when no matching saver is registered.
    /// </summary>
    public class GridListViewColumnPersisterManager : IGridListViewColumnDefinitionsStatePersister {
        private readonly string key;
        private IEnumerable<IGridListViewSaver> statePersisters;
        private List<IDefaultGridListViewColumnInfo> systemDefaultColumns;

        public GridListViewColumnPersisterManager(string key) {
            this.key = key;
        }

        /// <summary>
        /// Resolved from the container on first use and cached; every later call sees that same set
        /// of savers.
        /// </summary>
        private IEnumerable<IGridListViewSaver> StatePersisters {
            get {
                return statePersisters ?? (statePersisters = Configure.Instance.Container.Get<IInstancesOf<IGridListViewSaver>>());
            }
        }

        /// <summary>
        /// May be called more than once; columns accumulate and AddRangeUnique keeps them free of
        /// duplicates. Until the first call the list stays null, which Load treats as having no
        /// system defaults.
        /// </summary>
        public void AddSystemDefaultColumns(IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumnsToAdd) {
            systemDefaultColumns = systemDefaultColumns ?? new List<IDefaultGridListViewColumnInfo>();
            systemDefaultColumns.AddRangeUnique(systemDefaultColumnsToAdd);
        }

        public void SaveDefault(IList<IAttributeDefinition> editorState) {
            var definitions = editorState.OfType<IGridListViewColumnDefinition>().ToList();
            if (string.IsNullOrEmpty(key)) {
                return;
            }
            var p = StatePersisters.OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            if (p != null) {
                p.Save(key, definitions);
            }
        }

        public void DeleteDefault() {
            if (string.IsNullOrEmpty(key)) {
                return;
            }
            var p = StatePersisters.OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            if (p != null) {
                p.Delete(key);
            }
        }

        /// <summary>
        /// Unlike the other default operations, this runs even with an empty key, since system
        /// default columns can still supply the column's default values.
        /// </summary>
        public void ResetToDefault(IAttributeDefinition def) {
            var definition = def as IGridListViewColumnDefinition;
            if (definition == null) {
                return;
            }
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
            return p != null && p.CanLoad(key);
        }

        /// <summary>
        /// True when any column's visibility or position departs from its default: an optional-off
        /// column shown, an optional-on column hidden, or a shown column moved. Hidden columns are
        /// never compared by position, and an empty list gives false.
        /// </summary>
        public bool IsDifferentFromDefault(IList<IAttributeDefinition> columnState) {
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
                p.Save(key, columnState);
            }
        }

        /// <summary>
        /// Default layout is applied before the user layout so user settings win. With no key, only
        /// system default columns are applied and the user layout is skipped; with neither a key
        /// nor system defaults, nothing loads.
        /// </summary>
        public void Load(IGridListViewColumnDefinitionsManager manager) {
            if (string.IsNullOrEmpty(key) && systemDefaultColumns == null) {
                return;
            }
            var statePersisters = StatePersisters.ToList();
            if (!statePersisters.Any()) {
                return;
            }

            var pDefault = statePersisters.OfType<IGridListViewDefaultSetupPersister>().FirstOrDefault();
            if (pDefault != null) {
                pDefault.Load(key, manager, systemDefaultColumns);
            }

            var pUser = statePersisters.OfType<IGridListViewUserSaver>().FirstOrDefault();
            if (pUser != null && !string.IsNullOrEmpty(key)) {
                pUser.Load(key, manager);
            }
        }
    }
}
