/*
 * Checks the current user's equipment rights, starts an items-in-level-model scenario, then
 * resolves the article attribute configuration and two occurrence providers from the dependency
 * container and shows the model equipment list dialog with them.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Infrastructure.Data;
using Infrastructure.Framework.Configuration;
using Infrastructure.ORM.Attribute;
using Ninject;
using Ninject.Parameters;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.View;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class RoomModelEquipmentCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Rights values above 3 are refused with a permission message and Cancelled; this
            // command does not attempt a login first.
            if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Cancelled;
            }

			// The scenario starts before the configuration is read, so a null configuration below
			// returns Failed after it has already begun.
			Scenarios.StartNewItemsInLevelModelScenario(data);

            IDefaultAttributeConfigurationProvider defaultAttConfPro = Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();
            IAttributeConfigurationPersisted attConf = defaultAttConfPro.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data));

            if (attConf == null)
            {
                return Result.Failed;
            }

            // Both services get the ItemsInLevelModel context through a Ninject constructor
            // argument named dialogContext, which has to match the constructor's parameter name.
            IOccurrenceCategoryAttributeConfigurationProvider objectAttConfProvider = Configure.Instance.Container.Get<Torvoza.Galtenix.Addins.Syncing.IOccurrenceCategoryAttributeConfigurationProvider>(new ConstructorArgument("dialogContext", DialogContexts.ItemsInLevelModel));
            Torvoza.Galtenix.Addins.Syncing.IOccurrenceAttributeConfigurationRepository roomRel = Configure.Instance.Container.Get<Torvoza.Galtenix.Addins.Syncing.IOccurrenceAttributeConfigurationRepository>(new ConstructorArgument("dialogContext", DialogContexts.ItemsInLevelModel));
            PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory = new PlannedArticleStorageProxyFactory(new SqlExecuter(0));

            RoomModelEquipmentListViewModel vm = new RoomModelEquipmentListViewModel(data, GaltenixRevitPlugin.Plugin, attConf, defaultAttConfPro, objectAttConfProvider, roomRel, plannedArticleStorageProxyFactory);
            ModelEquipmentListView window = new ModelEquipmentListView();

            // The command returns Succeeded whatever the dialog's outcome.
            DialogHelper.Show(window, vm, true);

            return Result.Succeeded;
        }
    }
}
