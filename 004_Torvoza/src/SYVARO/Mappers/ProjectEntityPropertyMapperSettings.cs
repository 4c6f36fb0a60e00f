/*
 * Exposes the current project's function program window cache to property mapping, read from the
 * project's application data on every access.
 */
using Domain.DynGui;
using Torvoza.Galtenix.Classes;
using Domain;

namespace SYVARO.Mappers {
    public class ProjectEntityPropertyMapperSettings : IProjectEntityPropertyMapperSettings {
        public WindowCache FunctionProgramCache {
            get {
                return ProjectBase.CurrentInstance.AppData.FunctionProgramWindowCache;
            }
        }
    }
}
