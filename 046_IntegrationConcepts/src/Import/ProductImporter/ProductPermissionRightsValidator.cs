/*
 * Treats product permissions as all-or-nothing: every attribute is read-only exactly when the
 * product is read-only for the user, whatever the attribute definition.
 */
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import.ProductImporter
{
    using Domain;

    public sealed class ProductPermissionRightsValidator : IPermissionRightsValidator<Product>
    {
        public bool IsAttributeReadOnly(AttributeDefinition definition, Product item, IUserPermission forUser)
        {
            // The definition is ignored, so no single attribute can be editable on a product that
            // is read-only as a whole.
            return item.IsReadOnly(forUser);
        }

        public bool IsAllAttributesReadOnly(Product item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }
    }
}
