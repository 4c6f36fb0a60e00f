/*
 * Chooses the view model for a panel for each selection state: an invalid selection, a selection
 * that can be linked, and an already linked selection. The first two come from injected delegates,
 * called on every request. Linked content comes from the property panel provider, looked up by the
 * ExternalSelection type rather than by the items passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Revit.Linking
{
    public class SelectionBasedContentProvider : ISelectionBasedContentProvider
    {
        private readonly LinkedItemPropertyPanelTypeViewModelProvider propertyPanelProvider;
        private readonly Func<LinkToRevitViewModel> getLinkToRevitViewModel;
        private readonly Func<InvalidSelectionViewModel> getInvalidSelectionViewModel;

        public SelectionBasedContentProvider(
            LinkedItemPropertyPanelTypeViewModelProvider propertyPanelProvider,
            Func<LinkToRevitViewModel> getLinkToRevitViewModel,
            Func<InvalidSelectionViewModel> getInvalidSelectionViewModel
        )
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
            // The lookup uses the ExternalSelection type alone. The given items only supply a type
            // name for the error message.
            if (propertyPanelProvider.CanProvideFor(typeof(ExternalSelection)))
            {
                // The provider's result is cast. A view model that does not implement
                // IViewModelFirstViewModelBase would raise an InvalidCastException here.
                return (IViewModelFirstViewModelBase) propertyPanelProvider.CreateViewModelForType(typeof(ExternalSelection));
            }
            else
            {
                // linkedItems.First() runs only to build the message, and it throws on an empty
                // collection.
                throw new InvalidOperationException($"Could not provide property panel for linked type {linkedItems.First().GetType()}");
            }
        }

        public IViewModelFirstViewModelBase GetCanBeLinkedContent()
        {
            return getLinkToRevitViewModel();
        }
    }
}
