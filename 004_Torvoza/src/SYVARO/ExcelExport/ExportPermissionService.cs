/*
 * Decides whether a user may export data by mapping each exportable entity type to a check on the
 * user's read rights. CanUserRunExport loads an export's pages, then their data sources, and
 * passes the sources' target types to CanUserSelectTypes, which also serves single-type checks
 * through CanUserSelectType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using SYVARO.ExcelExport.Domain.ExcelExport;

namespace SYVARO.ExcelExport
{
  public class ExportPermissionService
  {
    /// <summary>
    /// Each entry lists every right needed to read that type; types that reach into several areas,
    /// such as DeliveryOccurrence, require all of them, and GaltenixUser needs none.
    /// </summary>
    private static readonly Dictionary<Type, Func<IUserPermission, bool>> PermissionMap =
      new Dictionary<Type, Func<IUserPermission, bool>>
      {
        {typeof(Article), u => u.EquipmentRights.HasReadPermission()},
        {typeof(GaltenixUser), u => true},
        {typeof(Firm), u => u.FirmRights.HasReadPermission()},
        {typeof(FirmContact), u => u.FirmRights.HasReadPermission()},
        {typeof(Occurrence), u => u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission()},
        {typeof(Product), u => u.EquipmentRights.HasReadPermission()},
        {typeof(ProjectEntity), u => u.RoomRights.HasReadPermission()},
        {typeof(Room), u => u.RoomRights.HasReadPermission()},
        {typeof(RoomTemplate), u => u.RoomRights.HasReadPermission()},
        {typeof(RoomGroup), u => u.RoomRights.HasReadPermission()},
        {typeof(RoomGroupType), u => u.RoomRights.HasReadPermission()},
        {typeof(RoomLevel), u => u.RoomRights.HasReadPermission()},
        {typeof(global::Domain.System), u => u.SystemRights.HasReadPermission()},
        {
          typeof(SystemOccurrenceMap),
          u => u.SystemRights.HasReadPermission() && u.EquipmentRights.HasReadPermission() &&
               u.RoomRights.HasReadPermission()
        },
        {
          typeof(DeliveryOccurrence),
          u => u.TenderRights.HasReadPermission() && u.ConsignationRights.HasReadPermission() &&
               u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission()
        },
        {typeof(TemplateOccurrence), u => u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission()},
        {typeof(RoomOrDeletedRoom), u => u.RoomRights.HasReadPermission()},
        {typeof(ArticleLogEntry), u => u.EquipmentRights.HasReadPermission()},
        {typeof(OccurrenceLogEntry), u => u.EquipmentRights.HasReadPermission()},
        {typeof(RoomLevelLogEntry), u => u.RoomRights.HasReadPermission()},
        {typeof(RoomLogEntry), u => u.RoomRights.HasReadPermission()},
        {typeof(RoomTemplateLogEntry), u => u.RoomRights.HasReadPermission()}
      };

    public bool CanUserRunExport(int exportId, User user)
    {
      var pageBuilder = DbItemMapperBuilder.Create<ExcelExportPage>();
      var exportedPages =
        pageBuilder.GetItems(
          pageBuilder.GetDefaultAttributeDefinitions(),
          new DbFilter("excel_export_id = " + exportId), 0, 0, null);
      // An export with no pages, or with pages but no data sources, is allowed.
      if (exportedPages.Any())
      {
        var dataSourceBuilder = DbItemMapperBuilder.Create<ExcelExportDataSource>();
        // Page ids are joined into an IN list, so pages 3 and 7 give "excel_export_page_id IN
        // (3,7)"; the Aggregate runs only after Any has confirmed at least one page.
        var dataSources =
          dataSourceBuilder
            .GetItems(
              dataSourceBuilder.GetDefaultAttributeDefinitions(),
              new DbFilter(
                "excel_export_page_id IN (" +
                exportedPages.Select(x => x.Id.ToString()).Aggregate((s, x) => s + "," + x)
                + ")"), 0, 0, null);
        if (dataSources.Any())
        {
          var types = dataSources.Select(x => x.TargetType);
          return CanUserSelectTypes(types, user);
        }
      }
      return true;
    }

    public bool CanUserSelectType(Type type, IUserPermission user)
    {
      return CanUserSelectTypes(new Type[] {type}, user);
    }

    private bool CanUserSelectTypes(IEnumerable<Type> types, IUserPermission user)
    {
      // Target types missing from the map are ignored, but if none of the types is mapped the
      // result is false; otherwise every matched check must pass, so one denied type blocks the
      // whole export.
      var keys = PermissionMap.Where(x => types.Contains(x.Key));
      return keys.Any() && keys.All(x => x.Value(user));
    }
  }
}
