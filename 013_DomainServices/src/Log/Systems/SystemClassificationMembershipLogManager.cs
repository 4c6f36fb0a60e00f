/*
 * Builds the log of classification memberships for one system, using a member analyzer over
 * SystemClassificationMap rows filtered by system id.
 */
namespace Domain.Services.Log.Systems {
    using global::System.Collections.Generic;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Filter;
    using Torvoza.Galtenix.Language;

    public class SystemClassificationMembershipLogManager : ILogPartDescriptor {
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer) {
            // The field is the classification type name and the value is the entry's code and
            // name. When the linked entry or type is missing, the type id or a question mark is
            // shown with the LANG_DELETED label.
            var versionRowAnalyzer = new MemberVersionRowAnalyzer<SystemClassificationMap>(Language.GetLang("LANG_CHANGE"),
                scm => scm.ClassificationEntry?.ClassificationType?.Name
                       ?? $"{scm.ClassificationTypeId} ({Language.GetLang("LANG_DELETED")})",
                scm => scm.ClassificationEntry?.CodeAndName ?? $"? ({Language.GetLang("LANG_DELETED")})",
                scm => scm.SystemId);

            var itemMapper = DbItemMapperManager.GetInstance<SystemClassificationMap>();
            var filter = DbFilter.For<SystemClassificationMap>(w => w.Where(s => s.SystemId).IsEqualTo(id));

            var builder = new DbItemMapperVersionBuilder<SystemClassificationMap>(itemMapper, executer);
            // These are the related columns that the label delegates read through
            // ClassificationEntry; they go to the builder together with the analyzer and filter.
            IList<AttributeDefinition> dependentAttributes = new List<AttributeDefinition> {
                itemMapper.GetProperty<string>(scm => scm.ClassificationEntry.Code),
                itemMapper.GetProperty<string>(scm => scm.ClassificationEntry.Name),
                itemMapper.GetProperty<string>(scm => scm.ClassificationEntry.ClassificationType.Name)
            };

            return builder.GetLogEntries(versionRowAnalyzer, dependentAttributes, filter);
        }
    }
}
