/*
 * Builds the log of dynamic GUI data for one system, filtering SystemData rows on their System
 * attribute.
 */
namespace Domain.Services.Log.Systems {
    using global::System;
    using global::System.Collections.Generic;
    using Domain.DynGui;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    public class SystemDynGuiLogManager : ILogPartDescriptor {
        private readonly Func<WindowCache> systemDynCache;

        public SystemDynGuiLogManager(Func<WindowCache> systemDynCache) {
            this.systemDynCache = systemDynCache;
        }

        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer) {
            var itemMapper = DbItemMapperManager.GetInstance<SystemData>();
            var sysIdDef = itemMapper.GetProperty<Systems.System>(d => d.System);

            // The cache delegate is invoked once per call. Each row's entity id is read from the
            // System attribute and unboxed to int, which throws if the stored value is not an int.
            var versionRowAnalyzer = new DynGuiVersionRowAnalyzer(this.systemDynCache(),
                dynData => (int) dynData.GetValue(sysIdDef));

            var filter = new DbFilter(new DbFilterAttribute(sysIdDef, id));
            var builder = new DbItemMapperVersionBuilder<SystemData>(itemMapper, executer);

            return builder.GetLogEntries(versionRowAnalyzer, filter);
        }
    }
}
