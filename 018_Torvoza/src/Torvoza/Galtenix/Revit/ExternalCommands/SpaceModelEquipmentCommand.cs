/*
 * Opens the WPF list of equipment in level model spaces after an equipment-rights check. A new
 * scenario is started and the current article attribute configuration is loaded before any dialog
 * objects are built, and a null configuration ends the command as Failed. Occurrence config
 * provider and repository come from the container under the ItemsInLevelModelSpaces context. These
 * are passed with a planned-article storage factory into the view model, which is shown with
 * ModelEquipmentListView.
 */
using Autodesk.Revit.Attributes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.View;
using System.Windows;
using Autodesk.Revit.UI;
using Infrastructure.Data;
using Infrastructure.Framework.Configuration;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class SpaceModelEquipmentCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Any EquipmentRights value greater than ChangeCustomFields is refused, and the
            // command ends as Cancelled rather than Succeeded.
            if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > UserRights.ChangeCustomFields)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Cancelled;
            }

            // The scenario is started before the configuration check, so it is started even when
            // the command later returns Failed.
            var scenario = Scenarios.StartNewItemInLevelModelSpacesScenario(data);
            var currentAttributeConfigProvider = Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();
            IAttributeConfigurationPersisted config = currentAttributeConfigProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));
            if (config == null)
            {
                return Result.Failed;
            }

            // The provider and repository are resolved by the same context key, so both serve the
            // items-in-level-model-spaces dialog.
            var configProvider = Configure.Instance.Container.Get<IOccurrenceCategoryAttributeConfigurationProvider>(DialogContexts.ItemsInLevelModelSpaces);
            var configRepository = Configure.Instance.Container.Get<IOccurrenceAttributeConfigurationRepository>(DialogContexts.ItemsInLevelModelSpaces);
            // The SQL executer is built with ErrorHandling.ThrowExceptions and handed to the
            // storage proxy factory.
            var plannedArticleStorageProxyFactory = new PlannedArticleStorageProxyFactory(new SqlExecuter(ErrorHandling.ThrowExceptions));
            var viewModel = new SpaceModelEquipmentListViewModel(data, GaltenixRevitPlugin.Plugin, config, currentAttributeConfigProvider, configProvider, configRepository, plannedArticleStorageProxyFactory) { Scenario = scenario };
            var view = new ModelEquipmentListView();

            Frontend.WPF.Dialogs.DialogHelper.Show(view, viewModel, true);
            return Result.Succeeded;
        }
    }
}
