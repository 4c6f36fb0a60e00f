/*
 * Declares checks of whether a user may only read all attributes of an item, or one given
 * attribute; T is contravariant, so a validator for a base type also serves derived types.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import
{
    public interface IPermissionRightsValidator<in T>
    {
        bool IsAllAttributesReadOnly(T item, IUserPermission forUser);
        bool IsAttributeReadOnly(AttributeDefinition definition, T item, IUserPermission forUser);
    }
}
