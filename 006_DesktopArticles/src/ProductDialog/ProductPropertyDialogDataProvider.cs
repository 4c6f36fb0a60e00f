using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Products;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM;

namespace Desktop.Articles.ProductDialog
{
    /// <summary>
    /// Supplies one product and its displayable properties to the product dialog's property page,
    /// never in multi-edit mode (the twin of the room dialog's RoomPropertyDialogDataProvider).
    /// </summary>
    public class ProductPropertyDialogDataProvider : IPropertyDialogDataProvider
    {
        private readonly Product product;
        private readonly ProductDisplayablePropertiesProvider provider;
        private readonly DbItemBuilder<Product> builder;

        public ProductPropertyDialogDataProvider(Product product, ProductDisplayablePropertiesProvider provider, DbItemBuilder<Product> builder)
        {
            this.product = product;
            this.provider = provider;
            this.builder = builder;
            this.provider.Load(product);
        }

        public bool IsMultiEdit => false;

        public string Title => provider.Label;

        public bool FocusFirstEditable => true;

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection => provider.GetDisplayablePropertiesGroupCollection();

        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders() => new List<IDisplayablePropertiesProvider> { provider };

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay() => new List<DbParametricItem> { product };

        public void EnsureAllDataIsLoaded()
        {
            // Reads the values the page shows that the product does not hold yet.
            builder.Reload(product, provider.GetAttributeDefinitions().ToList());
        }
    }
}
