using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// The column page of an export's data source (DataSourceSelectViewModel's List): the attributes
    /// on offer, the columns it writes and the buttons that add, edit, remove and order them.
    /// </summary>
    public partial class DataSourceSelectView : UserControl, IView
    {
        public DataSourceSelectView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }

        // A list's selected items can't be bound: the column list's SelectedColumns follows the box
        // (the list is generic over the data source's record type).
        private void OnColumnsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dynamic list = ColumnsList.DataContext;
            ObservableCollection<IExcelColumn> selected = list?.SelectedColumns;
            if (selected == null) return;
            // The view model also sets SelectedColumns itself (a new fixed or composite column, a move):
            // the box's whole selection replaces it.
            selected.Clear();
            foreach (IExcelColumn column in ColumnsList.SelectedItems) selected.Add(column);
        }
    }
}
