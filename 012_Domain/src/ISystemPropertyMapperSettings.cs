/*
 * Supplies a system property mapper with classification types and the system window cache.
 */
using System.Collections.Generic;
using Domain.DynGui;

namespace Domain
{
    public interface ISystemPropertyMapperSettings
    {
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        WindowCache SystemWindowCache { get; }
    }
}
