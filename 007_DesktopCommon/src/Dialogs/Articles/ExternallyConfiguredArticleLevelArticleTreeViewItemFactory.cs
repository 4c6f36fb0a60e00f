/*
 * Variant of the article level tree factory that takes its leaf-count column and an extra article
 * filter from dialog parameters instead of the project release. ConfigureWith must run before the
 * tree loads, because every overridden filter reads fields that stay null until then.
 */
using System;
using System.Data;
using Desktop.Common.Search;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;

namespace Desktop.Common.Dialogs.Articles
{

    public class  ExternallyConfiguredArticleLevelArticleTreeViewItemFactory : ArticleLevelArticleTreeViewItemFactory, ISupportExternalConfiguration<ArticleLevel, Article>
    {
        private TreeListSelectionDialogParameters<ArticleLevel, Article> options;
        private DbFilterAttribute hasLeavesFilterAttribute;

        public ExternallyConfiguredArticleLevelArticleTreeViewItemFactory( Mediator scope,
            Lazy<IProjectService> projectService, ArticleLevelMapper articleLevelMapper,
            IDbItemMapperBuilder<Article> articleBuilder, IDbItemMapperBuilder<ArticleLevel> articleLevelBuilder ) : base( scope,
            projectService, articleLevelMapper, articleBuilder, articleLevelBuilder )
        {
        }

        public void ConfigureWith( TreeListSelectionDialogParameters<ArticleLevel, Article> options )
        {
            this.options = options;
            // Builds the "count > 0" condition once, and both the root filter and the child filter
            // reuse it.
            this.hasLeavesFilterAttribute = new DbFilterAttribute( this.options.LeafCountAttribute, ">", 0 );
        }

        protected override DbFilter GetLeafFilterFor( ArticleLevel item )
        {
            // Keeps the base level-Id match and adds the caller's LeafFilter with And, so articles
            // must satisfy both conditions.
            return new DbFilterBuilder<Article>().Where( r => r.ArticleLevelId ).IsEqualTo( item.Id ).GetFilter()
                .And( this.options.LeafFilter );
        }

        protected override DbFilter GetChildFilterFor( ArticleLevel item )
        {
            return new DbFilterBuilder<ArticleLevel>().Where( al => al.ParentId ).IsEqualTo( item.Id ).GetFilter()
                .And( this.hasLeavesFilterAttribute );
        }

        protected override DbFilter GetFirstLevelDbFilter()
        {
            return new DbFilterBuilder<ArticleLevel>().Where( al => al.ParentId ).IsNull().GetFilter()
                .And( this.hasLeavesFilterAttribute );
        }

        protected override AttributeDefinition GetLeafCountAttribute()
        {
            // Returns the configured column, so the base class's release-dependent choice is never
            // used here.
            return this.options.LeafCountAttribute;
        }
    }
}
