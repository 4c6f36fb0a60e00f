/*
 * Runs the article sync command. Users whose equipment rights value is above 3 get a message and
 * nothing else. For everyone else it loads the current article attribute configuration and builds
 * an ArticleSyncViewModel from it. If a family instance is selected, that instance's family symbol
 * is preselected, and the sync window is shown modally.
 */
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ArticleSyncCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Values above 3 are refused, yet the command still returns Succeeded, so Revit
            // reports no error. For example, a value of 4 shows the dialog and exits.
            if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show("Insufficient permissions", "You do not have permission to access this function");
                return Result.Succeeded;
            }
            AttributeConfiguration attrconfig = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);
            if (attrconfig == null)
            {
                // With no attribute configuration there is nothing to sync against, so the command
                // fails before any UI is built.
                return Result.Failed;
            }

            // The view model is disposed once the modal dialog returns.
            using (var vm = new ArticleSyncViewModel(data, attrconfig))
            {
                var selectedFamilyInstances = commandData.Application.ActiveUIDocument.Selection.Elements.OfType<FamilyInstance>().ToList();
                if (selectedFamilyInstances.Any())
                {
                    // Only the first selected instance counts, and it is matched by symbol Id. If
                    // the view model does not list that symbol, its default selection is kept.
                    var sym = selectedFamilyInstances.First().Symbol;
                    var current = vm.FamilySymbols.FirstOrDefault(f => f.Symbol.Id == sym.Id);
                    if (current != null)
                    {
                        vm.SelectedFamilySymbol = current;
                    }
                        
                }
                

                var view = new ArticleSyncWindow {LoadedCommand = vm.LoadedCommand};
                WpfUtil.ShowModalDialog(view, vm);
            }

            return Result.Succeeded;
        }
    }
}
