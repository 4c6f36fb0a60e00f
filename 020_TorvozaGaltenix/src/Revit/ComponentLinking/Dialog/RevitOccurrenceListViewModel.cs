/*
 * Drives a single-selection list of occurrences in a grid view. The constructor builds the view,
 * registers four default columns and creates the column manager. It also connects the view's
 * selection event. LoadItems stores a DbFilter and runs RebuildItems, which clears Items and
 * derives the attribute list from the current columns. It then fetches matching occurrences from
 * the mapper builder and wraps each one in an OccurrenceVM. View selections are cached and raised
 * again through SelectionChanged as the underlying Occurrence objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Domain;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
	public class RevitOccurrenceListViewModel : ViewModelBase<ParametricItemListView>
	{
		private readonly OccurrenceMapperBuilder builder;
		/// <summary>
		/// Null until the view first reports a selection; SelectedItems returns an empty sequence
		/// in that case.
		/// </summary>
		private IList<OccurrenceVM> selectedItems;

		public class OccurrenceVM : ParametricItemListItemViewModelBase<Occurrence>
		{
		}

		public RevitOccurrenceListViewModel(OccurrenceMapperBuilder builder, IColumnBuilder<Occurrence> occurrenceColumnBuilder)
			: base(new ParametricItemListView())
		{
			this.builder = builder;

			Items = new ObservableCollection<OccurrenceVM>();

			ColumnBuilder = occurrenceColumnBuilder;
			ColumnBuilder.SetDefaultColumn(o => o.ClassificationNumber);
			// Room columns take a second selector that reads a property of the occurrence's room
			// rather than of the occurrence itself.
			ColumnBuilder.SetDefaultColumn(o => o.Room, r => r.RoomFunctionNumber);
			ColumnBuilder.SetDefaultColumn(o => o.Room, r => r.Name);
			ColumnBuilder.SetDefaultColumn(o => o.Quantity);

			View.SelectionChanged += UpdateCurrentSelection;
			ColumnDefinitions = ColumnBuilder.CreateColumnManager("RevitLinkOccurrenceList");
			// Column filtering is switched off here: this command can never execute, and the
			// filter manager is an empty one.
			ClearColumnFilterCommand = new DelegateCommand(o => { }, o => false);
			ColumnFilterManager = new EmptyColumnFilterManager<Occurrence>();
			RebuildItems = new DelegateCommand(o2 => ReloadItems());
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

		public IEnumerable<OccurrenceVM> SelectedItems
		{
			get { return selectedItems ?? Enumerable.Empty<OccurrenceVM>(); }
		}

		public void LoadItems(DbFilter filter)
		{
			// Stored before the rebuild because ReloadItems reads Filter when it queries the
			// builder.
			Filter = filter;
			RebuildItems.Execute(null);
		}

		public DbFilter Filter { get; set; }

		protected virtual void FireSelectionChanged(IEnumerable<Occurrence> obj)
		{
			var handler = SelectionChanged;
			if (handler != null) handler(obj);
		}

		private void UpdateCurrentSelection(IList obj)
		{
			// Entries of any other type are dropped, and the list is materialized so that
			// SelectedItems stays the same until the next change.
			selectedItems = obj.OfType<OccurrenceVM>().ToList();
			FireSelectionChanged(selectedItems.Select(vm => vm.Item));
		}

		private void ReloadItems()
		{
			Items.Clear();
			// The columns shown at this moment decide which attributes are requested, so the
			// rebuild has to follow any column change.
			var attributes = ColumnBuilder.GetAttributesForColumnDefinitions(ColumnDefinitions.ColumnCollection).ToList();
			var items = builder.GetItems(attributes, Filter).Select(o => new OccurrenceVM {Item = o});
			Items.AddRangeUnique(items);
		}
	}
}
