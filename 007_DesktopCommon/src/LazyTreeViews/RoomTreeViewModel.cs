/*
 * Tree view model for the three-level tree of project, room levels and rooms, extending the
 * room-level version with rooms. For each item it supplies the ancestor id chain the base view
 * model uses to locate the node, and the text matching used by search.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Desktop.Common.Views;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;

namespace Desktop.Common.LazyTreeViews
{
    public class RoomTreeViewModel : LazyDbParametricItemTreeViewModel<ProjectEntity,RoomLevel,Room,DbParametricItemTreeViewConfig>
    {
        private readonly IDbItemBuilder<RoomLevel> roomLevelBuilder;
        private readonly IProject project;
        private readonly RoomMapper roomMapper;

        public RoomTreeViewModel(IRoomTreeViewItemFactory factory, IDbItemBuilder<RoomLevel> roomLevelBuilder, IProject project, RoomMapper roomMapper, IContextMenuItemsProvider contextMenuItemsProvider) : base(factory, contextMenuItemsProvider)
        {
            this.roomLevelBuilder = roomLevelBuilder;
            this.project = project;
            this.roomMapper = roomMapper;
        }

        protected override IList<string> GetParentIdsRecursive(Domain.RoomLevel roomLevel)
        {
            // Same upward walk as for room levels: the level's own id, then each parent fetched by
            // ParentId, then the project id.
            var parentIds = new List<string>();
            while (true)
            {
                if (roomLevel == null) break;
                parentIds.Add(roomLevel.Id.ToString());
                if (!roomLevel.ParentId.HasValue) break;

                roomLevel = roomLevelBuilder.GetItem(roomLevel.ParentId);
            }

            parentIds.Add(project.Id);
            return parentIds;
        }

        protected override IList<string> GetParentIdsRecursive(Room room)
        {
            // A room's ancestors are not walked one by one. They come precomputed from the
            // room-level parent ids attribute, which must hold an int array, and are placed in
            // their stored order between the room's own id and the project id.
            var parentIds = new List<string>() { room.Id.ToString() };
            var roomLevelParentIds = ((int[])room.GetValue(roomMapper.GetRoomLevelParentIdsAttributeDefinition())).Select(parentId => parentId.ToString()).ToList();
            parentIds.AddRange(roomLevelParentIds);
            parentIds.Add(project.Id);

            return parentIds;
        }

        protected override bool MatchItem(ILazyTreeViewItem item, string searchTerm)
        {
            var upperSearchTerm = searchTerm.ToUpper(CultureInfo.CurrentUICulture);
            switch (item.Item)
            {
                case RoomLevel roomLevel:
                    return roomLevel.NameAndNumber.ToUpper(CultureInfo.CurrentUICulture).Contains(upperSearchTerm, StringComparison.CurrentCulture);
                case ProjectEntity projectEntity:
                    return projectEntity.Name.ToUpper(CultureInfo.CurrentUICulture).Contains(upperSearchTerm, StringComparison.CurrentCulture);
                case Room room:
                    // A room matches when either its FullName or its RoomFunctionNumber contains
                    // the upper-cased term. For example, the term kit matches a FullName
                    // containing Kitchen.
                    var strings = new List<string>() { room.FullName, room.RoomFunctionNumber };
                    return strings.Any(property => property.ToUpper(CultureInfo.CurrentUICulture).Contains(upperSearchTerm, StringComparison.CurrentCulture));
                default:
                    return false;
            }
        }
    }
}
