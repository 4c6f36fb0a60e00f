using System.Collections.Generic;
using Desktop.Common.Managers;
using Domain;
using Domain.Services.ViewFilters;
using Frontend.Infrastructure.Notification;

namespace Desktop.Articles
{
    /// <summary>
    /// What an item takes from its item level or the nearest level above it: the view filter
    /// (through <see cref="ArticleViewFilterService"/>) and the sub item categories (through
    /// <see cref="SubArticleCategoryService"/>). When levels are added, edited or deleted in the
    /// scope, both services drop what they cached, so the next lookup walks the new levels.
    /// </summary>
    public class ArticleLevelInheritedPropertiesManager : IArticleLevelInheritedPropertiesManager
    {
        private readonly ArticleViewFilterService viewFilterService;
        private readonly SubArticleCategoryService subArticleCategoryService;

        public ArticleLevelInheritedPropertiesManager(Mediator scope, ArticleViewFilterService viewFilterService, SubArticleCategoryService subArticleCategoryService)
        {
            this.viewFilterService = viewFilterService;
            this.subArticleCategoryService = subArticleCategoryService;

            scope.For<ArticleLevel>().Add.After += levels => ClearCaches();
            scope.For<ArticleLevel>().Edit.After += levels => ClearCaches();
            scope.For<ArticleLevel>().Delete.After += levels => ClearCaches();
        }

        public IViewFilter GetViewFilter(Article article) => viewFilterService.GetViewFilter(article);

        public IViewFilter GetViewFilter(IEnumerable<Article> articles) => viewFilterService.GetViewFilter(articles);

        public IEnumerable<SubArticleCategory> GetSubArticleCategories(Article article) => subArticleCategoryService.GetSubArticleCategories(article);

        public IEnumerable<SubArticleCategory> GetSubArticleCategories(IEnumerable<Article> articles) => subArticleCategoryService.GetSubArticleCategories(articles);

        private void ClearCaches()
        {
            viewFilterService.ClearCache();
            subArticleCategoryService.ClearCache();
        }
    }
}
