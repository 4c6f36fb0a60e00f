/*
 * Decides whether a user may run or edit Excel exports by mapping each exportable entity type to a
 * check on the user's read rights. The map is static and shared by all instances, and
 * AddPermissionMapIfNotExists can extend it at runtime. CanUserRunTypesInExport and
 * CanUserSelectType both funnel into CanUserSelectTypes. Edit rights are separate and depend on
 * whether the export is new, the user is admin, or the user created it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Domain.Services.ExcelExports
{
    public class ExportPermissionService
    {
        /// <summary>
        /// Some types need several rights at once: DeliveryOccurrence needs tender, consignation,
        /// equipment and room read rights. ProjectFileMap accepts any one of room, default
        /// equipment or system read rights.
        /// </summary>
        private static readonly Dictionary<Type, Func<IUserPermission, bool>> PermissionMap = new Dictionary<Type, Func<IUserPermission, bool>>
        {
            [typeof(Article)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(GaltenixUser)] = u => u.AdmRights.HasReadPermission(),
            [typeof(Firm)] = u => u.FirmRights.HasReadPermission(),
            [typeof(FirmContact)] = u => u.FirmRights.HasReadPermission(),
            [typeof(Occurrence)] = u => u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission(),
            [typeof(Product)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(ProjectEntity)] = u => u.RoomRights.HasReadPermission(),
            [typeof(Room)] = u => u.RoomRights.HasReadPermission(),
            [typeof(RoomTemplate)] = u => u.RoomRights.HasReadPermission(),
            [typeof(RoomGroup)] = u => u.RoomRights.HasReadPermission(),
            [typeof(RoomGroupType)] = u => u.RoomRights.HasReadPermission(),
            [typeof(RoomLevel)] = u => u.RoomRights.HasReadPermission(),
            [typeof(System)] = u => u.SystemRights.HasReadPermission(),
            [typeof(SystemOccurrenceMap)] = u => u.SystemRights.HasReadPermission() && u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission(),
            [typeof(DeliveryOccurrence)] = u => u.TenderRights.HasReadPermission() && u.ConsignationRights.HasReadPermission() && u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission(),
            [typeof(TemplateOccurrence)] = u => u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission(),
            [typeof(RoomOrDeletedRoom)] = u => u.RoomRights.HasReadPermission(),
            [typeof(ArticleLogEntry)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(OccurrenceLogEntry)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(RoomLevelLogEntry)] = u => u.RoomRights.HasReadPermission(),
            [typeof(RoomLogEntry)] = u => u.RoomRights.HasReadPermission(),
            [typeof(RoomTemplateLogEntry)] = u => u.RoomRights.HasReadPermission(),
            [typeof(ArticleFileMap)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(OccurrenceFileMap)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(ProductFileMap)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(ProjectFileMap)] = u => u.RoomRights.HasReadPermission() || u.DefaultEquipmentRights.HasReadPermission() || u.SystemRights.HasReadPermission(),
            [typeof(ResponsibilityFileMap)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(RoomFileMap)] = u => u.RoomRights.HasReadPermission(),
            [typeof(RoomLevelFileMap)] = u => u.RoomRights.HasReadPermission(),
            [typeof(RoomTemplateFileMap)] = u => u.RoomRights.HasReadPermission(),
            [typeof(SystemFileMap)] = u => u.SystemRights.HasReadPermission(),
            [typeof(ExistingEquipment)] = u => u.EquipmentRights.HasReadPermission(),
            [typeof(Tender)] = u => u.TenderRights.HasReadPermission(),
            [typeof(Offer)] = u => u.TenderRights.HasReadPermission(),
            [typeof(Agreement)] = u => u.TenderRights.HasReadPermission(),
            [typeof(Order)] = u => u.TenderRights.HasReadPermission()
        };
        
        /// <summary>
        /// Exposes the dictionary's live key collection, so types added later through
        /// AddPermissionMapIfNotExists appear here too.
        /// </summary>
        internal static IEnumerable<Type> AllTypesInPermissionMap => PermissionMap.Keys;

        public static void AddPermissionMapIfNotExists(Type type, Func<IUserPermission, bool> permissionProvider)
        {
            // The first registration for a type wins; later calls for the same type are ignored
            // rather than replacing it or throwing.
            if (!PermissionMap.ContainsKey(type))
            {
                PermissionMap.Add(type, permissionProvider);
            }
        }

        public bool CanUserRunTypesInExport(ExcelExport export, IUserPermission user)
        {
            var pages = export.Pages;
            // Exports with null or empty pages, or whose pages have no data sources, are allowed
            // without any type check.
            if (pages.IsNullOrEmpty())
            {
                return true;
            }
            var sources = pages.SelectMany(p => p.DataSources);
            if (sources.Any())
            {
                var types = sources.Select(x => x.TargetType);
                return CanUserSelectTypes(types, user);
            }
            return true;
        }

        public bool CanUserSelectType(Type type, IUserPermission user)
        {
            return CanUserSelectTypes(new[] { type }, user);
        }

        public bool CanEditExport(ExcelExport export, IUserIdentity user, IUserPermission permission)
        {
            if (export == null)
            {
                return false;
            }
            // New exports are editable by anyone; otherwise the user must be admin, held in
            // userIsOwner, or the creator.
            var userIsOwner = permission.IsAdmin;
            var userCreatedExport = IsExportBelongsToUser(export, user);
            return export.IsNew || userIsOwner || userCreatedExport;
        }

        private bool IsExportBelongsToUser(ExcelExport export, IUserIdentity user)
        {
            // A missing creator or blank username means nobody counts as creator, leaving only
            // new-export or admin access.
            if (export.CreatedBy == null || export.CreatedBy.Username.IsNullOrEmpty())
            {
                return false;
            }
            return user.IsEqualTo(export.CreatedBy.Username);
        }

        private bool CanUserSelectTypes(IEnumerable<Type> types, IUserPermission user)
        {
            // Only types present in the map are checked, and unmapped ones are ignored unless none
            // is mapped, which gives false. For example, [Room, X] with X unmapped depends only on
            // room read rights, while [X] alone is refused.
            var sd = PermissionMap.Where(x => types.Contains(x.Key));
            return sd.Any() && sd.All(x => x.Value(user));
        }
    }
}
