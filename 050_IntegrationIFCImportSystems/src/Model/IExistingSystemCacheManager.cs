/*
 * Declares lookups from an IFC system to its Domain.System, and from that system to its
 * classification entry.
 */
using Domain;
using Ifc.Base.IfcClasses;

namespace Integration.IFCImport.Systems.Model
{
    public interface IExistingSystemCacheManager
    {
        Domain.System GetSystemForIfcSystem(IfcSystem system);
        ClassificationEntry GetSystemClassificationForSystem(Domain.System system);
    }
}
