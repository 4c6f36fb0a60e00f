/*
 * Builds the change log of an occurrence's classification assignments by reading the versioned
 * rows of OccurrenceClassificationMap that belong to one occurrence id and turning them into log
 * entries. A member-row analyzer labels each change with the classification type name and shows
 * the entry's code and name.
 */
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;

namespace Domain.Services.Log.Occurrences
{
    /// <summary>
    /// Provides logging for the classification memberships of an occurrence.
    /// </summary>
    public class OccurrenceClassificationMembershipLogManager : ILogPartDescriptor
    {
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            // When ClassificationEntry or its type no longer resolves, the null-conditional chains
            // fall back to the stored type id or "?" followed by the localized deleted text. For
            // example, a missing type with id 7 is shown as "7 (deleted text)".
            var analyzer = new MemberVersionRowAnalyzer<OccurrenceClassificationMap>(Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE"),
                scm => scm.ClassificationEntry?.ClassificationType?.Name ?? $"{scm.ClassificationTypeId} ({Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETED")})",
                scm => scm.ClassificationEntry?.CodeAndName ?? $"? ({Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETED")})",
                scm => scm.OccurrenceId);

            var mapper = DbItemMapperManager.GetInstance<OccurrenceClassificationMap>();

            var filter = DbFilter.For<OccurrenceClassificationMap>(w => w.Where(s => s.OccurrenceId).IsEqualTo(id));

            var occurrenceMapperVersionBuilder = new DbItemMapperVersionBuilder<OccurrenceClassificationMap>(mapper, executer);
            // The three joined columns requested here are exactly the values that the two display
            // lambdas above read through ClassificationEntry and ClassificationType.
            return occurrenceMapperVersionBuilder.GetLogEntries(analyzer, new List<AttributeDefinition>
            {
                mapper.GetProperty(scm => scm.ClassificationEntry.Code),
                mapper.GetProperty(scm => scm.ClassificationEntry.Name),
                mapper.GetProperty(scm => scm.ClassificationEntry.ClassificationType.Name)
            }, filter);
        }
    }
}
