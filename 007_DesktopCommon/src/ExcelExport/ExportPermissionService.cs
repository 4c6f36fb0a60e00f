/*
 * Decides which domain types a user may export, and whether a stored export may run for that user.
 * CanUserRunExport loads the export's pages and their data sources, then checks every source's
 * target type. Both paths end in CanUserSelectTypes, which looks the types up in a static map of
 * read-permission rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure.DI;
using Infrastructure.ORM;

namespace Desktop.Common.ExcelExport
{
	public class ExportPermissionService
	{
		private readonly IDbItemMapperBuilderFactory builderFactory;

		public ExportPermissionService()
		{
			builderFactory = Container.Instance.Get<IDbItemMapperBuilderFactory>();
		}

		public bool CanUserRunExport(int exportId, IUser user)
		{
			var pageMapper = builderFactory.Get<ExcelExportPage>();
			// The filter text is built by joining the export id into the SQL condition.
			var pages = pageMapper.GetItems(pageMapper.GetDefaultAttributeDefinitions(), new DbFilter("excel_export_id = " + exportId));
			if (pages.Any())
			{
				var sourceMapper = builderFactory.Get<ExcelExportDataSource>();
				var sources = sourceMapper.GetItems(sourceMapper.GetDefaultAttributeDefinitions(),
					new DbFilter("excel_export_page_id IN (" + pages.Select(x => x.Id.ToString()).Aggregate((s, x) => s + "," + x) + ")"));
				if (sources.Any())
				{
					var types = sources.Select(x => x.TargetType);
					return CanUserSelectTypes(types, user);
				}
			}
			// An export with no pages, or with pages but no data sources, is allowed.
			return true;
		}

		/// <summary>
		/// Each entry grants a type when the user holds the listed read rights. Most entries need
		/// all of their rights, while ProjectFileMap needs any one of its three. The map also holds
		/// FirmContact, which DomainTypeMapper does not offer.
		/// </summary>
		private static readonly Dictionary<Type, Func<IUserPermission, bool>> PermissionMap = new Dictionary<Type, Func<IUserPermission, bool>>
		{
			{ typeof(Article), u => u.EquipmentRights.HasReadPermission() },
			{ typeof(GaltenixUser), u => true },
			{ typeof(Firm), u => u.FirmRights.HasReadPermission() },
			{ typeof(FirmContact), u => u.FirmRights.HasReadPermission() },
			{ typeof(Occurrence), u => u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission() },
			{ typeof(Product), u => u.EquipmentRights.HasReadPermission() },
			{ typeof(ProjectEntity), u => u.RoomRights.HasReadPermission() },
			{ typeof(Room), u => u.RoomRights.HasReadPermission() },
			{ typeof(RoomTemplate), u => u.RoomRights.HasReadPermission() },
			{ typeof(RoomGroup), u => u.RoomRights.HasReadPermission() },
			{ typeof(RoomGroupType), u => u.RoomRights.HasReadPermission() },
			{ typeof(RoomLevel), u => u.RoomRights.HasReadPermission() },
			{ typeof(Domain.System), u => u.SystemRights.HasReadPermission() },
			{ typeof(SystemOccurrenceMap), u => u.SystemRights.HasReadPermission() && u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission() },

			{ typeof(DeliveryOccurrence), u => u.TenderRights.HasReadPermission() && u.ConsignationRights.HasReadPermission() && u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission() },
			{ typeof(TemplateOccurrence), u => u.EquipmentRights.HasReadPermission() && u.RoomRights.HasReadPermission() },
			{ typeof(RoomOrDeletedRoom), u => u.RoomRights.HasReadPermission() },

			{ typeof(ArticleLogEntry), u => u.EquipmentRights.HasReadPermission() },
			{ typeof(OccurrenceLogEntry), u => u.EquipmentRights.HasReadPermission() },
			{ typeof(RoomLevelLogEntry), u => u.RoomRights.HasReadPermission() },
			{ typeof(RoomLogEntry), u => u.RoomRights.HasReadPermission() },
			{ typeof(RoomTemplateLogEntry), u => u.RoomRights.HasReadPermission() },

			{ typeof(ArticleFileMap), u => u.EquipmentRights.HasReadPermission() },
			{ typeof(OccurrenceFileMap), u => u.EquipmentRights.HasReadPermission() },
			{ typeof(ProductFileMap), u => u.EquipmentRights.HasReadPermission() },
			{ typeof(ProjectFileMap), u => u.RoomRights.HasReadPermission() || u.DefaultEquipmentRights.HasReadPermission() || u.SystemRights.HasReadPermission() },
			{ typeof(ResponsibilityFileMap), u => u.EquipmentRights.HasReadPermission() },
			{ typeof(RoomFileMap), u => u.RoomRights.HasReadPermission() },
			{ typeof(RoomLevelFileMap), u => u.RoomRights.HasReadPermission() },
			{ typeof(RoomTemplateFileMap), u => u.RoomRights.HasReadPermission() },
			{ typeof(SystemFileMap), u => u.SystemRights.HasReadPermission() },
		};

		public bool CanUserSelectType(Type type, IUserPermission user)
		{
			return CanUserSelectTypes(new [] { type }, user);
		}

		/// <summary>
		/// Only map entries whose type is in the set are checked, and types with no entry are
		/// skipped. The result is true only if at least one entry matches and every matching rule
		/// passes. For example, {Room, Firm} needs both room and firm read rights, while a set
		/// holding only unmapped types gives false.
		/// </summary>
		private bool CanUserSelectTypes(IEnumerable<Type> types, IUserPermission user)
		{
			var matching = PermissionMap.Where(x => types.Contains(x.Key));
			return matching.Any() && matching.All(x => x.Value(user));
		}
	}
}
