/*
 * Answers permission questions for importing occurrences. Per-attribute read-only checks go to the
 * occurrence permission service, and the all-attributes answer comes from the user's equipment
 * rights.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class OccurrencePermissionRightsValidator : IPermissionRightsValidator<Occurrence>
    {
        private readonly IOccurrencePermissionService permissionService;

        public OccurrencePermissionRightsValidator(IOccurrencePermissionService permissionService)
        {
            this.permissionService = permissionService;
        }

        public bool IsAttributeReadOnly(AttributeDefinition definition, Occurrence item, IUserPermission forUser)
        {
            return this.permissionService.IsPropertyReadOnly(item, definition, forUser);
        }

        /// <summary>
        /// Returns true exactly when HasLimitedPermission on the user's equipment rights is false;
        /// the item itself is not consulted.
        /// </summary>
        public bool IsAllAttributesReadOnly(Occurrence item, IUserPermission forUser)
        {
            return !forUser.EquipmentRights.HasLimitedPermission();
        }
    }
}
