/*
 * Builds the log for one system's classification memberships. It loads the versioned map rows for
 * that system and analyzes them with the generic member analyzer. Each entry uses the
 * classification type name as its field and the entry's code and name as its value. The localized
 * deleted marker is substituted when the linked entry or type is gone.
 */
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain.Services.Logs.Systems
{
    /// <summary>
    ///     Log analyzer for a system's membership in  classification taxonomies. I.e. a system's categorizaions in say "Business Area".
    /// </summary>
    internal class SystemClassificationMembershipLogManager : ILogPartDescriptor
    {
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            // Null-conditional access lets a membership whose classification entry or type is
            // missing still produce an entry, falling back to the type id or "?".
            var analyzer = new MemberVersionRowAnalyzer<SystemClassificationMap>(
                Language.GetLang("LANG_CHANGE"),
                scm => scm.ClassificationEntry?.ClassificationType?.Name ?? $"{scm.ClassificationTypeId} ({Language.GetLang("LANG_DELETED")})",
                scm => scm.ClassificationEntry?.CodeAndName ?? "? (" + Language.GetLang("LANG_DELETED") + ")",
                scm => scm.SystemId);

            var mapper = DbItemMapperFactory.Instance.Get<SystemClassificationMap>();
            // Keeps only rows whose SystemId equals the requested id, which is also the entity id
            // placed on each entry.
            var filter = DbFilter.For<SystemClassificationMap>(w => w.Where(s => s.SystemId).IsEqualTo(id));

            var versionBuilder = new DbItemMapperVersionBuilder<SystemClassificationMap>(mapper, executer);
            // Passed to the version builder together with the analyzer and the filter; they cover
            // the code, name and type name that the label functions read.
            var properties = new List<AttributeDefinition>
            {
                mapper.GetProperty(scm => scm.ClassificationEntry.Code),
                mapper.GetProperty(scm => scm.ClassificationEntry.Name),
                mapper.GetProperty(scm => scm.ClassificationEntry.ClassificationType.Name)
            };
            return versionBuilder.GetLogEntries(analyzer, properties, filter);
        }
    }
}
