/*
 * Builds a lazily loaded tree of article levels under the current project entity. That entity is
 * the single root and starts expanded. First-level nodes are article levels with no ParentId, and
 * deeper nodes are those whose ParentId equals the expanded level's Id. Children are sorted by
 * Number, and each node is labelled with NumberAndName. Each node's child count comes from an
 * attribute defined by the article level mapper. Every created node is decorated for drag and drop
 * through the shared manager.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.WPF.DragAndDrop;
using Desktop.Common.Navigation;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;

namespace Desktop.Common.LazyTreeViews
{
    public class LazyArticleLevelTreeViewItemFactory : LazyDbItemTreeViewItemFactory<ArticleLevel, DbParametricItemTreeViewConfig>, ILazyArticleLevelTreeViewItemFactory
    {
        private readonly Lazy<IProjectService> projectService;
        private readonly IArticleLevelDragAndDropManager dragAndDropManager;
        private readonly ArticleLevelMapper articleLevelMapper;

        public LazyArticleLevelTreeViewItemFactory(IDbItemBuilder<ArticleLevel> itemBuilder,
            Lazy<IProjectService> projectService, IArticleLevelDragAndDropManager dragAndDropManager, ArticleLevelMapper articleLevelMapper)
            : base(itemBuilder)
        {
            this.projectService = projectService;
            this.dragAndDropManager = dragAndDropManager;
            this.articleLevelMapper = articleLevelMapper;
        }

        public override IEnumerable<ILazyTreeViewItem> GetRootNodes()
        {
            // The Lazy project service is resolved here on the first root request.
            var projectEntity = projectService.Value.GetCurrentProjectEntity();
            var result = LazyTreeViewItem.CreateTreeViewItem(projectEntity,
                GetChildrenForRootNode, () => 0, () => 0, null, false, projectEntity.Name);
            result.IsExpanded = true;
            return new List<ILazyTreeViewItem> {result};
        }

        protected override Expression<Func<ArticleLevel, object>> GetChildrenSortExpression()
        {
            return articleLevel => articleLevel.Number;
        }

        protected override bool IsChildOf(ArticleLevel child, ArticleLevel parent)
        {
            // Level parentage is only by ParentId, so a level with no ParentId is never a child of
            // another level.
            return child.ParentId == parent.Id;
        }

        protected override DbFilter GetChildFilterFor(ArticleLevel item)
        {
            return new DbFilterBuilder<ArticleLevel>().Where(al => al.ParentId).IsEqualTo(item.Id).GetFilter();
        }

        protected override ILazyTreeViewItem CreateTreeViewItemFor(ArticleLevel item, ILazyTreeViewItem parent)
        {
            // The count delegate reads the child count attribute from the item's loaded values
            // each time it is called.
            return LazyTreeViewItem.CreateTreeViewItem(item, GetChildrenFor, () => (int)item.GetValue(GetChildrenCountAttribute()), () => 0, parent, true, item.NumberAndName);
        }

        protected override DbFilter GetFirstLevelDbFilter(ILazyTreeViewItem rootNode)
        {
            // The first-level filter selects only levels without a ParentId; it does not use the
            // root node passed in.
            return new DbFilterBuilder<ArticleLevel>().Where(al => al.ParentId).IsNull().GetFilter();
        }

        protected override DbAttributeDefinition GetChildrenCountAttribute()
        {
            return articleLevelMapper.GetChildArticleLevelCount();
        }

        protected override void OnTreeViewItemCreated(ILazyTreeViewItem lazyTreeViewItem)
        {
            // The same drag and drop manager instance is shared by the decorators of all created
            // nodes.
            lazyTreeViewItem.Decorate(new DragAndDropLazyTreeViewDecorator(dragAndDropManager));
        }
    }
}
