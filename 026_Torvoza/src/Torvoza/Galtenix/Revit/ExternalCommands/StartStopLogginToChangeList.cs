/*
 * Toggles change-list logging. When logging is off, it opens the change-list dialog modally. When
 * logging is on, it stops it through the change-list service. Afterwards the plugin is told the
 * state read back from ChangeListState.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.ChangeList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Domain.Services.ChangeLists;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class StartStopLogginToChangeList : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // The shared ChangeListState singleton decides the branch.
            if (!ChangeListState.Instance.IsLoggingStarted)
            {
                new ChangeListView(OwnerType.ApplicationItem).ShowDialog();
            }
            else
            {
                IChangeListService changeListService = Container.Instance.Get<IChangeListService>();
                changeListService.Stop(ChangeListState.Instance);
            }

            // The state is read again here rather than inverted, because closing the dialog may
            // leave logging off. The plugin receives whatever state actually results.
            Plugin.StartStopChangeList(ChangeListState.Instance.IsLoggingStarted);
            return Result.Succeeded;
        }
    }
}
