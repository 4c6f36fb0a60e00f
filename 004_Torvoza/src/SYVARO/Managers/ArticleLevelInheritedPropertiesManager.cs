/*
 * Finds the view filter and the sub-article categories that apply to an article by looking at the
 * article's level and walking up its parent levels until one of them supplies a value. One lazily
 * created instance keeps an in-memory list of all article levels. The list loads on first use and
 * is reloaded when the mediator reports a level added or deleted, while edited levels are patched
 * in place. View filters are loaded by name from their stored elements and kept in a lock-guarded
 * dictionary, so later requests reuse the same object. For several articles, categories are
 * intersected and view filters are collected into one collection.
 */
namespace SYVARO.Managers {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Torvoza.Galtenix.ORM;
    using Desktop.Common.Notification;
    using Torvoza.Galtenix.Classes;
    using Article = Domain.Article;
    using ArticleLevel = Domain.ArticleLevel;

    public class ArticleLevelInheritedPropertiesManager {
        #region ======================= Instance

        /// <summary>
        /// Created on the first read of Instance; each construction subscribes to the mediator
        /// events.
        /// </summary>
        private static ArticleLevelInheritedPropertiesManager instance;

        public ArticleLevelInheritedPropertiesManager() {
            this.articleLevels = new List<ArticleLevel>();
            this.viewFilters = new Dictionary<string, ArticleViewFilter>();

            // Adds and deletes rebuild the whole list, because the parent walks need every level
            // in it; edits go to OnArticleLevelChanged, which updates the cached objects instead.
            Mediator.Instance.For<ArticleLevel>().Add.After += level => this.LoadArticleLevels();
            Mediator.Instance.For<ArticleLevel>().Delete.After += level => this.LoadArticleLevels();
            Mediator.Instance.For<ArticleLevel>().Edit.After += this.OnArticleLevelChanged;
        }

        public static ArticleLevelInheritedPropertiesManager Instance { get { return instance ?? (instance = new ArticleLevelInheritedPropertiesManager()); } }

        #endregion

        #region ======================= Fields

        /// <summary>
        /// Keyed by view filter type name; nothing in this class removes entries, so a filter stays
        /// cached once it is loaded.
        /// </summary>
        private readonly Dictionary<string, ArticleViewFilter> viewFilters;

        private IList<ArticleLevel> articleLevels;

        /// <summary>
        /// Every public entry point checks this flag, so the levels load on the first query rather
        /// than in the constructor.
        /// </summary>
        private bool articleLevelsLoaded;

        /// <summary>
        /// Guards only viewFilters; articleLevels is replaced without taking this lock.
        /// </summary>
        private readonly object lockObject = new object();

        #endregion

        #region ======================= GetViewFilter

        public ArticleViewFilter GetViewFilter(Article article) {
            if(article == null) {
                return null;
            }

            if(!this.articleLevelsLoaded) {
                this.LoadArticleLevels();
            }

            // Reads the raw foreign key of the Level relation rather than the Level property, and
            // casts it to int.
            var column = DbItemMapperManager.GetInstance<Article>().GetRelation<ArticleLevel>(x => x.Level).ForeignKeyDefinition;
            var levelId = (int)article.GetValue(column);

            // An id with no cached level gives null here, and FindViewFilterForLevel then returns
            // null, so the method returns null.
            var articleLevel = this.articleLevels.FirstOrDefault(x => x.Id == levelId);

            var viewFilterName = this.FindViewFilterForLevel(articleLevel);

            if(string.IsNullOrEmpty(viewFilterName)) {
                return null;
            }

            ArticleViewFilter filter;
            // The check, the load and the add share one lock so two threads asking for the same
            // name cannot both call Dictionary.Add, which throws on a duplicate key.
            lock(this.lockObject) {
                if(this.viewFilters.ContainsKey(viewFilterName)) {
                    return this.viewFilters[viewFilterName];
                }

                filter = this.LoadViewFilter(viewFilterName);

                if(filter == null) {
                    return null;
                }

                this.viewFilters.Add(viewFilterName, filter);
            }

            return filter;
        }

        #endregion

        #region ======================= GetSubArticleCategories

        public IEnumerable<SubArticleCategory> GetSubArticleCategories(Article article) {
            if(article == null) {
                return new List<SubArticleCategory>();
            }

            if(!this.articleLevelsLoaded) {
                this.LoadArticleLevels();
            }

            int levelId;

            // Uses the loaded Level object when present and otherwise falls back to the stored
            // foreign key.
            if(article.Level != null) {
                levelId = article.Level.Id;
            } else {
                var column = DbItemMapperManager.GetInstance<Article>().GetRelation<ArticleLevel>(x => x.Level).ForeignKeyDefinition;
                levelId = (int)article.GetValue(column);
            }

            var articleLevel = this.articleLevels.FirstOrDefault(x => x.Id == levelId);

            // Example: level 5 has no categories and its parent 2 has ids [3, 7], so the result is
            // the cached categories with ids 3 and 7.
            var categoryIds = this.FindSubCategoriesForLevel(articleLevel);


            if(categoryIds == null) {
                return new List<SubArticleCategory>();
            }

            // The Where is deferred, so the cache is filtered only when the caller enumerates the
            // result.
            return ProjectBase.CurrentInstance.Cache.Items<SubArticleCategory>().Where(p => categoryIds.Contains(p.Id));
        }

        public IEnumerable<SubArticleCategory> GetSubArticleCategories(IEnumerable<Article> articles) {
            IEnumerable<SubArticleCategory> result = null;
            foreach(var article in articles) {
                // Keeps only categories common to all articles: {A, B} and {B, C} give {B}. An
                // empty input returns null rather than an empty sequence.
                result = result == null ? this.GetSubArticleCategories(article) : result.Intersect(this.GetSubArticleCategories(article));
            }
            return result;
        }

        #endregion

        #region ======================= GetViewFilter(s)

        public IArticleViewFilter GetViewFilter(IList<Article> articles) {
            if(articles == null || !articles.Any()) {
                return null;
            }

            if(articles.Count == 1) {
                // One article uses the single overload and gets a plain ArticleViewFilter, not a
                // collection.
                return this.GetViewFilter(articles.First());
            }

            if(!this.articleLevelsLoaded) {
                this.LoadArticleLevels();
            }

            var filter = new ArticleViewFilterCollection();
            foreach(var article in articles) {
                var column = DbItemMapperManager.GetInstance<Article>().GetRelation<ArticleLevel>(x => x.Level).ForeignKeyDefinition;
                var levelId = (int)article.GetValue(column);

                var articleLevel = this.articleLevels.FirstOrDefault(x => x.Id == levelId);

                var viewFilterName = this.FindViewFilterForLevel(articleLevel);

                if(!string.IsNullOrEmpty(viewFilterName)) {
                    lock(this.lockObject) {
                        if(!this.viewFilters.ContainsKey(viewFilterName)) {
                            var f = this.LoadViewFilter(viewFilterName);
                            if(f == null) {
                                // Skips only this article; leaving through continue also releases
                                // the lock.
                                continue;
                            }
                            this.viewFilters.Add(viewFilterName, f);
                        }
                        filter.AddViewFilter(this.viewFilters[viewFilterName]);
                    }
                }
            }

            // Null when no article resolved to a view filter.
            if(!filter.ContainsViewFilters) {
                return null;
            }
            return filter;
        }

        #endregion

        #region ======================= Helpers

        /// <summary>
        /// A null sub-categories value means the level inherits from its parent. A parent id
        /// missing from the cache, including a null one, gives null and ends the walk.
        /// </summary>
        private IEnumerable<int> FindSubCategoriesForLevel(ArticleLevel level) {
            if(level == null) {
                return null;
            }

            var mapper = (ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>();

            var categories = (IEnumerable<int>)level.GetValue(mapper.GetSubCategoriesAttributeDefinition());
            if(categories != null) {
                return categories;
            }

            // Reassigns level inside the lambda's closure, but FirstOrDefault evaluates the lambda
            // before that assignment takes effect.
            level = this.articleLevels.FirstOrDefault(x => x.Id == level.ParentId);
            return this.FindSubCategoriesForLevel(level);
        }

        /// <summary>
        /// Unlike the category walk, this stops explicitly at a null ParentId and uses First. A
        /// ParentId with no cached level therefore throws InvalidOperationException.
        /// </summary>
        private string FindViewFilterForLevel(ArticleLevel level) {
            if(!this.articleLevelsLoaded) {
                this.LoadArticleLevels();
            }
            if(level == null) {
                return null;
            }
            if(level.ViewFilterType != null) {
                return level.ViewFilterType.Name;
            }
            if(level.ParentId == null) {
                return null;
            }

            level = this.articleLevels.First(x => x.Id == level.ParentId);

            return this.FindViewFilterForLevel(level);
        }

        private void LoadArticleLevels() {
            // Loads the runtime sub-categories attribute and the ViewFilterType relation with the
            // levels, so the helpers can read both without another query; the view filter cache is
            // left untouched.
            this.articleLevels = (
                new DbItemMapperBuilder<ArticleLevel>()
                    .WithRuntimeAttribute(((ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>()).GetSubCategoriesAttributeDefinition())
                    .Including(x => x.ViewFilterType)
                    .Get()
                ).ToList();
            this.articleLevelsLoaded = true;
        }

        private ArticleViewFilter LoadViewFilter(string filterName) {
            var elements = new DbItemMapperBuilder<ArticleViewFilterElement>()
                .Filter(f => f.Where(e => e.FilterName).IsEqualTo(filterName))
                .Get();
            // A name with no stored elements still yields a filter with an empty list, which the
            // callers then cache.
            return new ArticleViewFilter(filterName, elements.ToList());
        }

        private void OnArticleLevelChanged(IEnumerable<ArticleLevel> levels) {
            if(!this.articleLevelsLoaded) {
                this.LoadArticleLevels();
            }

            // Uses ArticleLevel equality for membership and then matches by Id below.
            var relevantLevels = levels.Where(level => this.articleLevels.Contains(level));

            if(relevantLevels.IsNullOrEmpty()) {
                return;
            }

            foreach(var level in relevantLevels) {
                var articleLevel = this.articleLevels.FirstOrDefault(x => x.Id == level.Id);
                if(articleLevel == null) {
                    // Returns from the whole method, so any remaining levels are left unpatched.
                    return;
                }

                articleLevel.Name = level.Name;
                articleLevel.Number = level.Number;
                articleLevel.ViewFilterType = level.ViewFilterType;
                articleLevel.SubArticleCategories = level.SubArticleCategories;

                var mapper = (ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>();
                object value = null;
                if(level.SubArticleCategories != null) {
                    var ids = level.SubArticleCategories.Select(c => c.Id).ToArray();
                    // An empty id list is stored as null, so FindSubCategoriesForLevel treats the
                    // level as inheriting from its parent rather than as having no categories.
                    value = ids.Any() ? ids : null;
                }
                articleLevel.LoadValue(mapper.GetSubCategoriesAttributeDefinition(), value);
            }
        }

        #endregion
    }
}
