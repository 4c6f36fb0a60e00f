/*
 * Produces the change log of one occurrence record: a fixed set of plain columns, the linked
 * article, the owner, and the room, priority, product and responsibility relations. An analyzer is
 * configured fluently with labels for creation and deletion and with every attribute or relation
 * to compare. The version builder then loads the occurrence's versions, filtered on its id, and
 * fetches the attribute definitions that the analyzer reports as its dependencies.
 */
using Infrastructure.ORM;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Linq;
using Language = Torvoza.Galtenix.Language.Language;

namespace Domain.Services.Log.Occurrences
{
    /// <summary>
    /// Provides logging for the occurrence itself.
    /// </summary>
    public class OccurrenceCoreLogManager : ILogPartDescriptor
    {
        /// <summary>
        /// Handed to the row analyzer, which receives it together with the id selector.
        /// </summary>
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public OccurrenceCoreLogManager(IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.propertyMapperFactory = propertyMapperFactory;
        }

        public global::System.Collections.Generic.IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            var baseMapper = DbItemMapperManager.GetInstance<Occurrence>();

            var versionBuilder = new DbItemMapperVersionBuilder<Occurrence>(baseMapper, executer);

            // Only value attributes whose StringId matches one of these keys are compared; all
            // other columns of Occurrence stay out of the log. A key with no matching attribute is
            // dropped silently by the Where below.
            var attribKeysToGet = new[]
                                  {
                                      "quantity",
                                      "existing_quantity",
                                      "comment",
                                      "to_tender",
                                      "classification_number"
                                  };

            var valueAttribs = baseMapper.ValueAttributes.Where(def => attribKeysToGet.Contains(def.StringId)).ToList();

            // The article is shown through a SQL expression over two joins: the live article table
            // and article_deleted. If the live row exists, it shows the number and name; otherwise
            // it shows the deleted copy with the deleted text appended. For example, number 12
            // with the name "Pump" gives "12 - Pump", while a null name gives just "12", because '
            // - ' concatenated with NULL is NULL and coalesce turns that into ''.
            var externalSelectAttributeDefinition = new DbContextExternalSelectAttributeDefinition(Language.GetLang("LANG_ARTICLE"), "article_all",
                alias => $"CASE WHEN {alias}.article_id IS NOT NULL THEN {alias}.article_func_no::text || coalesce(' - ' || {alias}.name, '') ELSE {alias}_deleted.article_func_no::text || coalesce(' - ' || {alias}_deleted.name, '') || ' ({Language.GetLang("LANG_DELETED")})' END",
                "article_info", new AttributeType(AttributeDataType.String))
            {
                FromPartFunc = alias => $"article {alias} ON ({alias}.article_id = occurrence.article_id) LEFT JOIN article_deleted {alias}_deleted ON ({alias}_deleted.article_id = occurrence.article_id)",
            };

            var analyzer = new DomainObjectVersionRowAnalyzer<Occurrence>(x => x.Id, propertyMapperFactory).NewActionLabel(Language.GetLang("LANG_NEW_OCCURRENCE")).DeleteActionLabel(Language.GetLang("LANG_OCCURRENCE_DELETED")).Analyze(valueAttribs).Analyze(externalSelectAttributeDefinition).
                Analyze(o => o.Owner, Language.GetLang("LANG_OWNER")).
                AnalyzeRelation(o => o.Room, r => r.RoomFunctionNumber, r => r.Name).
                AnalyzeRelation(o => o.Priority, p => p.Priority, p => p.Description).
                AnalyzeRelation(o => o.Product, p => p.Number, p => p.ModelNumber, p => p.Name, p => p.Make).
                AnalyzeRelation(o => o.Responsibility, r => r.Code, r => r.Name);

            // Restricts the versioned rows to the single occurrence whose Id equals the requested
            // id.
            var filter = DbFilter.For<Occurrence>(w => w.Where(s => s.Id).IsEqualTo(id));

            // A custom load is used here, with the analyzer's collected dependencies, so that the
            // relation columns and the article expression are fetched along with the base
            // attributes.
            return versionBuilder.GetLogEntriesCustomLoad(analyzer, analyzer.GetAllDepenentAttributeDefinitions(), filter);
        }
    }
}
