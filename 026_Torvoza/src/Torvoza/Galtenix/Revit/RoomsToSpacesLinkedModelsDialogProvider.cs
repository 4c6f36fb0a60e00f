/*
 * Runs the linked model selection for the room-to-space workflow. The plugin's current room and
 * space attribute configurations serve as defaults. The host's links are listed in the selection
 * window together with the room-and-space configuration view. On confirmation, the chosen links
 * are set to room bounding and returned with their open documents and instances. Link discovery,
 * room bounding and document resolution come from LinkedModelsManager. Unlike
 * LinkedModelsManager.SelectLinkedDocuments, this method always edits both configurations and
 * always uses the taller window.
 */
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Frontend.Infrastructure.DI;
using Integration.Concepts;
using Languages;

namespace Torvoza.Galtenix.Revit
{
    using Language = Languages.Language;
    public class RoomsToSpacesLinkedModelsDialogProvider: ILinkedModelsDialogProvider
    {
        /// <summary>
        /// Returns null when the host has no links or the dialog has no result. In those cases the
        /// out configurations still hold the plugin's current values rather than any edits.
        /// </summary>
        public IEnumerable<LinkedModelData> SelectLinkedDocuments(IRevitCommandData data, out IAttributeConfigurationExtended fromConfiguration, out IAttributeConfigurationExtended toConfiguration, out bool onlyPrimaryDesignOption)
        {
            fromConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            toConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
            // The out flag is assigned before the early returns so that every out parameter is
            // set.
            onlyPrimaryDesignOption = false;
            var modelInfos = LinkedModelsManager.GetLinkedModelsInfo(data);


            if (modelInfos.Count == 0 )
            {
                TaskDialog.Show(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NO_LINKED_MODELS"));
                return null;
            }

            var configurationViewModel = new SelectRoomAndSpaceAttributeConfigurationsViewModel(new SelectRoomAndSpaceAttributeConfigurationsView(), fromConfiguration, toConfiguration, data, Container.Instance.Get<IAttributeConfigurationGrouper>());


            var viewModel = new SelectLinkedModelsViewModel(modelInfos, configurationViewModel);
            var window = new SelectLinkedModelsWindow { DataContext = viewModel, Height = 400 };

            configurationViewModel.OwnerViewModel = viewModel;
            viewModel.RequestCloseAction += window.Close;
            window.ShowDialog();
            
            if (!viewModel.HasResult)
            {
                return null;
            }


            var result = viewModel.SelectedModels;
            onlyPrimaryDesignOption = viewModel.OnlyPrimaryDesignOption;

            LinkedModelsManager.SetLinksRoomBounding(result, data);

            // The configurations are read back from the view model only after a confirmed result.
            fromConfiguration = configurationViewModel.RoomAttributeConfiguration;
            toConfiguration = configurationViewModel.SpaceAttributeConfiguration;

            return LinkedModelsManager.GetDocumentsAndInstancesFromModelInfo(result, data, true);
        }
    }
}
