/*
 * A saveable sub page that exposes a read-only WeakEvent called Changed.
 */
using Desktop.Common.ViewModels;
using Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public interface ISubPage: ISaveable
    {
        WeakEvent Changed { get; }
    }
}
