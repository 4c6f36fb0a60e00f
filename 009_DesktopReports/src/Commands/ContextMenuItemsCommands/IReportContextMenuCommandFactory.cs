/*
 * Builds the WPF menu items of a context menu for a given report tree item view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Desktop.Reports.ReportViewModels;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public interface IReportContextMenuCommandFactory
    {
        IEnumerable<MenuItem> GetContextMenu(ReportTreeItemViewModel vm);
    }
}
