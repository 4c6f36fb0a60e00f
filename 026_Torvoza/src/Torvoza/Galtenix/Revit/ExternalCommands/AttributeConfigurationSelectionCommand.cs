/*
 * Command that resolves the attribute configuration dialog service from the container and shows it
 * with all available configurations. It returns Succeeded once Show returns.
 */
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Linking;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class AttributeConfigurationSelectionCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var dialogService = Container.Instance.Get<AttributeConfigurationDialogService>();
            // The service gets the raw ExternalCommandData wrapped in RevitExternalCommandData,
            // not the IRevitCommandData passed to Execute.
            dialogService.Show(new RevitExternalCommandData(commandData), ShowConfigOptions.ShowAllAvailableConfigs);
            return Result.Succeeded;
        }
    }
}
