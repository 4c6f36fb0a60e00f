/*
 * Saveable, disposable Excel export detail that raises Reload and exposes a save command.
 */
using System;
using System.Windows.Input;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;
using Domain;

namespace Desktop.Common.ExcelExport.ViewModels 
{
	public interface IExcelDetail : ISaveable, IDisposable
	{
		event Action Reload;
		ICommand SaveCommand { get; }
	}
}
