/*
 * Code-behind of the log list pane. It lets the view model set the list's selection and run the
 * list control's column editor and Excel export commands.
 */
using System.Collections;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace SYVARO.Log.LogEntryList
{
    public partial class LogEntryListView : IView
    {
        public LogEntryListView()
        {
            InitializeComponent();
            SelectionChanged = new WeakEvent<IList>();
        }

        public WeakEvent<IList> SelectionChanged { get; set; }

        public void ChangeSelection(System.Collections.Generic.IEnumerable<object> items)
        {
            // The old selection is cleared first, so the given items become the whole selection
            // instead of being added to it.
            ListView.SelectedItems.Clear();
            items.ForEach(x => ListView.SelectedItems.Add(x));
        }

        public void EditColumns()
        {
            ListView.EditColumnsCommand.Execute(null);
        }


        public void ExportToExcel(string title)
        {
            ListView.Export2ExcelCommand.Execute(title);
        }
    }
}
