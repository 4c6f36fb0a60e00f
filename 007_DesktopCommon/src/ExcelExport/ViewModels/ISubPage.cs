/*
 * Saveable sub page that signals edits through a weak Changed event.
 */
using Desktop.Common.ViewModels;
using Infrastructure.Notification;

namespace Desktop.Common.ExcelExport.ViewModels
{
	public interface ISubPage : ISaveable
	{
        WeakEvent Changed { get; }
	}
}
