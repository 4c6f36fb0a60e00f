/*
 * Produces ProductViewModel instances through the injection factory. CreateEmpty returns an
 * unpopulated instance that serves as the no-product entry. CreateFor also calls Populate with the
 * product, messenger and flags before returning.
 */
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Occurrences.Providers
{
    public class ProductViewModelFactory
    {
        private readonly IInjectionFactory<ProductViewModel> factory;

        public ProductViewModelFactory(IInjectionFactory<ProductViewModel> factory)
        {
            this.factory = factory;
        }

        public ProductViewModel CreateEmpty() { return factory.Create(); }

        public ProductViewModel CreateFor(Product product, IMessenger propertyPanelMessenger, bool canModifyProduct,bool isMultiSelecting)
        {
            var instance = factory.Create();
            instance.Populate(product, propertyPanelMessenger, canModifyProduct,isMultiSelecting);
            return instance;
        }
    }
}
