/*
 * Pairs a changed item with an ISaveable page, both settable.
 */
using Desktop.Common.ViewModels;
using Frontend.WPF.ViewModel;

namespace SYVARO.ExcelExport.ViewModels {
	public class ItemChangedEvent {
		public object Item { get; set; }
    public ISaveable Page { get; set; }
	}
}
