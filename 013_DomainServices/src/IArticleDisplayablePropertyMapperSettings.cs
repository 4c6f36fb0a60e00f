/*
 * Supplies the status types, the classification types and the current user's writable
 * responsibilities used when mapping article properties for display.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IArticleDisplayablePropertyMapperSettings
    {
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
    }
}
