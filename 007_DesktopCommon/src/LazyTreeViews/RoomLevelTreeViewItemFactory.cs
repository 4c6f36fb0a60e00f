/*
 * Builds the lazily loaded tree of room levels shown under the current project. GetRootNodes
 * creates a single expanded project node, and its children come from the base factory's
 * GetChildrenForRootNode. The overrides tell the base class which room levels belong where. Levels
 * with no ParentId sit directly under the project, levels whose ParentId equals a node's Id sit
 * under that node, and siblings are sorted by Number. Child counts come from a count attribute on
 * each room level.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.LazyTreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;

namespace Desktop.Common.LazyTreeViews
{
    public class RoomLevelTreeViewItemFactory : LazyDbItemTreeViewItemFactory<RoomLevel,DbParametricItemTreeViewConfig>, IRoomLevelTreeViewItemFactory
    {
        private readonly RoomLevelMapper roomLevelMapper;
        private readonly System.Lazy<IProjectService> projectService;

        public RoomLevelTreeViewItemFactory(RoomLevelMapper roomLevelMapper, System.Lazy<IProjectService> projectService, IDbItemBuilder<RoomLevel> itemBuilder) : base(itemBuilder)
        {
            this.roomLevelMapper = roomLevelMapper;
            this.projectService = projectService;
        }

        public override IEnumerable<ILazyTreeViewItem> GetRootNodes()
        {
            // Project root node
            var project = projectService.Value.GetCurrentProjectEntity();
            // The project node's count function returns a fixed 0, unlike room-level nodes, which
            // read the count attribute.
            var root = LazyTreeViewItem.CreateTreeViewItem(project, 
                rootNode => GetChildrenForRootNode(rootNode), 
                () => 0,                
                null,
                null, 
                false, 
                project.Name);
            root.IsExpanded = true;

            // Always one root: the tree holds exactly one project node.
            return new List<ILazyTreeViewItem>() { root };
        }

        protected override Expression<System.Func<RoomLevel, object>> GetChildrenSortExpression()
        {
            return roomLevel => roomLevel.Number;
        }

        protected override bool IsChildOf(RoomLevel child, RoomLevel parent)
        {
            return child.ParentId == parent.Id;
        }

        protected override DbFilter GetChildFilterFor(RoomLevel item)
        {
            return new DbFilterBuilder<RoomLevel>().Where(rl => rl.ParentId).IsEqualTo(item.Id).GetFilter();
        }

        protected override ILazyTreeViewItem CreateTreeViewItemFor(RoomLevel item, ILazyTreeViewItem parent)
        {
            // The count is read lazily from the same attribute that GetChildrenCountAttribute
            // returns and is cast to int, so the stored value must be an int.
            return LazyTreeViewItem.CreateTreeViewItem(item, GetChildrenFor,
                () => (int)item.GetValue(roomLevelMapper.GetRoomLevelCountAttributeDefinition()), null , parent, true,
                item.NameAndNumber);
        }

        protected override DbFilter GetFirstLevelDbFilter(ILazyTreeViewItem rootNode)
        {
            return new DbFilterBuilder<RoomLevel>().Where(rl => rl.ParentId).IsNull().GetFilter();
        }

        protected override DbAttributeDefinition GetChildrenCountAttribute()
        {
            return roomLevelMapper.GetRoomLevelCountAttributeDefinition();
        }
    }
}
