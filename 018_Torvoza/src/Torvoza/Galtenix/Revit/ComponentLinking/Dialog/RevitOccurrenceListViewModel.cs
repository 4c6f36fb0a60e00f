/*
 * Backs a single-selection, client-sorted list of occurrences on a ParametricItemListView.
 * LoadItems stores a database filter and an in-memory filter function, then runs RebuildItems.
 * Reloading clears the list and queries occurrences for the visible columns only. It then applies
 * the function and wraps each result in an OccurrenceVM. Selection changes from the view are
 * cached and republished as plain occurrences through SelectionChanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
    public class RevitOccurrenceListViewModel : ViewModelBase<ParametricItemListView>
    {
        public RevitOccurrenceListViewModel()
            : base(new ParametricItemListView())
        {
            Items = new ObservableCollection<OccurrenceVM>();

            // The default columns are classification number, room function number, room name and
            // quantity. The room fields are reached through the Room property.
            ColumnBuilder = new ItemPropertyMapperGridListColumnBuilder<Occurrence>(ItemPropertyMapperFactory.Create<Occurrence>());
            ColumnBuilder.SetDefaultColumn(o => o.ClassificationNumber);
            ColumnBuilder.SetDefaultColumn(o => o.Room, r => r.RoomFunctionNumber);
            ColumnBuilder.SetDefaultColumn(o => o.Room, r => r.Name);
            ColumnBuilder.SetDefaultColumn(o => o.Quantity);

            View.SelectionChanged += UpdateCurrentSelection;

            // The column definitions are fetched under the "RevitLinkOccurrenceList" key after the
            // defaults above are registered.
            ColumnDefinitions = ColumnBuilder.GetColumnDefinitions("RevitLinkOccurrenceList");

            RebuildItems = new DelegateCommand(o => ReloadItems());
        }

        public bool MultiSelection
        {
            get { return false; }
        }

        public bool ClientSideSorting
        {
            get { return true; }
        }

        public DelegateCommand RebuildItems { get; set; }

        public GridListViewColumnDefinitionsManager ColumnDefinitions { get; set; }

        public ItemPropertyMapperGridListColumnBuilder<Occurrence> ColumnBuilder { get; set; }

        public ObservableCollection<OccurrenceVM> Items { get; }

        public event System.Action<IEnumerable<Occurrence>> SelectionChanged;

        public IEnumerable<OccurrenceVM> SelectedItems =>
            selectedItems ?? Enumerable.Empty<OccurrenceVM>();

        private IList<OccurrenceVM> selectedItems;

        /// <summary>
        /// Both values are stored before RebuildItems runs. ReloadItems invokes FilterFunc
        /// directly, so a null function throws there.
        /// </summary>
        public void LoadItems(DbFilter filter,
            System.Func<IEnumerable<Occurrence>, IEnumerable<Occurrence>> filterFunc)
        {
            Filter = filter;
            FilterFunc = filterFunc;

            RebuildItems.Execute(null);
        }

        public DbFilter Filter { get; set; }
        public System.Func<IEnumerable<Occurrence>, IEnumerable<Occurrence>> FilterFunc { get; set; }

        public class OccurrenceVM : ParametricItemListItemViewModelBase<Occurrence>
        {
            public override bool IsReadOnly
            {
                get
                {
                    // The read-only state is evaluated on every access, against the current
                    // project's user.
                    return Item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser);
                }
            }
        }

        protected virtual void FireSelectionChanged(IEnumerable<Occurrence> obj)
        {
            SelectionChanged?.Invoke(obj);
        }

        private void UpdateCurrentSelection(IList obj)
        {
            // Only OccurrenceVM entries are kept from the view's selection. SelectedItems reads
            // this cache and stays empty until the first selection event.
            selectedItems = obj.OfType<OccurrenceVM>().ToList();
            FireSelectionChanged(
                selectedItems
                    .Select(vm => vm.Item)
            );
        }

        private void ReloadItems()
        {
            // Clearing first ensures that rows from an earlier load do not mix with the new
            // results.
            Items.Clear();

            var builder = new OccurrenceMapperBuilder(
                DbItemMapperManager.GetInstance<Occurrence>(),
                new SqlExecuter(ErrorHandling.Throw),
                ProjectBase.CurrentInstance
            );

            // The database is asked only for the attributes behind the currently visible columns.
            // FilterFunc then narrows the returned occurrences in memory before each one is
            // wrapped.
            var newItems = FilterFunc(
                    builder.GetItems(
                        ColumnBuilder.GetAttributesForColumnDefinitions(ColumnDefinitions.GetCurrentVisibleColumns())
                            .ToList(),
                        Filter
                    )
                )
                .Select(o =>
                    new OccurrenceVM
                    {
                        Item = o
                    }
                );
            // The lazy Select runs here, creating the view models as they are added to the cleared
            // collection.
            Items.AddRangeUnique(newItems);
        }
    }
}
