/*
 * Ties the generic dynamic GUI item loader to Product items and ProductData rows, passing the
 * product Id and each row's ProductId to the base loader.
 */
using System.Linq.Expressions;
using Infrastructure.ORM;

namespace Domain.DynGui
{
    public class ProductDynamicGuiAttributesItemLoader : DynamicGuiAttributesItemLoader<Product, ProductData>
    {
        public ProductDynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory)
            : base(builderFactory, product => product.Id, data => data.ProductId) { }
    }
}
