/*
 * Looks up the article level for a classification entry through a cache keyed by entry id. Preload
 * needs entries with ids and a single classification type. It queries levels whose child article
 * level count is zero and whose extra attribute for that type holds one of the entry ids. It then
 * keeps only the ids that exactly one level matches. GetFromPreloadedClassificationEntry reads
 * only that cache, so it returns null until Preload has filled it. GetFromClassificationEntry
 * preloads its single entry, which replaces whatever was cached before.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Systems
{
    public class ArticleLevelFromClassificationService
    {
        readonly IDbItemBuilder<ArticleLevel> builder;
        readonly IItemPropertyMapper<ArticleLevel> mapper;
        readonly IDbItemBuilder<ClassificationEntry> classificationEntryBuilder;
        /// <summary>
        /// Rebuilt from scratch on every Preload call; the keys are classification entry ids.
        /// </summary>
        readonly Dictionary<int, ArticleLevel> levelsByClassificationEntry;

        public ArticleLevelFromClassificationService(IDbItemBuilder<ArticleLevel> builder, IItemPropertyMapper<ArticleLevel> mapper, IDbItemBuilder<ClassificationEntry> classificationEntryBuilder)
        {
            this.builder = builder;
            this.mapper = mapper;
            this.classificationEntryBuilder = classificationEntryBuilder;
            levelsByClassificationEntry = new Dictionary<int, ArticleLevel>();
        }

        public void Preload(IEnumerable<ClassificationEntry> entriesToPreload)
        {
            // A null or empty input clears the cache, so later lookups return null.
            if (entriesToPreload.IsNullOrEmpty())
            {
                levelsByClassificationEntry.Clear();
                return;
            }

            var list = entriesToPreload.ToList();
            if (list.Any(e => e.Id <= 0)) throw new ArgumentException("Classification entries must have an id set");

            // Reloads the whole list with its type when any entry lacks one, so the single-type
            // check below sees every entry's type.
            if (list.Any(e => e.ClassificationType == null)) classificationEntryBuilder.Including(e => e.ClassificationType).Reload(list);
            var types = list.Select(e => e.ClassificationType).Distinct();
            if (types.Count() > 1) throw new ArgumentException("More than one classification type provided");
            var type = types.FirstOrDefault();
            if (type == null) throw new ArgumentException("No classification type provided");

            var attributeDefiniton = mapper.GetExtraRelatedMapper<ClassificationEntry>(type).GetProperty(e => e.Id);

            var filter = new DbFilter(new DbFilterAttribute(new ArticleLevelMapper().GetChildArticleLevelCount(), 0))
                .And(DbFilter.In(attributeDefiniton.ToDbAttributes().First(), list.Select(e => e.Id)));

            var all = builder.Filter(filter).WithAttribute(attributeDefiniton).Get().ToList();
            levelsByClassificationEntry.Clear();
            // Ids shared by several levels are dropped. For example, if levels A and B both carry
            // entry 7, then 7 stays unmapped and lookups for it return null.
            all.GroupBy(ag => (int)ag.GetValue(attributeDefiniton))
                .Where(grouping => grouping.Count() == 1)
                .ForEach(ag =>
                {
                    levelsByClassificationEntry.Add(ag.Key, ag.Single());

                });
        }

        public ArticleLevel GetFromPreloadedClassificationEntry(ClassificationEntry entry)
        {
            entry.ThrowIfNull("entry");
            // Also returns null for ids left out of the last Preload.
            if (!levelsByClassificationEntry.ContainsKey(entry.Id)) return null;
            return levelsByClassificationEntry[entry.Id];
        }

        public ArticleLevel GetFromClassificationEntry(ClassificationEntry entry)
        {
            entry.ThrowIfNull("entry");
            Preload(new[] { entry });
            return GetFromPreloadedClassificationEntry(entry);
        }
    }
}
