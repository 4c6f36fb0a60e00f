/*
 * Supplies article property mappers with status types, classification types and the
 * responsibilities the current user may write.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface IArticleDisplayablePropertyMapperSettings
    {
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
    }
}
