/*
 * Produces log entries for the dynamic GUI data stored for one system. Versioned SystemData rows
 * are filtered by their System key and passed to a GUI analyzer. That analyzer gets a window cache
 * and reads each row's system id from the same key definition.
 */
using System;
using System.Collections.Generic;
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.Logs.Systems
{
	internal class SystemDynGuiLogManager : ILogPartDescriptor
	{
		/// <summary>
		/// The cache is obtained through this delegate on each GetById call rather than once at
		/// construction.
		/// </summary>
		private readonly Func<WindowCache> systemDynCache;

		public SystemDynGuiLogManager(Func<WindowCache> systemDynCache)
		{
			this.systemDynCache = systemDynCache;
		}

		public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
		{
			var domainMapper = DbItemMapperFactory.Instance.Get<Domain.SystemData>();
			var sysIdDef = domainMapper.GetProperty<Domain.System>(d => d.System);
			var analyzer = new DynGuiVersionRowAnalyzer(this.systemDynCache(), dynData => (int)dynData.GetValue(sysIdDef));
			// The same sysIdDef both filters the rows and, in the analyzer above, yields the owner
			// id cast to int.
			var idFilter = new DbFilter(new DbFilterAttribute(sysIdDef, id));

			var mapper = new DbItemMapperVersionBuilder<SystemData>(domainMapper, executer);
			return mapper.GetLogEntries(analyzer, idFilter);
		}
	}
}
