/*
 * Treats read-only access to FirmContact imports as all or nothing: both checks return the
 * contact's own read-only state for the user, and the attribute definition is never consulted.
 */
using Domain;
using Infrastructure.ORM.Attribute;
namespace Integration.Concepts.Import.ContactImporter
{
    public class ContactPermissionRightsValidator : IPermissionRightsValidator<FirmContact>
    {
        public bool IsAttributeReadOnly(AttributeDefinition definition, FirmContact item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }
        public bool IsAllAttributesReadOnly(FirmContact item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }
    }
}
