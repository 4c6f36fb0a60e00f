/*
 * Builds the list of domain types a user may pick as an Excel data source, each paired with its
 * translated singular name. Each type is checked in turn through ExportPermissionService against
 * the current IUserPermission resolved from the container, and only types whose check passes are
 * added, in the order of the calls. The list is rebuilt on every read of
 * AvailableTypesAsDataSource, so it follows the user's current rights.
 */
using System;
using System.Collections.Generic;
using Domain;
using Frontend.Infrastructure.DI;

namespace Desktop.Common.ExcelExport
{
	/// <summary>
	/// This maps from type info as received from Vulcan to the proper domain object so that it may be exported to Excel.
	/// It maps from the "Data Source Name" (such as "Occurrence") that is defined in the Excel template spreadsheets
	/// to appropriate domain types.
	/// </summary>
	public static class DomainTypeMapper
	{
		/// <summary>
		/// Expression-bodied, so every read runs GetAvailableTypesAsDataSource again and returns a
		/// new list rather than a cached one.
		/// </summary>
		public static IEnumerable<Tuple<Type, string>> AvailableTypesAsDataSource => GetAvailableTypesAsDataSource();

		private static IEnumerable<Tuple<Type, string>> GetAvailableTypesAsDataSource()
		{
			// The order of the calls below is the order of the returned list, so moving a line
			// changes where that type appears.
			var available = new List<Tuple<Type, string>>();
			AddIfPermission(typeof(Article), available);
			AddIfPermission(typeof(GaltenixUser), available);
			AddIfPermission(typeof(Firm), available);
			AddIfPermission(typeof(Occurrence), available);
			AddIfPermission(typeof(Product), available);
			AddIfPermission(typeof(ProjectEntity), available);
			AddIfPermission(typeof(Room), available);
			AddIfPermission(typeof(RoomTemplate), available);
			AddIfPermission(typeof(RoomGroup), available);
			AddIfPermission(typeof(RoomGroupType), available);
			AddIfPermission(typeof(RoomLevel), available);
			AddIfPermission(typeof(Domain.System), available);
			AddIfPermission(typeof(SystemOccurrenceMap), available);
			
			AddIfPermission(typeof(DeliveryOccurrence), available);
			AddIfPermission(typeof(TemplateOccurrence), available);
			AddIfPermission(typeof(RoomOrDeletedRoom), available);
			
			AddIfPermission(typeof(ArticleLogEntry), available);
			AddIfPermission(typeof(OccurrenceLogEntry), available);
			AddIfPermission(typeof(RoomLevelLogEntry), available);
			AddIfPermission(typeof(RoomLogEntry), available);
			AddIfPermission(typeof(RoomTemplateLogEntry), available);
			
			AddIfPermission(typeof(ArticleFileMap), available);
			AddIfPermission(typeof(OccurrenceFileMap), available);
			AddIfPermission(typeof(ProductFileMap), available);
			AddIfPermission(typeof(ProjectFileMap), available);
			AddIfPermission(typeof(ResponsibilityFileMap), available);
			AddIfPermission(typeof(RoomFileMap), available);
			AddIfPermission(typeof(RoomLevelFileMap), available);
			AddIfPermission(typeof(RoomTemplateFileMap), available);
			AddIfPermission(typeof(SystemFileMap), available);
			return available;
		}

		/// <summary>
		/// Appends the type with its translated singular name only when CanUserSelectType returns
		/// true. A type missing from the permission map is never added, because CanUserSelectType
		/// returns false when no map entry matches.
		/// </summary>
		private static void AddIfPermission(Type type, ICollection<Tuple<Type, string>> list)
		{
			// A new service and a fresh user lookup are made for each type checked.
			var permissionService = new ExportPermissionService();
			var user = Container.Instance.Get<IUserPermission>();

			if (permissionService.CanUserSelectType(type, user))
				list.Add(new Tuple<Type, string>(type, NameToTypeMapping.GetTranslatedSingularNameForType(type)));
		}
	}
}
