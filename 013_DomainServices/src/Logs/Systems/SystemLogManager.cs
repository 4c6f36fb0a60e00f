/*
 * Gathers a system's log from up to four parts chosen by the options: core properties, dynamic GUI
 * data, classification memberships and system memberships. Each part is queried with the same id
 * and executer, and the entries are merged newest first.
 */
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Logs.Systems
{
    public class SystemLogManager
    {
        private readonly Func<DynGui.WindowCache> systemDynGuiCache;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public SystemLogManager(Func<DynGui.WindowCache> systemDynGuiCache, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.systemDynGuiCache = systemDynGuiCache;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        public IEnumerable<ILogEntry> GetLogsForSystemId(int systemId, ISqlExecuter executer, SystemLogManagerGetLogOptions options)
        {
            var logParts = new List<ILogPartDescriptor>();

            // GetAll turns on every part; otherwise each flag adds only its own part. Only the
            // core and dynamic GUI parts take constructor dependencies.
            if (options.GetAll || options.GetCore)
            {
                logParts.Add(new SystemCoreLogManager(propertyMapperFactory));
            }
            if (options.GetAll || options.GetDynGui)
            {
                logParts.Add(new SystemDynGuiLogManager(systemDynGuiCache));
            }
            if (options.GetAll || options.GetClassificationMembership)
            {
                logParts.Add(new SystemClassificationMembershipLogManager());
            }
            if (options.GetAll || options.GetSystemMemberships)
            {
                logParts.Add(new SystemMembershipsLogForSystemManager());
            }

            // Ties on Time are ordered by Action, then Field; ToList runs all part queries before
            // returning.
            var SystemLog =
                (from lm in logParts
                 from l in lm.GetById(systemId, executer)
                 orderby l.Time descending, l.Action, l.Field
                 select l).ToList();

            return SystemLog;
        }
    }
}
