/*
 * Pairs a changed item with an ISaveable page.
 */
using Domain;

namespace SYVARO.ExcelExport.ViewModels
{
    public class ItemChanged
    {
        public object Item { get; set; }
        public ISaveable Page { get; set; }
    }
}
