/*
 * Edits the text of a fixed-value Excel column. The column arrives through Column, and each Value
 * edit writes straight into it, raises Changed and then runs the afterEdit callback given to the
 * constructor.
 */
using System;
using Frontend.WPF.ViewModel;
using SYVARO.ExcelExport.ExcelColumns;
using SYVARO.ExcelExport.Views;

namespace SYVARO.ExcelExport.ViewModels {
	public class FixedColumnDetailViewModel : ViewModelBase<FixedColumnDetailView>, IDataSourceSelectDetailViewModel {
	  private readonly Action afterEdit;
	  private FixedValueExcelColumn column;

		public FixedColumnDetailViewModel(FixedColumnDetailView view, Action afterEdit) : base(view) {
		  this.afterEdit = afterEdit;
		}

	  public event Action Changed;
	  public string Value {
	    get { return column.Value; }
	    set {
	      column.Value = value;
	      if (Changed != null) {
	        Changed();
	      }
        afterEdit();
	    }
	  }
	  public IExcelColumn Column {
	    get {
	      column.Value = Value;
	      return column;
	    }
      set {
        // The as cast stores null for any column that is not a FixedValueExcelColumn.
        column = value as FixedValueExcelColumn;
        Refresh();
      }
	  }

	  private void Refresh() {
	    Notify(() => Value);
	  }
	}
}
