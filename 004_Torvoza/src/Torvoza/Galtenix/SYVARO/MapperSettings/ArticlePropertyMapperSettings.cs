/*
 * Answers the article property mapper's lookup questions. Most members read a list straight from
 * the current project's item cache on every access, filtering or ordering it. A few read a
 * preference, the current user's rights or a window cache instead. Nothing is cached here except
 * the project. The project is resolved lazily from the injected factory and, with the SQL
 * executer, is used only to query default products for a single selected article.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using System.Collections;
using Domain;
using Domain.DynGui;
using Domain.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using IProject = Domain.IProject;

namespace Torvoza.Galtenix.SYVARO.MapperSettings
{
    public class ArticlePropertyMapperSettings : IArticlePropertyMapperSettings
    {
        private readonly ISqlExecuter executer;
        private readonly Func<IProject> getProject;

        private IProject project;
        /// <summary>
        /// Calls the factory on first access and reuses that project afterwards; a null result is
        /// not kept, so the factory is called again on the next read.
        /// </summary>
        public IProject Project => project ?? (project = getProject());

        public ArticlePropertyMapperSettings(ISqlExecuter executer, Func<IProject> getProject)
        {
            this.executer = executer;
            this.getProject = getProject;
        }

        public ClassificationType NumberGivingClassification => ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().FirstOrDefault(x => x.IsItemNumberGivingClassification);
        public IList<ClassificationType> ClassificationTypes => ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where(t => t.IsItemClassification).ToList();
        public IList<Responsibility> Responsibilities => ProjectBase.CurrentInstance.Cache.Items<Responsibility>();

        public IList<Responsibility> WritableResponsibilitiesForCurrentUser
        {
            get
            {
                // Item1 of each pair is compared with responsibility codes; the projection is
                // deferred, so the user's list is enumerated again for each Contains check.
                var writableResponsibilityNames = ProjectBase.CurrentInstance.CurrentUser.WritableResponsibilitiesForArticles.Select(x => x.Item1);
                var result =
                    ProjectBase.CurrentInstance.Cache.Items<Responsibility>()
                        .Where(r => writableResponsibilityNames.Contains(r.Code))
                        .ToList();

                // An empty name among the writable ones becomes a null entry at the head of the
                // list, e.g. names {"", X} give [null, X].
                if (writableResponsibilityNames.Contains(string.Empty))
                {
                    result.Insert(0, null);
                }

                return result;
            }
        }

        public IList<BudgetGroup> BudgetGroups => ProjectBase.CurrentInstance.Cache.Items<BudgetGroup>();

        public bool ShowNkknProperties => ProjectBase.CurrentInstance.AppData.GetPreferenceValueAsLogic("article-show-nkkn");
        public IList<NkknGroup> NkknGroups => ProjectBase.CurrentInstance.Cache.Items<NkknGroup>();

        public WindowCache ArticleSpecificationCache => ProjectBase.CurrentInstance.AppData.ArticleTypeWindowCache;


        /// <summary>
        /// Holds data about grouping for articles.
        /// </summary>
        public IList<ArticleGroupName> ArticleGroupNames => ProjectBase.CurrentInstance.Cache.Items<ArticleGroupName>().OrderBy(x => x.Position).ToList();

        public IList<SubArticleCategory> SubArticleCategories => ProjectBase.CurrentInstance.Cache.Items<SubArticleCategory>();

        /// <summary>
        /// Keeps only groups whose Type is exactly "T" or "S", compared case-sensitively.
        /// </summary>
        public IEnumerable<TenderGroup> TenderGroups => ProjectBase.CurrentInstance.Cache.Items<TenderGroup>().Where(g => g.Type == "T" || g.Type == "S");
        /// <summary>
        /// Keeps composite attributes whose TargetType equals the lower-cased mapped name of
        /// Article, ordered by Position; the name is looked up once per attribute.
        /// </summary>
        public IList<CompositeAttribute.CompositeAttribute> CompositeAttributes
        {
            get
            {
                return
                    ProjectBase.CurrentInstance.Cache.Items<CompositeAttribute.CompositeAttribute>()
                        .Where(
                            compositeAttribute =>
                                compositeAttribute.TargetType ==
                                NameToTypeMapping.GetNameForType(typeof (Article)).ToLowerInvariant()).OrderBy(
                                    compositeAttribute => compositeAttribute.Position).ToList();
            }
        }

        public IList<ArticleDefaultProduct> GetDefaultProductOptions(IEnumerable<Article> articles)
        {
            var articlesArray = articles as Article[] ?? articles.ToArray();
            // Returns null unless exactly one non-null article is given, so both empty and
            // multiple selections get no options.
            if (articlesArray.IgnoreNulls().Count() != 1)
                return null;

            var article = articlesArray.First();

            // A mapper is built on each call from the executer and the lazily resolved project,
            // then filtered to rows whose ArticleId equals the article's Id.
            var articleDefaultProductMapper = new DbItemMapperBuilderFactory(executer, Project).Get<ArticleDefaultProduct>();

            return articleDefaultProductMapper.Filter(
                f =>
                    f.Where(p => p.ArticleId).IsEqualTo(article.Id)).Get().ToList();
        }
    }
}
