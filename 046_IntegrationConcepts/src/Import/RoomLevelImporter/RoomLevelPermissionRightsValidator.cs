/*
 * Treats room level permissions as all or nothing. A single attribute and the whole item are
 * read-only exactly when the item itself is read-only for the user.
 */
using Domain;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    public class RoomLevelPermissionRightsValidator: IPermissionRightsValidator<RoomLevel>
    {
        public bool IsAttributeReadOnly(AttributeDefinition definition, RoomLevel item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }

        public bool IsAllAttributesReadOnly(RoomLevel item, IUserPermission forUser)
        {
            return item.IsReadOnly(forUser);
        }
    }
}
