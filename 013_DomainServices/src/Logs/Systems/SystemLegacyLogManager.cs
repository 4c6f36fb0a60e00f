/*
 * Gathers the log of one system from up to four parts: core fields, dynamic GUI data,
 * classification membership and system memberships. The options choose which parts run. Each
 * chosen part's GetById uses the same system id and executer. All entries are merged into one
 * sorted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Logs.Systems
{
    public class SystemLegacyLogManager
    {
        private readonly Func<WindowCache> systemDynGuiCache;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public SystemLegacyLogManager(Func<WindowCache> systemDynGuiCache, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.systemDynGuiCache = systemDynGuiCache;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        /// <summary>
        /// If every flag in options is false, no part is added and an empty list comes back.
        /// </summary>
        public IEnumerable<ILogEntry> GetLogsForSystemId(int systemId, ISqlExecuter executer, SystemLegacyLogManagerGetLogOptions options)
        {
            var logmanagers = new List<ILogPartDescriptor>();

            if (options.GetAll || options.GetCore)
                logmanagers.Add(new SystemCoreLogManager(this.propertyMapperFactory));

            if (options.GetAll || options.GetDynGui)
                logmanagers.Add(new SystemDynGuiLogManager(this.systemDynGuiCache));

            if (options.GetAll || options.GetClassificationMembership)
                logmanagers.Add(new SystemClassificationMembershipLogManager());

            if (options.GetAll || options.GetSystemMemberships)
                logmanagers.Add(new SystemMembershipsLogForSystemManager());

            // Newest entries come first, and ties on Time are ordered by Action and then Field.
            // ToList runs every selected part's query before the method returns.
            return logmanagers.SelectMany(lm => lm.GetById(systemId, executer))
                .OrderByDescending(l => l.Time)
                .ThenBy(l => l.Action)
                .ThenBy(l => l.Field)
                .ToList();
        }
    }
}
