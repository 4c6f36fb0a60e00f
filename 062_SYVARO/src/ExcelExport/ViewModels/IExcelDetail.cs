/*
 * Saveable, disposable detail view with a save command and a Reload event.
 */
using Desktop.Common.ViewModels;
using System;
using System.Windows.Input;

namespace SYVARO.ExcelExport.ViewModels
{
    public interface IExcelDetail : ISaveable, IDisposable
    {
        event Action Reload;

        ICommand SaveCommand { get; }
    }
}
