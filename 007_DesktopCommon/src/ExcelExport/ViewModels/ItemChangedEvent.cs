using Desktop.Common.ViewModels;

namespace Desktop.Common.ExcelExport.ViewModels
{
    /// <summary>
    /// Data for the event sent when an item of a page has changed.
    /// </summary>
    public class ItemChangedEvent
    {
        /// <summary>
        /// The page to save when Item changes.
        /// </summary>
        public ISaveable Page { get; set; }

        public object Item { get; set; }

    }
}
