using System.Collections.Generic;

namespace Domain
{
    /// <summary>
    /// Currencies, status types and the responsibilities the current user may write.
    /// </summary>
    public interface IProductDisplayablePropertyMapperSettings
    {
        IEnumerable<string> Currencies { get; }
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
    }
}
