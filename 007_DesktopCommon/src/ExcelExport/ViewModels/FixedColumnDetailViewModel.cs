/*
 * Lets the user edit the Value of one fixed-value Excel column. Setting Column stores the column
 * and refreshes the Value binding. Setting Value writes it into the stored column, raises Changed
 * and then calls the afterEdit callback given to the constructor, in that order. Column must be
 * set before Value is read or written.
 */
using System;
using System.Linq.Expressions;
using Desktop.Common.ExcelExport.Views;
using Frontend.WPF.ViewModel;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Desktop.Common.ExcelExport.ViewModels
{

    /// <summary>
    /// The ViewModel for the editing of one fixed column.
    /// </summary>
    public class FixedColumnDetailViewModel : ViewModelBase<FixedColumnDetailView>, IDataSourceSelectDetailViewModel
    {
        private readonly Action afterEdit;
        private FixedValueExcelColumn column;

        public FixedColumnDetailViewModel(FixedColumnDetailView view, Action afterEdit)
            : base(view)
        {
            this.afterEdit = afterEdit;
        }

        public event Action Changed;

        
        public string Value
        {
            get { return column.Value; }
            set
            {
                column.Value = value;
                if (Changed != null) Changed();
                afterEdit();
            }
        }

        public IExcelColumn Column
        {
            get
            {
                column.Value = Value;
                return column;
            }
            set
            {
                // The as cast gives null for any other column type, and Value then throws
                // NullReferenceException on the next read or write.
                column = value as FixedValueExcelColumn;
                Refresh();
            }
        }

        
        private void Refresh()
        {
            Notify(() => Value);
        }
    }
}
