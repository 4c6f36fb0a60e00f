/*
 * Turns a user's read rights into a list of module names used to filter reports, adding one name
 * for each right that has read permission.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;

namespace Domain.Services.Reports
{
    public static class ReportPermissionModuleValidator
    {
        public static IList<string> GetPermittedModules(IUserPermission userPermission)
        {
            var permittedModules = new List<string>();

            // A null permission yields an empty list, which ReportService treats as having no
            // permitted reports.
            if (userPermission == null)
            {
                return permittedModules;
            }

            // Names are added in this fixed order. A user with read rights only on rooms and
            // tenders gets room and purchase.
            if (userPermission.RoomRights.HasReadPermission())
            {
                permittedModules.Add("room");
            }

            if (userPermission.EquipmentRights.HasReadPermission())
            {
                permittedModules.Add("equipment");
            }

            // Tender rights map to the module name purchase, not to a name that matches the right.
            if (userPermission.TenderRights.HasReadPermission())
            {
                permittedModules.Add("purchase");
            }

            if (userPermission.TdbRights.HasReadPermission())
            {
                permittedModules.Add("tdb");
            }

            if (userPermission.ConsignationRights.HasReadPermission())
            {
                permittedModules.Add("consignation");
            }

            if (userPermission.ConditionRights.HasReadPermission())
            {
                permittedModules.Add("condition");
            }

            if (userPermission.ItsRights.HasReadPermission())
            {
                permittedModules.Add("its");
            }

            return permittedModules;
        }
    }
}
