/*
 * Pairs each mapped type the user may select for export with its translated singular name. Types
 * come from NameToTypeMapping, are filtered by ExportPermissionService using the injected
 * permission, and are sorted by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.ExcelExports;

namespace Desktop.Reports.ExcelExport
{
	public class AvailableExportTypesForUserService
	{
		private readonly IUserPermission forPermission;
		private readonly ExportPermissionService exportPermissionService;

		public AvailableExportTypesForUserService(IUserPermission forPermission, ExportPermissionService exportPermissionService)
		{
			this.forPermission = forPermission;
			this.exportPermissionService = exportPermissionService;
		}

		public IEnumerable<Tuple<Type, string>> GetTypesForExport()
		{
			// The query is deferred, so permission checks and name lookups run when the caller
			// enumerates the result, not on this call.
			return NameToTypeMapping.GetAllMappedTypes()
					.Where(type => exportPermissionService.CanUserSelectType(type, forPermission))
					.Select(type => new Tuple<Type, string>(type, NameToTypeMapping.GetTranslatedSingularNameForType(type)))
					.OrderBy(x => x.Item2);
		}
	}
}
