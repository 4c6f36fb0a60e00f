/*
 * Relays article filter updates from the perspective filter manager to this class's own weak
 * event. Subscribers here get the same `DbFilter` instance that the perspective manager raised.
 */
using System;
using Desktop.Common.FilterConditions;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Articles.ViewModels
{
    public class ArticleListFilterConditionManager : IArticleListFilterConditionManager
    {
        private readonly IPerspectiveFilterConditionManager perspectiveFilterConditionManager;

        public ArticleListFilterConditionManager(IPerspectiveFilterConditionManager perspectiveFilterConditionManager)
        {
            this.perspectiveFilterConditionManager = perspectiveFilterConditionManager;

            this.perspectiveFilterConditionManager.ArticleFilterUpdated += OnArticleFilterChanged;
            // The event has a public setter, so a caller can replace it; the handler fires
            // whatever instance is set at that moment.
            ArticleFilterChanged = new WeakEvent<DbFilter>();
        }

        public WeakEvent<DbFilter> ArticleFilterChanged { get; set; }

        private void OnArticleFilterChanged(DbFilter dbFilter)
        {
            // Keeps the source manager reachable at least until this point in the handler.
            GC.KeepAlive(perspectiveFilterConditionManager);

            ArticleFilterChanged.Fire(dbFilter);
        }
    }
}
