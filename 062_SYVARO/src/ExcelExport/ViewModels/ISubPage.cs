/*
 * Saveable sub-page that exposes a WeakEvent named Changed to listeners.
 */
using Desktop.Common.ViewModels;
using Infrastructure.Notification;

namespace SYVARO.ExcelExport.ViewModels
{
    public interface ISubPage : ISaveable
    {
        WeakEvent Changed { get; }
    }
}
