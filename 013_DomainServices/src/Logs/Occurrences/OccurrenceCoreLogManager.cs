/*
 * Produces the version history of one occurrence's core data as log entries. From the Occurrence
 * mapper it takes five value attributes, adds a computed article description column, and sets up a
 * row analyzer with labels for creation and deletion, the owner, and four relations shown through
 * chosen properties. The version builder then loads the rows filtered to the occurrence id, using
 * every attribute the analyzer depends on, and turns them into entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain.Services.Logs.Occurrences
{
    public class OccurrenceCoreLogManager : ILogPartDescriptor
    {
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public OccurrenceCoreLogManager(IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.propertyMapperFactory = propertyMapperFactory;
        }

        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            IDbItemMapper<Occurrence> mapper = DbItemMapperFactory.Instance.Get<Occurrence>();
            var versionBuilder = new DbItemMapperVersionBuilder<Occurrence>(mapper, executer);

            // Attributes whose StringId is not in this list stay out of the log; a key with no
            // matching attribute is simply skipped.
            var attribKeysToGet = new[] { "quantity", "existing_quantity", "comment", "to_tender", "classification_number" };

            List<DbAttributeDefinition> valueAttributes = mapper.ValueAttributes.Where(def => attribKeysToGet.Contains(def.StringId)).ToList();

            var articleByProductNumberAttribute =
                new DbContextExternalSelectAttributeDefinition(
                    Language.Get("LANG_ARTICLE"), "article_all",
                    alias =>
                    {
                        // Shows the article function number and name when the article row exists;
                        // otherwise it uses the deleted-article row and appends the localized
                        // deleted marker. coalesce drops the " - name" part when the name is null.
                        return $"CASE WHEN {alias}.article_id IS NOT NULL THEN {alias}.article_func_no::text || coalesce(' - ' || {alias}.name, '') ELSE {alias}_deleted.article_func_no::text || coalesce(' - ' || {alias}_deleted.name, '') || ' ({Language.GetLang("LANG_DELETED")})' END";
                    },
                    "article_info", new AttributeType(AttributeDataType.Text))
                {
                    // The second join, against article_deleted, supplies the fallback values that
                    // the select expression above reads; both aliases share the same prefix.
                    FromPartFunc = alias => $@"article {alias} ON ({alias}.article_id = occurrence.article_id) LEFT JOIN article_deleted {alias}_deleted ON ({alias}_deleted.article_id = occurrence.article_id)"
                };

            // Each AnalyzeRelation call names a related object and the properties shown for it,
            // for example the room's function number and name.
            var versionRowAnalyzer =
                new DomainObjectVersionRowAnalyzer<Occurrence>(x => x.Id, propertyMapperFactory)
                    .NewActionLabel(Language.GetLang("LANG_NEW_OCCURRENCE"))
                    .DeleteActionLabel(Language.GetLang("LANG_OCCURRENCE_DELETED"))
                    .Analyze(valueAttributes)
                    .Analyze(articleByProductNumberAttribute)
                    .Analyze(o => o.Owner, Language.GetLang("LANG_OWNER"))
                    .AnalyzeRelation(o => o.Room, r => r.RoomFunctionNumber, r => r.Name)
                    .AnalyzeRelation(o => o.Priority, p => p.Priority, p => p.Description)
                    .AnalyzeRelation(o => o.Product, p => p.Number, p => p.ModelNumber, p => p.Name, p => p.Make)
                    .AnalyzeRelation(o => o.Responsibility, r => r.Code, r => r.Name);

            var filter = DbFilter.For<Occurrence>(w => w.Where(s => s.Id).IsEqualTo(id));
            // The analyzer's dependent attributes are passed so the load includes every column the
            // analyzer reads.
            return versionBuilder.GetLogEntriesCustomLoad(versionRowAnalyzer, versionRowAnalyzer.GetAllDepenentAttributeDefinitions(), filter);
        }
    }
}
