/*
 * Fills a lazily expanded tree with article levels as branches and articles as leaves, reading
 * both from the database. The root items are levels with no parent whose leaf-count column is
 * above zero. Expanding a level loads its child levels, which must meet the same positive-count
 * condition, followed by the articles assigned directly to it. The project service decides which
 * count column is used: the working-dataset count for the default release, otherwise the
 * release-dataset count. The filter builders are virtual so a subclass can replace every
 * condition, and count checks skip the query when a level reports no children or no articles.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure.ORM;
using System;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.Notification;
using LazyTreeViewItem = Frontend.Controls.WPF.LazyTreeView.LazyTreeViewItem;
using LazyTreeViewItemFactory = Frontend.Controls.WPF.LazyTreeView.LazyTreeViewItemFactory;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Dialogs.Articles
{
    public class ArticleLevelArticleTreeViewItemFactory : LazyTreeViewItemFactory
    {
        private readonly ArticleLevelMapper articleLevelMapper;
        private readonly IDbItemMapperBuilder<Article> articleBuilder;
        private readonly IDbItemMapperBuilder<ArticleLevel> articleLevelBuilder;
        /// <summary>
        /// Lazy, so the project service is only resolved when GetLeafCountAttribute first reads
        /// Value.
        /// </summary>
        private readonly Lazy<IProjectService> projectService;

        public WeakEvent<IItemInfrastructure> OnReload { get; } = new WeakEvent<IItemInfrastructure>();

        public ArticleLevelArticleTreeViewItemFactory( Mediator scope, Lazy<IProjectService> projectService, ArticleLevelMapper articleLevelMapper, 
            IDbItemMapperBuilder<Article> articleBuilder, IDbItemMapperBuilder<ArticleLevel> articleLevelBuilder ) : base( scope )
        {
            this.articleLevelMapper = articleLevelMapper;
            this.articleBuilder = articleBuilder;
            this.articleLevelBuilder = articleLevelBuilder;
            this.projectService = projectService;
        }

        protected override IEnumerable<ILazyTreeViewItem> GetFirstLevelItems()
        {
            var filter = GetFirstLevelDbFilter();

            long totalResult;
            List<ArticleLevel> articleLevels = this.articleLevelMapper.GetAll( filter, out totalResult ).ToList();

            // ToList wraps each level exactly once, so enumerating the result again does not
            // create new tree items.
            return articleLevels.Select(item => new LazyTreeViewItem(item, this )).ToList();
        }

        protected virtual DbFilter GetFirstLevelDbFilter()
        {
            // Matches levels whose ParentId is null and whose chosen count column is greater than
            // 0, so empty root branches never appear.
            return new DbFilterBuilder<ArticleLevel>().Where( al => al.ParentId ).IsNull().GetFilter().And(
                new DbFilterAttribute( GetLeafCountAttribute(), ">", 0 ) );
        }

        protected override LazyTreeViewItem FindParentFor( ILazyTreeViewItem item )
        {
            // Hands the item and GetParentItem to the base FindTreeItemFor; an item that is not a
            // LazyTreeViewItem arrives there as null.
            return this.FindTreeItemFor( item as LazyTreeViewItem, GetParentItem );
        }

        protected override IEnumerable<ILazyTreeViewItem> GetChildItems( ILazyTreeViewItem item )
        {
            // Only levels can expand; articles and any other payload get an empty child list.
            if ( item.Item is ArticleLevel childParametricByLevel )
            {
                List<Article> articles = GetLeafsFor( childParametricByLevel );
                List<ArticleLevel> levels = GetChildFor( childParametricByLevel );

                // Cast lets levels and articles share one sequence, and Concat puts child levels
                // before articles. The Select is lazy, so new tree items are built on each
                // enumeration.
                return levels.Cast<IItemInfrastructure>().Concat( articles ).Select( a => new LazyTreeViewItem( a, this ) );
            }

            return Enumerable.Empty<ILazyTreeViewItem>();
        }

        private List<ArticleLevel> GetChildFor( ArticleLevel item )
        {
            // A level that reports 0 children returns an empty list without a database query.
            if ( item.NumberOfChilds == 0 )
            {
                return new List<ArticleLevel>();
            }

            DbFilter filter = GetChildFilterFor( item );

            return this.articleLevelMapper.GetAll( filter, out _ ).ToList();
        }

        protected virtual DbFilter GetChildFilterFor( ArticleLevel item )
        {
            // Same positive-count rule as for roots, restricted to the direct children of this
            // level's Id.
            return new DbFilterBuilder<ArticleLevel>().Where( al => al.ParentId ).IsEqualTo( item.Id ).GetFilter().And(
                new DbFilterAttribute( GetLeafCountAttribute(), ">", 0 ) );
        }

        protected virtual AttributeDefinition GetLeafCountAttribute()
        {
            // The default release reads ARTICLE_COUNT_IN_WORKING_DATASET, any other release reads
            // ARTICLE_COUNT_IN_RELEASE_DATASET.
            if ( this.projectService.Value.IsDefaultRelease )
            {
                return this.articleLevelBuilder.DbInfo.Attributes.GetByName( "ARTICLE_COUNT_IN_WORKING_DATASET" );
            }

            return this.articleLevelBuilder.DbInfo.Attributes.GetByName( "ARTICLE_COUNT_IN_RELEASE_DATASET" );
        }

        private List<Article> GetLeafsFor( ArticleLevel item )
        {
            // A level whose ArticleCountInDataSet is 0 returns no articles and runs no query.
            if ( item.ArticleCountInDataSet == 0 )
            {
                return new List<Article>();
            }

            DbFilter filter = GetLeafFilterFor( item );

            return this.articleBuilder.Mapper.GetAll( filter, out _ );
        }

        protected virtual DbFilter GetLeafFilterFor( ArticleLevel item )
        {
            // Matches only the articles whose ArticleLevelId equals this level's Id, with no count
            // or dataset condition.
            return new DbFilterBuilder<Article>().Where( r => r.ArticleLevelId ).IsEqualTo( item.Id ).GetFilter();
        }
    }
}
