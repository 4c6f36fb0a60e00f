/*
 * Treats read-only access to Firm imports as all or nothing: both checks ask the firm whether it
 * is read-only for the user, and the attribute definition is ignored.
 */
using Domain;
using Infrastructure.ORM.Attribute;
namespace Integration.Concepts.Import.CompanyImporter
{
    public sealed class CompanyPermissionRightsValidator : IPermissionRightsValidator<Firm>
    {
        public bool IsAttributeReadOnly(AttributeDefinition definition, Firm item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }
        public bool IsAllAttributesReadOnly(Firm item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }
    }
}
