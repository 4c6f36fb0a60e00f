/*
 * Gives system property mapping the system classification types and the project's system window
 * cache. The types are filtered from the current project's cache into a new list on each access.
 */
using Domain;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;

namespace SYVARO.Mappers {
    public class SystemPropertyMapperSettings : ISystemPropertyMapperSettings {
        public IList<ClassificationType> ClassificationTypes {
            get {
                return ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where(x => x.IsSystemClassification).ToList();
            }
        }

        public WindowCache SystemWindowCache {
            get {
                return ProjectBase.CurrentInstance.AppData.SystemWindowCache;
            }
        }
    }
}
