using System.Collections.Generic;
using Autodesk.Revit.UI;
using Integration.Concepts;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit
{
    using Language = Languages.Language;
    public class SpacesToSpacesLinkedModelsDialogProvider : ILinkedModelsDialogProvider
    {
        /// <summary>
        /// Open the linked model selection dialog (and the location mapping schema if necessary) and converts the returned data to linked documents data
        /// </summary>
        /// <param name="data">The command data</param>
        /// <param name="fromConfiguration">the data mapping configuration from schema from the opened documents</param>
        /// <param name="toConfiguration">the data mapping configuration to schema from the linked documents</param>
        /// <param name="onlyPrimaryDesignOption">should only primary design option be shown</param>
        /// <returns>A list with the framework specific data for the selected linked documents</returns>
        public IEnumerable<LinkedModelData> SelectLinkedDocuments(IRevitCommandData data,
            out IAttributeConfigurationExtended fromConfiguration, out IAttributeConfigurationExtended toConfiguration, out bool onlyPrimaryDesignOption)
        {
            // Both configurations start from the current space attribute configuration, so the out
            // values are set even when the method returns null.
            fromConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
            toConfiguration = fromConfiguration;
            onlyPrimaryDesignOption = false;
            var linkedModels = LinkedModelsManager.GetLinkedModelsInfo(data);
            // With no linked models an error dialog is shown and null is returned. Callers must
            // handle null.
            if (linkedModels.Count == 0)
            {
                TaskDialog.Show(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_NO_LINKED_MODELS"));
                return null;
            }

            var attributeMappingViewModel = new SelectSpaceAttributeConfigurationViewModel(
                new SelectSpaceAttributeConfigurationView(), fromConfiguration, data);
            var selectLinkedModelsViewModel = new SelectLinkedModelsViewModel(linkedModels, attributeMappingViewModel);
            var selectLinkedModelsWindow = new SelectLinkedModelsWindow
            {
                DataContext = selectLinkedModelsViewModel,
                Height = 250
            };

            // The mapping view model gets its owner only after the owner view model has been
            // created with it, because the two refer to each other.
            attributeMappingViewModel.OwnerViewModel = selectLinkedModelsViewModel;
            selectLinkedModelsViewModel.RequestCloseAction += selectLinkedModelsWindow.Close;

            selectLinkedModelsWindow.ShowDialog();

            // A dialog closed without a result returns null, and the out values keep their earlier
            // defaults.
            if (!selectLinkedModelsViewModel.HasResult)
            {
                return null;
            }

            var selectedModels = selectLinkedModelsViewModel.SelectedModels;
            onlyPrimaryDesignOption = selectLinkedModelsViewModel.OnlyPrimaryDesignOption;
            // The selected links are set to room bounding before their documents and instances are
            // collected.
            LinkedModelsManager.SetLinksRoomBounding(selectedModels, data);
            fromConfiguration = attributeMappingViewModel.SpaceAttributeConfiguration;
            // After a successful selection, from and to both use the configuration chosen in the
            // dialog.
            toConfiguration = attributeMappingViewModel.SpaceAttributeConfiguration;

            return LinkedModelsManager.GetDocumentsAndInstancesFromModelInfo(selectedModels, data, true);
        }
    }
}
