/*
 * Decides write access for imported Domain.System items at item level only. Both the per-attribute
 * check and the all-attributes check defer to the item's IsReadOnly for the user and ignore the
 * attribute definition.
 */
using Domain;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import.SystemImporter
{
    public sealed class SystemPermissionRightsValidator : IPermissionRightsValidator<Domain.System>
    {
        public bool IsAttributeReadOnly(AttributeDefinition definition, Domain.System item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }

        public bool IsAllAttributesReadOnly(Domain.System item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }
    }
}
