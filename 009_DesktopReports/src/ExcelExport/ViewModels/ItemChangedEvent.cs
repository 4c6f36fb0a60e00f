/*
 * Pairs an arbitrary changed item with an ISaveable page and holds only data.
 */
using Desktop.Common.ViewModels;

namespace Desktop.Reports.ExcelExport.ViewModels
{
  public class ItemChangedEvent
  {
    public object Item { get; set; }
    public ISaveable Page { get; set; }
  }
}
