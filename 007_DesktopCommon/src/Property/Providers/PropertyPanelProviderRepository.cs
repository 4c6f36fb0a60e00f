/*
 * Collects the four property-panel view-model providers in a fixed order: files,
 * IDisplayablePropertiesProvider implementers, parametric database items, then external-object
 * providers.
 */
using Desktop.Common.Files;
using System.Collections.Generic;

namespace Desktop.Common.Property.Providers
{
    public class PropertyPanelProviderRepository : IPropertyPanelProviderRepository
    {
        public PropertyPanelProviderRepository(FileDisplayablePropertiesProvider fileDisplayablePropertiesProvider,
            ImplementsIDisplayablePropertiesProvider implementsIDisplayablePropertiesProvider,
            DbParametricItemTypeVmProvider dbParametricItemTypeVmProvider,
            CustomDisplayablePropertiesProvider customDisplayablePropertiesProvider)
            {
                // ViewModelProviders yields them in this order, so when several can handle a type,
                // a caller taking the first match gets the earlier one.
                ViewModelProviders = new List<IPropertyPanelTypeViewModelProvider>
                {
                    fileDisplayablePropertiesProvider,
                    implementsIDisplayablePropertiesProvider,
                    dbParametricItemTypeVmProvider,
                    customDisplayablePropertiesProvider
                };
            }
        public IEnumerable<IPropertyPanelTypeViewModelProvider> ViewModelProviders { get; }
    }
}
