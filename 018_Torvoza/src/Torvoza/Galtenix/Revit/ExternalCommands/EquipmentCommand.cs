/*
 * Opens the equipment list window for the spatial element in the current selection, after checking
 * the user's equipment rights and resolving the article attribute configuration. Two attribute
 * configuration objects come from the Ninject container, both bound to the items-in-room dialog
 * context. They go to the view model together with the connection settings and a planned-article
 * storage factory. Without a selected spatial element the window still opens, but the view model
 * is not initialised for a room.
 */
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Infrastructure.Framework.Configuration;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Ninject.Parameters;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Ninject;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
    public class EquipmentCommand : GaltenixCommand
    {
        protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
        {
            // Any rights value above 3 is refused. The command still returns Succeeded, so Revit
            // reports no failure after the message.
            if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Succeeded;
            }

            Scenarios.StartNewItemsInRoomScenario(data);

            var connectionSettings = Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();

            var attributeConfiguration = connectionSettings.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

            // With no configuration resolved, the command stops as Cancelled before anything else
            // is resolved or any window is built.
            if (attributeConfiguration == null)
            {
                return Result.Cancelled;
            }

            // Both objects receive ItemsInRoom through the named constructor argument
            // dialogContext, so their constructors must keep that parameter name for the binding
            // to match.
            var attributeconfigurationprovider = Configure.Instance.Container.Get<IOccurrenceCategoryAttributeConfigurationProvider>(new ConstructorArgument("dialogContext", DialogContexts.ItemsInRoom));

            var attributeConfigurationRepository = Configure.Instance.Container.Get<IOccurrenceAttributeConfigurationRepository>(new ConstructorArgument("dialogContext", DialogContexts.ItemsInRoom));

            var room = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<Autodesk.Revit.DB.SpatialElement>().FirstOrDefault();

            var vm = new RoomEquipmentListViewModel(data, attributeConfiguration, connectionSettings, attributeconfigurationprovider,
                attributeConfigurationRepository, new PlannedArticleStorageProxyFactory(new SqlExecuter()));

            // Init binds the view model to the room. It is skipped when nothing spatial is
            // selected, so the list has no room.
            if (room != null)
            {
                vm.Init(data, room);
            }

            var eqView = new EquipmentListWindow();
            DialogHelper.Show(eqView, vm);

            return Result.Succeeded;
        }
    }
}
