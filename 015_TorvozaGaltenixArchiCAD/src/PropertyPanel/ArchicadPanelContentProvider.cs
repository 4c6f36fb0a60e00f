/*
 * Supplies the view model the selection-based panel shows for each selection state. The
 * can-be-linked and invalid-selection states come from factory delegates invoked on every call, so
 * each call gets whatever instance the delegate returns. A linked selection is served by asking
 * the property-panel provider for a view model registered for the ExternalSelection type.
 */
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Desktop.Common.Property.Providers;
using Frontend.WPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel {
    class ArchicadPanelContentProvider : ISelectionBasedContentProvider {
        private readonly LinkedItemPropertyPanelTypeViewModelProvider propertyPanelProvider;
        private readonly Func<InvalidSelectionViewModel> getInvalidSelectionViewModel;
        private readonly Func<LinkToArchicadViewModel> getLinkToArchicadViewModel;

        public ArchicadPanelContentProvider(
            LinkedItemPropertyPanelTypeViewModelProvider propertyPanelProvider,
            Func<InvalidSelectionViewModel> getInvalidSelectionViewModel,
            Func<LinkToArchicadViewModel> getLinkToArchicadViewModel
            ) {
            this.propertyPanelProvider = propertyPanelProvider;
            this.getInvalidSelectionViewModel = getInvalidSelectionViewModel;
            this.getLinkToArchicadViewModel = getLinkToArchicadViewModel;
        }
        public IViewModelFirstViewModelBase GetCanBeLinkedContent() => getLinkToArchicadViewModel.Invoke();
        public IViewModelFirstViewModelBase GetInvalidSelectionContent() => getInvalidSelectionViewModel.Invoke();

        /// <summary>
        /// The selected items do not choose the view model, which is always built for
        /// ExternalSelection with a null second argument; they appear only in the error text. If
        /// the provider refuses and the collection is empty, First() throws its own
        /// InvalidOperationException before the message is built.
        /// </summary>
        public IViewModelFirstViewModelBase GetLinkedSelectionContent(IReadOnlyCollection<ExternalSelection> linkedItems) {
            if (propertyPanelProvider.CanProvideFor(typeof(ExternalSelection))) {
                // The hard cast throws InvalidCastException if the created object does not
                // implement IViewModelFirstViewModelBase.
                return (IViewModelFirstViewModelBase)propertyPanelProvider.CreateViewModelForType(typeof(ExternalSelection), null);
            } else {
                throw new InvalidOperationException($"Could not provide property panel for linked type {linkedItems.First().GetType()}");
            }
        }
    }
}
