/*
 * Keeps the included columns as a list sorted by CurrentPosition and numbered 1, 2, ... after
 * every change, while the wrapped definitions hold the actual inclusion flags and positions.
 * Include, Exclude and Reset change the definitions and then rebuild the list through
 * RefreshIncluded. Move reorders the list itself and then writes the new positions back through
 * Renumber. Each command is enabled only when its selection is one its action can handle.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// Chooses and orders columns (the legacy Excel export's column page): all columns on the
    /// left, the included ones in their order (CurrentPosition) on the right. The definitions are
    /// edited in place.
    /// </summary>
    public class GridListViewColumnEditorViewModel : PropertyChangedImpl
    {
        private bool isCancelAndOKButtonVisible = true;
        private GridListViewAttributeDefinition selectedAvailableColumn;
        private GridListViewAttributeDefinition selectedIncludedColumn;

        public GridListViewColumnEditorViewModel(IList<IGridAttributeDefinition> columnDefinitions)
        {
            // Columns casts these items back to GridListViewAttributeDefinition, so this list must
            // hold only these wrappers.
            AvailableColumnDefinitions = columnDefinitions.Select(definition => (IGridAttributeDefinition)new GridListViewAttributeDefinition(definition)).ToList();
            IncludedColumns = new ObservableCollection<GridListViewAttributeDefinition>();
            // Include is enabled only for a selected column that is not yet included, and Exclude
            // only for a removable one, so mandatory columns stay in the list.
            IncludeCommand = new DelegateCommand(() => Include(SelectedAvailableColumn), () => SelectedAvailableColumn != null && !SelectedAvailableColumn.IsIncluded);
            ExcludeCommand = new DelegateCommand(() => Exclude(SelectedIncludedColumn), () => SelectedIncludedColumn != null && SelectedIncludedColumn.IsRemovable);
            // Moving is blocked at either end, so the index plus the offset in Move stays within
            // 0..Count-1. For example, with three columns the last one (index 2) can't move down.
            MoveUpCommand = new DelegateCommand(() => Move(SelectedIncludedColumn, -1), () => SelectedIncludedColumn != null && IncludedColumns.IndexOf(SelectedIncludedColumn) > 0);
            MoveDownCommand = new DelegateCommand(() => Move(SelectedIncludedColumn, 1), () => SelectedIncludedColumn != null && IncludedColumns.IndexOf(SelectedIncludedColumn) < IncludedColumns.Count - 1);
            ResetCommand = new DelegateCommand(Reset);
            // Builds the first list from the definitions' own inclusion flags and positions, and
            // numbers it without gaps.
            RefreshIncluded();
        }

        /// <summary>Every column, included or not (GridListViewAttributeDefinition items).</summary>
        public IList<IGridAttributeDefinition> AvailableColumnDefinitions { get; }

        /// <summary>The included columns in their order (GridListViewAttributeDefinition items).</summary>
        public IList<IGridAttributeDefinition> IncludedColumnDefinitionsOrdered => IncludedColumns.Cast<IGridAttributeDefinition>().ToList();

        public ObservableCollection<GridListViewAttributeDefinition> IncludedColumns { get; }

        /// <summary>Hosts with their own closing buttons hide the editor's OK and Cancel buttons.</summary>
        public bool IsCancelAndOKButtonVisible
        {
            get { return isCancelAndOKButtonVisible; }
            set { SetProperty(ref isCancelAndOKButtonVisible, value); }
        }

        public GridListViewAttributeDefinition SelectedAvailableColumn
        {
            get { return selectedAvailableColumn; }
            set { SetProperty(ref selectedAvailableColumn, value); }
        }

        public GridListViewAttributeDefinition SelectedIncludedColumn
        {
            get { return selectedIncludedColumn; }
            set { SetProperty(ref selectedIncludedColumn, value); }
        }

        public ICommand IncludeCommand { get; }

        public ICommand ExcludeCommand { get; }

        public ICommand MoveUpCommand { get; }

        public ICommand MoveDownCommand { get; }

        /// <summary>Puts every column back to its default inclusion and position.</summary>
        public ICommand ResetCommand { get; }

        private IEnumerable<GridListViewAttributeDefinition> Columns => AvailableColumnDefinitions.Cast<GridListViewAttributeDefinition>();

        private void Include(GridListViewAttributeDefinition column)
        {
            column.IsIncluded = true;
            // Count + 1 sorts the new column after every included one before the rebuild. With
            // three columns included, it gets position 4.
            column.CurrentPosition = IncludedColumns.Count + 1;
            RefreshIncluded();
            SelectedIncludedColumn = column;
        }

        private void Exclude(GridListViewAttributeDefinition column)
        {
            column.IsIncluded = false;
            // The remaining columns close the gap when the list is renumbered.
            RefreshIncluded();
        }

        private void Move(GridListViewAttributeDefinition column, int offset)
        {
            var index = IncludedColumns.IndexOf(column);
            // Renumber then rewrites every position from the new order. For example, moving index
            // 1 up swaps positions 1 and 2.
            IncludedColumns.Move(index, index + offset);
            Renumber();
        }

        private void Reset()
        {
            foreach (var column in Columns)
            {
                column.Reset();
            }

            RefreshIncluded();
        }

        /// <summary>Lists the included columns by position and numbers them 1, 2, ... in that order.</summary>
        private void RefreshIncluded()
        {
            IncludedColumns.Clear();
            // OrderBy is stable, so columns with equal positions keep their order from
            // AvailableColumnDefinitions.
            foreach (var column in Columns.Where(c => c.IsIncluded).OrderBy(c => c.CurrentPosition))
            {
                IncludedColumns.Add(column);
            }

            Renumber();
        }

        private void Renumber()
        {
            for (var i = 0; i < IncludedColumns.Count; i++)
            {
                IncludedColumns[i].CurrentPosition = i + 1;
            }

            // IncludedColumnDefinitionsOrdered builds a new list on each read and raises no change
            // notice itself. This call tells bindings to read it again.
            Notify(nameof(IncludedColumnDefinitionsOrdered));
        }
    }
}
