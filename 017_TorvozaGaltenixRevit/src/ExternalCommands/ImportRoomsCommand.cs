/*
 * Shows the import rooms window as a modal dialog, bound to a view model built from the command
 * data and the current room attribute configuration. Without a configuration the command reports
 * failure and no window opens.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ImportRooms.View;
using Torvoza.Galtenix.Revit.ImportRooms.ViewModel;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ImportRoomsCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var configuration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            if (configuration == null)
            {
                return Result.Failed;
            }

            var view = new ImportRoomsWindow();
            var viewModel = new ImportRoomsViewModel(data, configuration);

            WpfUtil.ShowModalDialog(view, viewModel);

            // Succeeded is returned however the dialog was closed; any changes happen inside the
            // view model.
            return Result.Succeeded;
        }
    }
}
