/*
 * Builds a lazily loaded room tree: the current project is the root, room levels are inner nodes,
 * and rooms are leaves. Room levels nest by ParentId, with top levels having none, and are
 * labelled NameAndNumber. Rooms attach to a level through RoomLevelId and can be limited further
 * by the configured leaf node filter. Rooms can be read from the database for one level, read for
 * all levels at once, or taken from the in-memory AllLeafItems. Each of these three paths sorts
 * rooms by RoomFunctionNumber. The room level mapper supplies the attributes that hold each
 * level's sub-level and room counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.LazyTreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Read;

namespace Desktop.Common.LazyTreeViews
{
    public class RoomTreeViewItemFactory : LazyDbItemTreeViewItemWithLeafFactory<RoomLevel, Room, DbParametricItemTreeViewConfig>, IRoomTreeViewItemFactory
    {
        private readonly Lazy<IProjectService> projectService;
        private readonly RoomLevelMapper roomLevelMapper;
        private readonly IDbItemBuilder<Room> roomBuilder;

        public RoomTreeViewItemFactory(Lazy<IProjectService> projectService, RoomLevelMapper roomLevelMapper, IDbItemBuilder<Room> roomBuilder, IDbItemBuilder<RoomLevel> itemBuilder) : base(itemBuilder)
        {
            this.projectService = projectService;
            this.roomLevelMapper = roomLevelMapper;
            this.roomBuilder = roomBuilder;
        }

        public override IEnumerable<ILazyTreeViewItem> GetRootNodes()
        {
            var projectEntity = projectService.Value.GetCurrentProjectEntity();
            var result = LazyTreeViewItem.CreateTreeViewItem(projectEntity,
                rootNode => GetChildrenForRootNode(rootNode), () => 0, null, null, false, projectEntity.Name);
            result.IsExpanded = true;
            return new List<ILazyTreeViewItem> { result };
        }

        protected override Expression<Func<RoomLevel, object>> GetChildrenSortExpression()
        {
            return roomLevel => roomLevel.Number;
        }

        protected override bool IsChildOf(RoomLevel child, RoomLevel parent)
        {
            // A level with a null ParentId never matches a parent level here.
            return child.ParentId == parent.Id;
        }

        protected override DbFilter GetFilterLimitingToChildrenOf(RoomLevel item)
        {
            return new DbFilterBuilder<RoomLevel>().Where(rl => rl.ParentId).IsEqualTo(item.Id).GetFilter();
        }

        protected override DbFilter GetFilterLimitingToChildrenWithNoRootNodeAsParent()
        {
            return new DbFilterBuilder<RoomLevel>().Where(rl => rl.ParentId).IsNull().GetFilter();
        }

        protected override DbFilter GetLeavesForParent(RoomLevel item)
        {
            // A room belongs to a level only through RoomLevelId. A null config leaf filter is
            // replaced with DbFilter.Empty before it is ANDed with the level condition.
            return DbFilter.For<Room>(f => f.Where(room => room.RoomLevelId).IsEqualTo(item.Id))
                .And(Config.LeafNodeFilter ?? DbFilter.Empty);
        }

        protected override DbAttributeDefinition GetChildrenCountAttribute()
        {
            return roomLevelMapper.GetRoomLevelCountAttributeDefinition();
        }

        protected override DbAttributeDefinition GetFallBackLeafCountAttribute()
        {
            // The room count attribute of a room level gives its leaf count.
            return roomLevelMapper.GetRoomCountAttributeDefinition();
        }

        protected override string GetLabel(RoomLevel roomLevel)
        {
            return roomLevel.NameAndNumber;
        }

        protected override ILazyTreeViewItem CreateTreeViewItemFor(Room item, ILazyTreeViewItem parent)
        {
            // For example, function number "1.02" and full name "Office" give the label "1.02 -
            // Office".
            return LazyTreeViewItem.CreateLeafItem(item, parent, $"{item.RoomFunctionNumber} - {item.FullName}");
        }

        protected override IEnumerable<Room> GetLeavesFromDataBase(RoomLevel item)
        {
            // Loads each room with its RoomLevel and the room level parent ids attribute. ToList
            // runs the query here. The cast requires the room builder's mapper to be a RoomMapper,
            // or it throws.
            return roomBuilder.Filter(GetLeafFilterFor(item))
                .Including<RoomLevel>(r => r.RoomLevel)
                .WithAttributes(new List<IAttributeDefinition>{((RoomMapper)roomBuilder.Mapper).GetRoomLevelParentIdsAttributeDefinition()})
                .SortBy(room => room.RoomFunctionNumber).Get().ToList();
        }

        protected override IEnumerable<Room> GetLeavesFromDataBase()
        {
            // Unlike the per-level overload, this loads every room matching the config leaf
            // filter, whatever its level, with the same included data and sort.
            return roomBuilder.Filter(Config.LeafNodeFilter)
                .Including<RoomLevel>(r => r.RoomLevel)
                .WithAttributes(new List<IAttributeDefinition>{((RoomMapper)roomBuilder.Mapper).GetRoomLevelParentIdsAttributeDefinition()})
                .SortBy(room => room.RoomFunctionNumber).Get().ToList();
        }

        protected override IEnumerable<Room> GetLeavesFromCache(RoomLevel parent)
        {
            // This is a deferred query over the cached rooms and is evaluated only when
            // enumerated; it uses the same RoomFunctionNumber order as the database paths.
            return AllLeafItems.Where(r => r.RoomLevelId == parent.Id).OrderBy(room => room.RoomFunctionNumber);
        }
    }
}
