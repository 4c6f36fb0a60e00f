/*
 * Backs the classification list view: it holds the shown classifications, the current selection
 * and the column layout, and relays view events. A double-click from the view is forwarded through
 * its own DoubleClick event only while something is selected, and every selection assignment
 * raises SelectionChanged.
 */
namespace Desktop.Common.FileClassifications
{
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Frontend.Controls.WPF.GridListView;
    using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
    using Frontend.Controls.WPF.GridListView.Builders;
    using Frontend.WPF.ViewModel;
    using Infrastructure.Notification;

    public class FileClassificationsListViewModel : ViewModelBase<FileClassificationsListView>
    {
        private FileClassification selection;

        public WeakEvent SelectionChanged { get; set; } = new();

        public WeakEvent DoubleClick { get; set; } = new();

        public FileClassificationsListViewModel(FileClassificationsListView view, IColumnBuilder<FileClassification> columBuilder)
            : base(view)
        {
            this.View.DoubleClick += this.OnDoubleClick;

            // Name and FullPath are the default columns, each 200 wide.
            columBuilder.SetDefaultColumn(fc => fc.Name, 200);
            columBuilder.SetDefaultColumn(fc => fc.FullPath, 200);

            this.ColumnDefinitions = columBuilder.CreateColumnManager(string.Empty);
        }

        public IEnumerable<FileClassification> FileClassifications { get; private set; }

        public bool HasChanged { get; set; }

        public FileClassification Selection
        {
            get => this.selection;
            set
            {
                // SelectionChanged fires on every assignment, even when the same value or null is
                // set again.
                this.selection = value;
                this.SelectionChanged.Fire();
            }
        }

        public IColumnManager ColumnDefinitions { get; private set; }

        public void ChangeList(IEnumerable<FileClassification> list)
        {
            // HasChanged becomes true only when a list replaces an earlier one; the first call
            // just fills the list.
            if (this.FileClassifications != null)
            {
                this.HasChanged = true;
            }

            // The sequence is copied into a new list, so later changes to the caller's sequence do
            // not reach the view.
            this.FileClassifications = list.ToList();
            this.Notify(() => this.FileClassifications);
        }

        public void OnDoubleClick()
        {
            if (this.Selection != null)
            {
                this.DoubleClick.Fire();
            }
        }
    }
}
