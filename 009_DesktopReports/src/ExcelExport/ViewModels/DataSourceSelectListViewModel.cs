using Desktop.Common.ViewModels;
using Desktop.Reports.ExcelExport.Views;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.AvailabilityRules;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Office.ExcelExport;
using Integration.Office.ExcelExport.ExcelColumns;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

namespace Desktop.Reports.ExcelExport.ViewModels
{
	/// <summary>
	/// Column list of one export data source, built from an attribute tree for TItem; it adds,
	/// edits, deletes and reorders columns and tracks unsaved changes.
	/// </summary>
	public class DataSourceSelectListViewModel<TItem> : ViewModelBase, ISaveable
		where TItem : DbParametricItem, new()
	{
		/// <summary>
		/// The changed weak event.
		/// </summary>
		public WeakEvent Changed { get; set; } = new WeakEvent();

		/// <summary>
		/// The column collection changed weak event.
		/// </summary>
		public WeakEvent ColumnCollectionChanged { get; set; } = new WeakEvent();

		private readonly IViewFirstAttributeTreeWidgetFactory treeViewFactory;
		private readonly IDialogHelper dialogHelper;
		private readonly ItemPropertyMapperAttributeDescriptorBuilder itemPropertyMapperAttributeDescriptorBuilder;
		private readonly IAttributeDataProvider dataProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceSelectListViewModel{TItem}" /> class.
		/// </summary>
		/// <param name="treeViewFactory">The tree view factory.</param>
		/// <param name="model">The model.</param>
		/// <param name="dialogHelper">The dialog helper.</param>
		/// <param name="itemPropertyMapper">The item property mapper.</param>
		/// <param name="isEditable"><c>true</c> if [is editable].</param>
		public DataSourceSelectListViewModel(
			IViewFirstAttributeTreeWidgetFactory treeViewFactory,
			IReadOnlyCollection<IExcelColumn> model,
			IDialogHelper dialogHelper,
			IItemPropertyMapper<TItem> itemPropertyMapper,
			bool isEditable)
		{
			this.treeViewFactory = treeViewFactory;
			this.dialogHelper = dialogHelper;
			IsEditable = isEditable;

			itemPropertyMapperAttributeDescriptorBuilder =
				ItemPropertyMapperAttributeDescriptorBuilder.Create(itemPropertyMapper);

			IAvailableAttributeHierarchyBuilder availableAttributeHierarchyBuilder =
				AvailableAttributeHierarchyBuilder.Create(
					itemPropertyMapper,
					new ExcelExportAvailableAttributeRuleProvider());

			dataProvider = new AttributeDescriptorDataProvider(
				availableAttributeHierarchyBuilder,
				new NeverReadOnlyRuleProvider(),
				new AttributeFactory(itemPropertyMapperAttributeDescriptorBuilder),
				new AttributePickerConfiguration(5000));

			AddCommand = new DelegateCommand(o => OnAdd());
			EditCommand = new DelegateCommand(OnEdit, CanEdit);
			AddFixedCommand = new DelegateCommand(o => OnAddFixed());
			AddComplexCommand = new DelegateCommand(o => OnAddComplex());
			DeleteCommand = new DelegateCommand(o => OnDelete(), p => CanDelete);
			UpCommand = new DelegateCommand(o => OnUp(), p => CanUp);
			DownCommand = new DelegateCommand(o => OnDown(), p => CanDown);

			Columns = new ObservableCollection<IExcelColumn>(model);
			SelectedColumns = new ObservableCollection<IExcelColumn>();
			// Command availability depends on the selection, so every selection change
			// re-evaluates it.
			SelectedColumns.CollectionChanged += (arg1, arg2) => Refresh();
			// Despite its name, this handler watches Columns, not SelectedColumns.
			Columns.CollectionChanged += SelectedColumnsOnCollectionChanged;

			// The tree's in-use check reads Columns, so Columns must exist before the tree is
			// built.
			CreateTreeVm();

			Refresh();
		}

		/// <summary>
		/// Gets the tree view model.
		/// </summary>
		/// <value>The tree view model.</value>
		public IViewFirstAttributeTreeWidgetViewModel TreeViewModel { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is editable.
		/// </summary>
		/// <value><c>true</c> if this instance is editable; otherwise, <c>false</c>.</value>
		public bool IsEditable { get; }

		/// <summary>
		/// Gets the columns.
		/// </summary>
		/// <value>The columns.</value>
		public ObservableCollection<IExcelColumn> Columns { get; private set; }

		/// <summary>
		/// Gets the add command.
		/// </summary>
		/// <value>The add command.</value>
		public DelegateCommand AddCommand { get; }

		/// <summary>
		/// Gets the edit command.
		/// </summary>
		/// <value>The edit command.</value>
		public DelegateCommand EditCommand { get; }

		/// <summary>
		/// Gets the add fixed command.
		/// </summary>
		/// <value>The add fixed command.</value>
		public DelegateCommand AddFixedCommand { get; }

		/// <summary>
		/// Gets the add complex command.
		/// </summary>
		/// <value>The add complex command.</value>
		public DelegateCommand AddComplexCommand { get; }

		/// <summary>
		/// Gets the delete command.
		/// </summary>
		/// <value>The delete command.</value>
		public DelegateCommand DeleteCommand { get; }

		/// <summary>
		/// Gets the up command.
		/// </summary>
		/// <value>The up command.</value>
		public DelegateCommand UpCommand { get; }

		/// <summary>
		/// Gets the down command.
		/// </summary>
		/// <value>The down command.</value>
		public DelegateCommand DownCommand { get; }

		/// <summary>
		/// Gets the selected columns.
		/// </summary>
		/// <value>The selected columns.</value>
		public ObservableCollection<IExcelColumn> SelectedColumns { get; }

		private bool isDirty;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is dirty.
		/// </summary>
		/// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
		public bool IsDirty
		{
			get { return isDirty; }
			set
			{
				isDirty = value;
				Notify(() => IsDirty);
				if (value)
				{
					Changed.Fire();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance can delete.
		/// </summary>
		/// <value><c>true</c> if this instance can delete; otherwise, <c>false</c>.</value>
		public bool CanDelete
		{
			get { return HasSelectionAndColumns(); }
		}

		/// <summary>
		/// Gets a value indicating whether this instance can up.
		/// </summary>
		/// <value><c>true</c> if this instance can up; otherwise, <c>false</c>.</value>
		public bool CanUp
		{
			// Moving up is blocked while the first column is selected, since it has no slot above
			// it.
			get { return HasSelectionAndColumns() && SelectedColumns.All(c => c != Columns.First()); }
		}

		/// <summary>
		/// Gets a value indicating whether this instance can down.
		/// </summary>
		/// <value><c>true</c> if this instance can down; otherwise, <c>false</c>.</value>
		public bool CanDown
		{
			// Moving down is blocked while the last column is selected, since it has no slot below
			// it.
			get { return HasSelectionAndColumns() && SelectedColumns.All(c => c != Columns.Last()); }
		}

		/// <summary>
		///  Updates the <see cref="Columns"/> collection.
		/// </summary>
		public void RefreshList()
		{
			// A new collection is created instead of notifying the old one, so bindings rebind.
			// The handler attached in the constructor moves to the new instance.
			Columns.CollectionChanged -= SelectedColumnsOnCollectionChanged;
			Columns = new ObservableCollection<IExcelColumn>(Columns.ToList());
			Columns.CollectionChanged += SelectedColumnsOnCollectionChanged;
			Notify(() => Columns);
		}

		private bool HasSelectionAndColumns()
		{
			return SelectedColumns.Any() && Columns.Any();
		}

		private void CreateTreeVm()
		{
			IEnumerable<IAttributeGroup> allAvailableAttributesAsHierarchy =
				dataProvider.GetAllAvailableAttributesAsHierarchy();

			TreeViewModel = treeViewFactory
				.WithInUseFunc(InUse)
				.WithHideOnDoubleClickRule(
					IsEditable
						? HideItemsOnDoubleClick.Never
						: HideItemsOnDoubleClick.Always)
				.BuildTreeView(allAvailableAttributesAsHierarchy);

			TreeViewModel.ItemDoubleClicked += OnAdd;
			Notify(() => TreeViewModel);
		}

		private bool InUse(IAttribute arg)
		{
			// Only descriptor attributes already exported by a plain ExcelColumn count as in use,
			// matched by ordinal string id.
			return arg is DescriptorAttribute att
				   && Columns
					   .OfType<ExcelColumn>()
					   .Any(c => c.AttributeDescriptor.StringId.OrdinalEquals(att.AttributeDescriptor.StringId));
		}

		private void OnEdit()
		{
			IExcelColumn selectedColumn = SelectedColumns.FirstOrDefault();

			if (selectedColumn == null)
			{
				return;
			}

			if (selectedColumn is CompositeExcelColumn)
			{
				CompositeColumnDetailViewModel<TItem> detailViewModel =
					new CompositeColumnDetailViewModel<TItem>
					{
						Column = selectedColumn
					};
				dialogHelper.ShowModal(new CompositeColumnDetailView(), detailViewModel);
			}
			else if (selectedColumn is FixedValueExcelColumn)
			{
				FixedColumnDetailView detailView = new FixedColumnDetailView();
				FixedColumnDetailViewModel vm = new FixedColumnDetailViewModel
				{
					Column = selectedColumn
				};
				dialogHelper.ShowModal(detailView, vm);
			}

			// Set even when the dialog was cancelled, because the dialog edits the column in
			// place.
			IsDirty = true;
		}

		private bool CanEdit()
		{
			// Only a single composite or fixed-value column can be edited. Plain attribute columns
			// have no detail dialog.
			return SelectedColumns.Count == 1
				   && (SelectedColumns.Single() is CompositeExcelColumn
					   || SelectedColumns.Single() is FixedValueExcelColumn);
		}

		private void OnAdd()
		{
			List<AttributePickerItemContainer> item = TreeViewModel.Selection
				.Cast<AttributePickerItemContainer>()
				.AsList();

			// Picked attributes leave the tree before their columns are added; deleting a column
			// shows them again.
			TreeViewModel.HideFromAvailableAttributesList(item);

			foreach (AttributePickerItemContainer container in item)
			{
				OnAdd(container);
			}
		}

		private void OnAdd(AttributePickerItemContainer container)
		{
			// In read-only mode nothing is added, although the double-click handler still calls
			// this.
			if (!IsEditable)
			{
				return;
			}

			IEnumerable<ExcelColumn> addes = container
				.GetAttributes()
				.OfType<DescriptorAttribute>()
				.ToList()
				.Select(a =>
				{
					var attribute = itemPropertyMapperAttributeDescriptorBuilder.GetAttributeDescriptorByStringId(a.StringId);

					// Prefers the descriptor registered with the mapper's builder and falls back
					// to the attribute's own descriptor when the string id is unknown there.
					if (attribute == null)
					{
						return new ExcelColumn(a.AttributeDescriptor);
					}

					return new ExcelColumn(attribute);
				});

			Columns.AddRange(addes);

			IsDirty = true;
			Refresh();
		}

		private void OnAddComplex()
		{
			// Built with an empty part list and is only added if the dialog confirms, so a
			// cancelled dialog leaves Columns unchanged.
			CompositeExcelColumn column = new CompositeExcelColumn(new List<IExcelColumn>(), string.Empty);
			CompositeColumnDetailViewModel<TItem> detailViewModel =
				new CompositeColumnDetailViewModel<TItem>
				{
					Column = column
				};

			if (dialogHelper.ShowModal(new CompositeColumnDetailView(), detailViewModel))
			{
				Columns.Add(column);
				IsDirty = true;
				Refresh();
				// Selection is replaced with the new column so it is highlighted right after
				// adding.
				SelectedColumns.Clear();
				SelectedColumns.Add(column);
			}
		}

		private void OnAddFixed()
		{
			FixedValueExcelColumn column = new FixedValueExcelColumn(string.Empty);
			FixedColumnDetailView view = new FixedColumnDetailView();
			FixedColumnDetailViewModel vm = new FixedColumnDetailViewModel
			{
				Column = column
			};

			if (dialogHelper.ShowModal(view, vm))
			{
				Columns.Add(column);

				IsDirty = true;
				SelectedColumns.Clear();
				SelectedColumns.Add(column);
			}
		}

		private void OnDelete()
		{
			if (SelectedColumns.Empty())
			{
				return;
			}

			// The field is set directly, so neither Changed nor the IsDirty notification fires for
			// a delete. ColumnCollectionChanged still fires for each removed column.
			isDirty = true;

			// A copy is iterated because removing from Columns can alter the selection through
			// bindings.
			foreach (var col in SelectedColumns.ToList())
			{
				Columns.Remove(col);
			}

			SelectedColumns.Clear();
		}

		private void OnUp()
		{
			MoveColumn(-1);
		}

		private void OnDown()
		{
			MoveColumn(1);
		}

		private void MoveColumn(int step)
		{
			int GetIndex(IExcelColumn column) => Columns.IndexOf(column);

			// Order of processing matters: when moving up, the topmost column goes first, and when
			// moving down, the bottommost goes first. A neighbouring selected column has then
			// already moved out of the way. For example, with columns A B C and B, C selected,
			// moving up swaps B with A and then C with A, giving B C A.
			List<IExcelColumn> items = step < 0
				? SelectedColumns.OrderBy(GetIndex).ToList()
				: SelectedColumns.OrderByDescending(GetIndex).ToList();

			// Selection is cleared during the swaps so that the can-move checks do not run against
			// half-moved positions. It is restored afterwards.
			SelectedColumns.Clear();

			foreach (IExcelColumn selectedColumn in items)
			{
				int startIndex = GetIndex(selectedColumn);

				// No bounds check here. CanUp and CanDown keep the first or last column from being
				// selected for a move past the edge.
				IExcelColumn swap = Columns[startIndex + step];
				Columns[startIndex + step] = selectedColumn;
				Columns[startIndex] = swap;
				IsDirty = true;
				Refresh();
			}

			SelectedColumns.AddRange(items);
		}

		private void Refresh()
		{
			EditCommand.RaiseCanExecuteChanged();
			Notify(() => Columns);
			Notify(() => SelectedColumns);
			DeleteCommand.RaiseCanExecuteChanged();
			UpCommand.RaiseCanExecuteChanged();
			DownCommand.RaiseCanExecuteChanged();
		}

		private void SelectedColumnsOnCollectionChanged(object sender,
			System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				// Removed attribute columns become available again in the tree. Fixed and
				// composite columns have no tree entry to show.
				foreach (var item in e.OldItems.OfType<ExcelColumn>())
				{
					TreeViewModel.ShowTreeViewItemFor(item.AttributeDescriptor.StringId, true);
				}
			}

			ColumnCollectionChanged?.Fire();
			Refresh();
		}
	}
}
