/*
 * Code-behind of the log list view. It creates the selection event holder, lets callers replace
 * the selected rows, forwards column editing and Excel export to the inner list control's
 * commands, and exposes its data context and dispatcher through IView.
 */
using System;
using System.Collections;
using System.Windows.Threading;

using Frontend.WPF.View;

using Infrastructure.Extensions;
using Infrastructure.Notification;

namespace Desktop.Common.Logs.LogEntryList
{
    /// <summary>
    ///     Interaction logic for LogEntryListView.xaml
    /// </summary>
    public partial class LogEntryListView : IView
    {
        public WeakEvent<IList> SelectionChanged { get; set; }

        public LogEntryListView()
        {
            InitializeComponent();
            SelectionChanged = new WeakEvent<IList>();
        }

        public void ChangeSelection( System.Collections.Generic.IEnumerable<object> items )
        {
            // Clearing first makes the given items the whole selection rather than adding them to
            // what was already selected.
            ListView.SelectedItems.Clear();
            items.ForEach( x => ListView.SelectedItems.Add( x ) );
        }

        public void EditColumns()
        {
            ListView.EditColumnsCommand.Execute( null );
        }

        public void ExportToExcel( String title )
        {
            // The title goes to the export command as its parameter.
            ListView.ExportToExcelCommand.Execute( title );
        }

        #region IView Members

        object IView.DataContext
        {
            // The interface only sets the data context, and it writes to the WPF element's own
            // property.
            set { base.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return base.Dispatcher; }
        }

        #endregion
    }
}
