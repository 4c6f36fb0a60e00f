/*
 * A saveable, disposable Excel detail view model with a SaveCommand and a Reload event.
 */
using System;
using System.Windows.Input;
using Desktop.Common.ViewModels;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public interface IExcelDetail : ISaveable, IDisposable
    {
        event Action Reload;

        ICommand SaveCommand { get; }
    }
}
