/*
 * Supplies product property mappers with status types and the responsibilities writable by the
 * current user.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface IProductDisplayablePropertyMapperSettings
    {
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
    }
}
