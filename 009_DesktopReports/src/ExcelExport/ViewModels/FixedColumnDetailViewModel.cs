/*
 * Exposes a fixed-value column's Value for binding. Assigning Column stores it only when it is a
 * FixedValueExcelColumn, otherwise the field is left null, and then notifies Value so the view
 * rereads it.
 */
using Frontend.WPF.ViewModel;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Desktop.Reports.ExcelExport.ViewModels
{
  public class FixedColumnDetailViewModel : DialogViewModel
  {
    private FixedValueExcelColumn column;

    public string Value
    {
      get => column.Value;
      set => column.Value = value;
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
