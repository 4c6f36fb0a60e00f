/*
 * Chooses the panel content for each selection state: an invalid-selection view model, a
 * link-to-Revit view model, or a property-panel view model for linked items. The invalid and
 * can-be-linked contents come straight from their factory delegates, so whether an instance is new
 * or shared depends on those delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Revit.Linking
{
    public class SelectionBasedContentProvider : ISelectionBasedContentProvider
    {
        private readonly LinkedItemPropertyPanelTypeViewModelProvider propertyPanelProvider;
        private readonly Func<LinkToRevitViewModel> getLinkToRevitViewModel;
        private readonly Func<InvalidSelectionViewModel> getInvalidSelectionViewModel;

        public SelectionBasedContentProvider(LinkedItemPropertyPanelTypeViewModelProvider propertyPanelProvider,
            Func<LinkToRevitViewModel> getLinkToRevitViewModel, Func<InvalidSelectionViewModel> getInvalidSelectionViewModel)
        {
            this.propertyPanelProvider = propertyPanelProvider;
            this.getLinkToRevitViewModel = getLinkToRevitViewModel;
            this.getInvalidSelectionViewModel = getInvalidSelectionViewModel;
        }
        
        public IViewModelFirstViewModelBase GetInvalidSelectionContent()
        {
            return getInvalidSelectionViewModel();
        }

        public IViewModelFirstViewModelBase GetLinkedSelectionContent(IReadOnlyCollection<ExternalSelection> linkedItems)
        {
            // The panel is created for the ExternalSelection type itself, not per item;
            // linkedItems is used only in the error message.
            if (propertyPanelProvider.CanProvideFor(typeof(ExternalSelection)))
                return (IViewModelFirstViewModelBase)propertyPanelProvider
                    .CreateViewModelForType(typeof(ExternalSelection), null);

            // First throws on an empty collection, so with no linked items this line fails with
            // that exception instead.
            throw new InvalidOperationException($"Could not provide property panel for linked type {linkedItems.First().GetType()}");
        }

        public IViewModelFirstViewModelBase GetCanBeLinkedContent()
        {
            return getLinkToRevitViewModel();
        }
    }
}
