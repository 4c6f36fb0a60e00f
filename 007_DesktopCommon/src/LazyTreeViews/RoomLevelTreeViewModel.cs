/*
 * Tree view model for the project and room-level tree. For each item it supplies the two things
 * the base view model needs: the chain of ancestor ids used to locate the node, and whether the
 * node matches a search term.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Desktop.Common.Views;
using Domain;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.LazyTreeViews
{
    public class RoomLevelTreeViewModel : LazyDbParametricItemTreeViewModel<ProjectEntity,RoomLevel,DbParametricItemTreeViewConfig>
    {
        private readonly IProject project;
        private readonly IDbItemBuilder<RoomLevel> roomLevelBuilder;

        public RoomLevelTreeViewModel(IRoomLevelTreeViewItemFactory factory, IProject project, IDbItemBuilder<RoomLevel> roomLevelBuilder, IContextMenuItemsProvider contextMenuItemsProvider) : base(factory,contextMenuItemsProvider)
        {
            this.project = project;
            this.roomLevelBuilder = roomLevelBuilder;
        }

        protected override IList<string> GetParentIdsRecursive(Domain.RoomLevel roomLevel)
        {
            // Ids run from the given level upward, with one GetItem call per ancestor, and end
            // with the project id. For example, level 7 under level 3, which has no parent, gives
            // 7, 3, project id. A null level, or a parent lookup that returns null, ends the walk
            // early.
            var parentIds = new List<string>();
            while(true)
            {
                if (roomLevel == null) break;
                parentIds.Add(roomLevel.Id.ToString());
                if (!roomLevel.ParentId.HasValue) break;

                roomLevel = roomLevelBuilder.GetItem(roomLevel.ParentId);
            }

            parentIds.Add(project.Id);
            return parentIds;
        }

        protected override bool MatchItem(ILazyTreeViewItem item, string searchTerm)
        {
            // Both sides are upper-cased in the UI culture, which makes the match
            // case-insensitive. Items of any other type, and a null item, never match.
            var upperSearchTerm = searchTerm.ToUpper(CultureInfo.CurrentUICulture);
            switch (item.Item)
            {
                case RoomLevel roomLevel:
                    return roomLevel.NameAndNumber.ToUpper(CultureInfo.CurrentUICulture).Contains(upperSearchTerm, StringComparison.CurrentCulture);
                case ProjectEntity projectEntity:
                    return projectEntity.Name.ToUpper(CultureInfo.CurrentUICulture).Contains(upperSearchTerm, StringComparison.CurrentCulture);
                default:
                    return false;
            }
        }
    }
}
