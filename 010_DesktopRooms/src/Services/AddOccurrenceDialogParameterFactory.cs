/*
 * Builds the parameter objects for an article selection dialog: a tree of article levels whose
 * leaves are articles, and, when a level is given, a flat list of that level's articles. Both
 * public builders turn an equipment list type's responsibilities into a database filter, combine
 * it with the can-add-to-room filter, and pass it with a per-level article count definition to
 * GetArticleParams. GetArticleParams wires tree display, free-text search and leaf loading to the
 * injected builders, SQL executer and project. The category overload only looks up the cached
 * equipment list type and then calls the type overload.
 */
using System.Linq;
using Desktop.Common.Lists;
using Desktop.Common.Search;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Domain;
using Domain.Services.EquipmentLists;
using Infrastructure.Data;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Services
{
    internal class AddOccurrenceDialogParameterFactory : IAddOccurrenceDialogParameterFactory
    {
        private readonly IAddOccurrenceDialogFilterBuilder filterBuilder;
        private readonly IItemCache itemCache;
        private readonly IUser user;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        /// <summary>
        /// articleBuilder loads articles for leaves and search results, while articleLevelBuilder
        /// loads the levels of the tree and the level name for the pre-populated list.
        /// </summary>
        private readonly DbItemBuilder<Article> articleBuilder;
        private readonly DbItemBuilder<ArticleLevel> articleLevelBuilder;

        public AddOccurrenceDialogParameterFactory(IAddOccurrenceDialogFilterBuilder filterBuilder,
                                                   IItemCache itemCache,
                                                   IUser user,
                                                   ISqlExecuter executer,
                                                   IProject project,
                                                   DbItemBuilder<Article> articleBuilder,
                                                   DbItemBuilder<ArticleLevel> articleLevelBuilder)
        {
            this.filterBuilder = filterBuilder;
            this.itemCache = itemCache;
            this.user = user;
            this.executer = executer;
            this.project = project;
            this.articleBuilder = articleBuilder;
            this.articleLevelBuilder = articleLevelBuilder;
        }

        public TreeListSelectionDialogParameters<ArticleLevel, Article> BuildSearchAndTreeViewParameters(EquipmentListCategory category)
        {
            // First throws InvalidOperationException when no cached equipment list type has the
            // category's type id.
            var equipmentListType = itemCache.Items<EquipmentListType>().ToList().First(elt => elt.Id == category.EquipmentListTypeId);
            return BuildSearchAndTreeViewParameters(equipmentListType);
        }

        /// <summary>
        /// Returns null when no level id is given or the level is not found; otherwise only the
        /// Children part of the built parameters is kept, labelled with the level's number and
        /// name.
        /// </summary>
        public NamedEntityParameters<Article> BuildPrePopulatedListParameters(int? articleLevelId, EquipmentListType equipmentListType)
        {
            if (!articleLevelId.HasValue)
            {
                return null;
            }

            string numberAndName = GetArticleNumberAndName(articleLevelId.Value);
            if (numberAndName == null)
            {
                return null;
            }

            var filterArticlesForResponsibilities = filterBuilder.BuildArticlesWithGivenResponsibilitiesFilter(equipmentListType.Responsibilities);
            var filterArticlesForArticleLevel     = ArticleFilters.ArticlesForArticleLevelFilter(new[] { articleLevelId.Value });
            var filterArticlesCanAddToRoom        = ArticleFilters.ArticleCanAddToRoomFilter;
            // An article passes only if it has one of the type's responsibilities, belongs to this
            // level and can be added to a room.
            var totalArticleFilter                = filterArticlesForResponsibilities.And(filterArticlesForArticleLevel).And(filterArticlesCanAddToRoom);

            // The cast throws InvalidCastException if the mapper registered for ArticleLevel is
            // not an ArticleLevelMapper.
            var articleLevelMapper = (ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>();
            // This count definition uses the responsibilities alone, without the write permission
            // level passed in the tree builder below.
            var countDefinition    = articleLevelMapper.GetArticleCountByResponsibilitiesAttributeDefinition(equipmentListType.Responsibilities);

            var prePopulatedParams = GetArticleParams(countDefinition, totalArticleFilter);

            return new NamedEntityParameters<Article>(prePopulatedParams.Children, numberAndName);
        }

        public TreeListSelectionDialogParameters<ArticleLevel, Article> BuildSearchAndTreeViewParameters(EquipmentListType equipmentListType)
        {
            var articleLevelMapper = (ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>();
            TreeListSelectionDialogParameters<ArticleLevel, Article> articleParams;

            // With no responsibilities, the filter is built from that null or empty set itself,
            // and counting uses only the write permission.
            if (equipmentListType.Responsibilities.IsNullOrEmpty())
            {
                var articlesFilter = this.filterBuilder.BuildArticlesWithGivenResponsibilitiesFilter(equipmentListType.Responsibilities);
                var articleLeavesFilter = ArticleFilters.ArticleCanAddToRoomFilter;
                articleParams = GetArticleParams(articleLevelMapper.GetArticleCountWithPermissionAttributeDefinition(PermissionLevel.Write),
                                                 articlesFilter.And(articleLeavesFilter));
            }
            else
            {
                // Only responsibilities the user may write are kept; for responsibilities A, B and
                // C with write permission on B alone, articles are filtered by B only.
                var permissionGrantedForResponsibilities = equipmentListType.Responsibilities.Where(r => this.user.HasResponsibilityPermission(r, PermissionLevel.Write)).ToList();

                DbFilter articlesFilter;
                if (!permissionGrantedForResponsibilities.Any())
                {
                    // With no writable responsibility, the literal condition false keeps every
                    // article out, while the tree is still built.
                    articlesFilter = new DbFilter("false");
                }
                else
                {
                    articlesFilter = this.filterBuilder.BuildArticlesWithGivenResponsibilitiesFilter(permissionGrantedForResponsibilities);
				}
				
				var articleLeavesFilter = ArticleFilters.ArticleCanAddToRoomFilter;
				// The count definition receives the full responsibility list with the Write level,
				// while the filter above holds only the writable subset.
				articleParams = GetArticleParams(articleLevelMapper.GetArticleCountByResponsibilitiesWithPermissionAttributeDefinition(equipmentListType.Responsibilities, PermissionLevel.Write),
                                                 articlesFilter.And(articleLeavesFilter));
            }

            return articleParams;
        }

        /// <summary>
        /// Configures one parameter object from a count definition and an article filter; countDef
        /// is loaded as a runtime attribute on every level and drives level labels, visibility and
        /// child counts.
        /// </summary>
        private TreeListSelectionDialogParameters<ArticleLevel, Article> GetArticleParams(DbSelectAttributeDefinition countDef, DbFilter articleLeavesFilter)
        {
            // In the tree, a level numbered 12 named Walls with a count of 3 reads "12- Walls
            // (3)"; only levels with a count above zero are shown, roots being those without a
            // parent, sorted by number and searched by name ignoring case.
            var articleParams = new TreeListSelectionDialogParameters<ArticleLevel, Article>(executer, project)
                                {
                                    LeafCountAttribute = countDef,
                                    LeafFilter         = articleLeavesFilter
                                };

            // tree
            articleParams.Parents.UsingSource(() => this.articleLevelBuilder.WithRuntimeAttribute(countDef).Get().AsList())
                                 .WithDescription(x => "{0} ({1})".FormatWith(x.Number + "- " + x.Name, x.GetValue(countDef)))
                                 .SearchBy((x, searchTerm) => x.Name.Contains(searchTerm, System.StringComparison.CurrentCultureIgnoreCase))
                                 .RootName(Languages.Language.GetLang("LANG_REPORT_ARTICLE_LEVEL"))
                                 .RootLevelSelector(x => !x.ParentId.HasValue && (int)x.GetValue(countDef) > 0)
                                 .ChildrenSelector((parent, child) => parent.Id == child.ParentId && (int)child.GetValue(countDef) > 0)
                                 .SortBy(x => x.Number)
                                 .BoldWhen(x => (int)x.GetValue(countDef) > 0)
                              ;

            // An empty term returns the base filter unchanged; otherwise a term such as door
            // becomes the ILIKE pattern %door% on name, number and BIM id, joined with Or and then
            // And with the base filter, in call order.
            System.Func<string, DbFilter> searchItemsDbFilterFunc = searchTerm =>
            {
                if (string.IsNullOrEmpty(searchTerm))
                {
                    return articleLeavesFilter;
                }

                return new DbFilter(new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>().GetDbProperty(x => x.Name),                "ILIKE", "%" + searchTerm + "%"))
                   .Or (new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>().GetDbProperty(x => x.Number),                "ILIKE", "%" + searchTerm + "%"))
                   .Or (new DbFilterAttribute(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>().GetDbProperty(x => x.BimId),                "ILIKE", "%" + searchTerm + "%"))
                   .And(articleLeavesFilter)
                       ;
            };

            // leaves
            articleParams.Children.WithDescription(x => x.NumberAndName)
                                  .SearchBy((x, searchTerm) => x.NumberAndName.Contains(searchTerm, System.StringComparison.OrdinalIgnoreCase))
                                  .SortBy(x => x.Number)
                                  .DefaultColumns(cb =>
                                                  {
                                                      // Default columns are number, name, BIM id and
                                                      // responsibility.
                                                      cb.SetDefaultColumn(x => x.Number);
                                                      cb.SetDefaultColumn(x => x.Name);
                                                      cb.SetDefaultColumn(x => x.BimId);
                                                      // The responsibility column shows the
                                                      // responsibility's Code rather than the object
                                                      // itself.
                                                      cb.SetDefaultColumn(x => x.Responsibility, r => r.Code);
                                                  })
                                  .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                                            articleBuilder.GetItems(attributesToLoad, searchItemsDbFilterFunc(searchTerm), 0, 0, sortDescription.ToOrderByCollection()))
                                              ;


            // Per-level filter: articles whose Level equals the given level, still restricted by
            // the base filter passed in.
            System.Func<ArticleLevel, DbFilter> filterFunc = x => DbFilter.For<Article>(f => f.Where(a => a.Level)
                                                                                              .IsEqualTo(x))
                                                .And(articleLeavesFilter);

            // Expanding a level loads its articles with Level included; the child count shown
            // comes from the level's count attribute, and leaves have no search of their own.
            articleParams.Leaves            (x => this.articleBuilder.Filter(filterFunc(x)).Including(a => a.Level).Get().ToList())
                         .ChildrenCount     (x => (int)x.GetValue(countDef))
                         .NoSearch          ();

            return articleParams;
        }

        /// <summary>
        /// Null when the id matches no level, which makes BuildPrePopulatedListParameters return
        /// null.
        /// </summary>
        private string GetArticleNumberAndName(int articleLevelId) => this.articleLevelBuilder.GetItem(articleLevelId)?.NumberAndName;
    }
}
