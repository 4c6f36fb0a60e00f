/*
 * Supplies occurrence property mappers with status types and the responsibilities the current user
 * may write.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface IOccurrenceDisplayablePropertyMapperSettings
    {
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
    }
}
