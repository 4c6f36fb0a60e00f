/*
 * Decides whether one attribute of an occurrence is read-only for a given user.
 */
using Infrastructure.ORM;

namespace Domain.Services
{
    public interface IOccurrencePermissionService
    {
        bool IsPropertyReadOnly(Occurrence occurrence, IAttributeDefinition attributeDefinition, IUserPermission forUser);
    }
}
