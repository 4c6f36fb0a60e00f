/*
 * Opens the attribute configuration selection window as a modal dialog, bound to a view model that
 * lists every available configuration and may save settings. The view model takes its grouper,
 * category-selection persister and configuration factory from the shared container, plus the
 * current project's user, and the command reports success once the dialog closes.
 */
namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    using Frontend.WPF.Dialogs;

    using Infrastructure.Framework.Configuration;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Addins.Syncing;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.Galtenix.Revit.Views;
    using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;

    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so any model
    /// change must start its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class AttributeConfigurationSelectionCommand : GaltenixCommand
    {
        /// <summary>
        /// Execute the drofusadapter command.
        /// </summary>
        /// <param name="data">The data object for the current command.</param>
        /// <param name="commandData">The original command data object.</param>
        /// <returns>The result of the command execution.</returns>
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var pd = new AttributeConfigurationSelectionWindow();

            var viewModel = new AttributeConfigurationSelectionViewModel(
                data, 
                ShowConfigOptions.ShowAllAvailableConfigs, 
                Configure.Instance.Container.Get<IAttributeConfigurationGrouper>(),
                Configure.Instance.Container.Get<ICategorySelectionRegistryPersister>(),
                Configure.Instance.Container.Get<IAttributeConfigurationFactory>(),
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser)
                {
                    CanSaveSettings = true 
                };

            DialogHelper.ShowModalDialog(pd, viewModel);

            // Success is reported whatever the user did in the dialog.
            return Result.Succeeded;
        }
    }
}
