/*
 * Holds one Excel export page as a single application-wide clipboard. It fires Changed on every
 * assignment, including when the same page or null is assigned again.
 */
using Domain;
using Infrastructure.Framework.Execution;
using Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.Commands
{
    [Singleton]
    public class ExcelPageClipboard : IExcelPageClipboard
    {
        private ExcelExportPage page;
        public WeakEvent Changed { get; set; } = new WeakEvent();

        public ExcelExportPage Page
        {
            get { return page; }
            set
            {
                page = value;
                Changed.Fire();
            }
        }
    }
}
