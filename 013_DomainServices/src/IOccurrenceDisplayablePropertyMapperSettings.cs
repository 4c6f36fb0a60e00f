/*
 * Supplies status types and the current user's writable responsibilities for mapping occurrence
 * properties for display.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IOccurrenceDisplayablePropertyMapperSettings
    {
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
    }
}
