/*
 * Supplies the occurrence owners and priorities used for template occurrence property mapping.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface ITemplateOccurrencePropertyMapperSettings
    {
        IEnumerable<OccurrenceOwner> OccurrenceOwners { get; }
        IEnumerable<OccurrencePriority> OccurrencePriorities { get; }
    }
}
