/*
 * Revit command that opens the model equipment list window. It turns away users whose equipment
 * rights value is above 3, stops with Failed when no article attribute configuration exists for
 * the command data, and otherwise shows a WPF view backed by a view model that receives the
 * command data, the plugin and that configuration.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.View;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ModelEquipmentCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // A rights value of 4 or more is denied; it returns Succeeded so that Revit reports no
            // failure on top of the dialog.
            if (Classes.Item.CSProject.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show("Insufficient permissions", "You do not have permission to access this function");
                return Result.Succeeded;
            }

            var conf = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);

            if (conf == null)
                return Result.Failed;

            var vm = new ModelEquipmentListViewModel(data, GaltenixRevitPlugin.Plugin, conf);
            var w = new ModelEquipmentListView();

            WpfUtil.Show(w, vm, true);

            return Result.Succeeded;
        }
    }
}
