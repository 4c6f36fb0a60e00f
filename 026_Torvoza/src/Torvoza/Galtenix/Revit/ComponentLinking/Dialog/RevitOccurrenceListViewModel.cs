/*
 * Shows a list of occurrences in a grid view and reports which ones the user selects. The
 * constructor registers four default columns and creates a column manager under a fixed key. It
 * also subscribes to the view's selection event. LoadItems stores a DbFilter and runs
 * RebuildItems, which clears Items and refills it from the mapper builder. The builder is asked
 * only for the attributes of the current column definitions. Each selection change caches the
 * selected row view models and raises SelectionChanged with the Occurrence objects they wrap.
 */
using Domain;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
    public class RevitOccurrenceListViewModel : ViewModelBase<ParametricItemListView>
    {
        private readonly OccurrenceMapperBuilder builder;
        /// <summary>
        /// Stays null until the view first reports a selection, which is why SelectedItems falls
        /// back to an empty sequence.
        /// </summary>
        private IList<OccurrenceVM> selectedItems;

        public RevitOccurrenceListViewModel(OccurrenceMapperBuilder builder, IColumnBuilder<Occurrence> occurrenceColumnBuilder) : base(new ParametricItemListView())
        {
            this.builder = builder;
            Items = new ObservableCollection<OccurrenceVM>();

            ColumnBuilder = occurrenceColumnBuilder;
            // The four default columns are classification number, room function number, room name
            // and quantity. The two room columns reach through the Room navigation property.
            ColumnBuilder.SetDefaultColumn<string>(o => o.ClassificationNumber);
            ColumnBuilder.SetDefaultColumn<Room, string>(o => o.Room, r => r.RoomFunctionNumber);
            ColumnBuilder.SetDefaultColumn<Room, string>(o => o.Room, r => r.Name);
            ColumnBuilder.SetDefaultColumn<int>(o => o.Quantity);
            // The view already exists here because it is created in the base constructor call, so
            // the handler can be attached at once.
            View.SelectionChanged += UpdateCurrentSelection;

            ColumnDefinitions = ColumnBuilder.CreateColumnManager("RevitLinkOccurrenceList");
            // The can-execute delegate always returns false, so this command never runs. It is
            // paired with a filter manager that holds no filters.
            ClearColumnFilterCommand = new DelegateCommand(o => { }, o => false);
            ColumnFilterManager = new EmptyColumnFilterManager<Occurrence>();

            // LoadItems and anything bound to RebuildItems go through this same reload. Because
            // the property has a public setter, replacing it also changes what LoadItems does.
            RebuildItems = new DelegateCommand(o =>
            {
                ReloadItems();
            });
        }

        public ICommand ClearColumnFilterCommand { get; }

        public IColumnFilterManager ColumnFilterManager { get; }

        public bool MultiSelection
        {
            get { return false; }
        }

        public bool ClientSideSorting
        {
            get { return true; }
        }

        public DelegateCommand RebuildItems { get; set; }

        public IColumnManager ColumnDefinitions { get; set; }

        public IColumnBuilder<Occurrence> ColumnBuilder { get; set; }

        public ObservableCollection<OccurrenceVM> Items { get; }

        public event Action<IEnumerable<Occurrence>> SelectionChanged;

        public IEnumerable<OccurrenceVM> SelectedItems => selectedItems ?? Enumerable.Empty<OccurrenceVM>();

        public void LoadItems(DbFilter filter)
        {
            Filter = filter;
            // Filter must be assigned before Execute because ReloadItems reads it.
            RebuildItems.Execute(null);
        }

        public DbFilter Filter { get; set; }

        protected virtual void FireSelectionChanged(IEnumerable<Occurrence> obj)
        {
            SelectionChanged?.Invoke(obj);
        }

        private void UpdateCurrentSelection(IList obj)
        {
            selectedItems = obj.OfType<OccurrenceVM>().ToList();
            // The sequence is built over the list just stored. A later selection assigns a new
            // list, so earlier listeners keep their own snapshot.
            FireSelectionChanged(selectedItems.Select(vm => vm.Item));
        }

        private void ReloadItems()
        {
            // The collection is cleared first so that rows from a previous filter do not survive a
            // reload.
            Items.Clear();
            // Filter is passed as it stands, which is null if LoadItems was never called. The
            // wrapping Select is deferred until AddRangeUnique enumerates it.
            var occurrences = builder.GetItems(ColumnBuilder.GetAttributesForColumnDefinitions(ColumnDefinitions.ColumnCollection).ToList(), Filter)
                .Select(o => new OccurrenceVM
                {
                    Item = o
                });
            Items.AddRangeUnique(occurrences);
        }

        /// <summary>
        /// Adds no members of its own. It gives the grid a concrete row type whose Item holds the
        /// Occurrence.
        /// </summary>
        public class OccurrenceVM : ParametricItemListItemViewModelBase<Occurrence>
        {
        }
    }
}
