/*
 * Produces change-log entries for the classification memberships of one occurrence. It sets up a
 * row analyzer that turns versioned OccurrenceClassificationMap rows into labelled entries. A
 * filter restricts rows to the given occurrence id, and a version builder runs over the global
 * mapper. All three go to GetLogEntries together with a list of related classification properties.
 */
using Domain.Services.Logs.Occurrences;
using Infrastructure.Data;
using Languages;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;

namespace Domain.Services.Logs.Occurrences
{
    /// <summary>Generate log entries for a given Occurrence Id between an Occurrence and a Clssification type it has been changed with</summary>
    public class OccurrenceClassificationMembershipLogManager : ILogPartDescriptor
    {
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            // The field label is the classification type name and the value label is the entry's
            // code and name. When the entry or its type is missing, the field label falls back to
            // the type id followed by the LANG_DELETED text in parentheses, so type id 7 gives "7
            // (" plus that text plus ")". The value label falls back to "?" with the same text.
            var domainVersionRowAnalyzer = new MemberVersionRowAnalyzer<OccurrenceClassificationMap>(
                actionLabel: Language.GetLang("LANG_CHANGE"),
                extractFieldLabelFunc: scm => scm.ClassificationEntry?.ClassificationType?.Name ?? string.Format("{0} ({1})", scm.ClassificationTypeId, Language.GetLang("LANG_DELETED")),
                extractValueLabelFunc: scm => scm.ClassificationEntry?.CodeAndName ?? "? ("+ Language.GetLang("LANG_DELETED") + ")",
                getEntityIdFunc: scm => scm.OccurrenceId
            );
            
            //Using global mapper to avoid mappings generated that depens on auto resolve of the ApplicationContext mechanisms
            var mapper = DbItemMapperFactory.Instance.Get<OccurrenceClassificationMap>();

            DbFilter filter = DbFilter.For<OccurrenceClassificationMap>(w =>
                w.Where(s => s.OccurrenceId).IsEqualTo(id)
            );

            var logEntryProvider = new DbItemMapperVersionBuilder<OccurrenceClassificationMap>(mapper, executer);

            // Names the classification entry's code and name and its type's name; these are passed
            // to GetLogEntries together with the analyzer and filter.
            var attributeDefinitions = new List<AttributeDefinition>()
            {
                mapper.GetProperty(scm => scm.ClassificationEntry.Code), 
                mapper.GetProperty(scm => scm.ClassificationEntry.Name), 
                mapper.GetProperty(scm => scm.ClassificationEntry.ClassificationType.Name), 
            };

            return logEntryProvider.GetLogEntries(domainVersionRowAnalyzer, attributeDefinitions, filter);
        }
    }
}
