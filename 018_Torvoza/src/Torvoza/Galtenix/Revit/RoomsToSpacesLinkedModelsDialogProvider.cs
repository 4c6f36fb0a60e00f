/*
 * Offers a linked-model selection dialog that always edits room and space attribute configurations
 * together, starting from the plugin's current ones. It repeats the steps of
 * LinkedModelsManager.SelectLinkedDocuments with a fixed window height. It relies on that class
 * for the link list, for room bounding and for resolving documents and instances.
 */
using System.Collections.Generic;
using Infrastructure.Framework.Configuration;
using Ninject;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit
{
    public class RoomsToSpacesLinkedModelsDialogProvider : ILinkedModelsDialogProvider
    {
        /// <summary>
        /// All out values are set before any early return, so callers still get the current
        /// configurations when null comes back.
        /// </summary>
        public IEnumerable<LinkedModelData> SelectLinkedDocuments(IRevitCommandData data, out IAttributeConfigurationPersisted fromConfiguration, out IAttributeConfigurationPersisted toConfiguration, out bool onlyPrimaryDesignOption)
        {
            fromConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            toConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
            onlyPrimaryDesignOption = false;

            var modelInfos = LinkedModelsManager.GetLinkedModelsInfo(data);
            if (modelInfos.Count == 0)
            {
                return null;
            }

            var wind = new SelectRoomAndSpaceAttributeConfigurationsViewModel(new SelectRoomAndSpaceAttributeConfigurationsView(), fromConfiguration, toConfiguration, data, Configure.Instance.Container.Get<IAttributeConfigurationGrouper>());

            var viewModel = new SelectLinkedModelsViewModel(modelInfos, wind);

            var dialog = new SelectLinkedModelsWindow
            {
                DataContext = viewModel,
                Height = 400
            };

            wind.OwnerViewModel = viewModel;

            viewModel.RequestCloseAction += dialog.Close;

            dialog.ShowDialog();

            if (!viewModel.HasResult)
            {
                return null;
            }

            var selectedModels = viewModel.SelectedModels;
            onlyPrimaryDesignOption = viewModel.OnlyPrimaryDesignOption;

            LinkedModelsManager.SetLinksRoomBounding(selectedModels, data);

            // These replace the current configurations only after the dialog returns a result.
            fromConfiguration = wind.RoomAttributeConfiguration;
            toConfiguration = wind.SpaceAttributeConfiguration;

            return LinkedModelsManager.GetDocumentsAndInstancesFromModelInfo(selectedModels, data, true);
        }
    }
}
