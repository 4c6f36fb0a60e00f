/*
 * Turns each article filter change into an occurrence filter that selects occurrences whose
 * Article is in the set the article filter matches. It then fires that filter on
 * OccurrenceFilterChanged.
 */
using System;
using Desktop.Common.FilterConditions;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Occurrences
{
    public class OccurrenceListFilterConditionManager : 
        IOccurrenceListFilterConditionManager
    {
        private readonly IArticleListFilterConditionManager articleConditionManager;

        public OccurrenceListFilterConditionManager(IArticleListFilterConditionManager articleConditionManager)
        {
            this.articleConditionManager = articleConditionManager;

            OccurrenceFilterChanged = new WeakEvent<DbFilter>();
            // The handler is attached in the constructor, so only article filter changes made
            // after this object exists produce occurrence filters.
            this.articleConditionManager.ArticleFilterChanged += OnArticleConditionChanged;
        }

        public WeakEvent<DbFilter> OccurrenceFilterChanged { get; set; }

        private void OnArticleConditionChanged(DbFilter articleFilter)
        {
            GC.KeepAlive(articleConditionManager);

            var occurrenceFilter = DbFilter.For<Occurrence>(
                w => w.Where<Article>(o => o.Article).In(articleFilter));

            OccurrenceFilterChanged.Fire(occurrenceFilter);
        }
    }
}
