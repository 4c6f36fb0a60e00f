/*
 * Opens the equipment list window for the current article attribute configuration. Users whose
 * EquipmentRights value is above 3 get a permission message, and no configuration means failure.
 * The window is preloaded with the first spatial element in the current selection, if there is
 * one.
 */
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class EquipmentCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Being refused permission still returns Succeeded, so the user only sees the dialog.
            if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show("Insufficient permissions", "You do not have permission to access this function");
                return Result.Succeeded;
            }

			var conf = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);
            if (conf == null)
            {
                return Result.Failed;
            }

            // Attempt to find a SpatialElement in the active document's current selection
            SpatialElement spatialElement =
                commandData.Application.ActiveUIDocument.Selection.Elements
                .OfType<SpatialElement>().FirstOrDefault();
            var viewModel = new RoomEquipmentListViewModel(data, conf);

            // With no spatial element selected, Init is not called and the view model opens
            // without a preloaded room.
            if (spatialElement != null) { viewModel.Init(data, spatialElement); }
            WpfUtil.Show(new EquipmentListWindow(), viewModel, true);
            return Result.Succeeded;
        }
    }
}
