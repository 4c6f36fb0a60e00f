/*
 * Builds a depth filter menu with one entry per RoomFunctionStructureName of the current project,
 * ordered by Position. Each entry can toggle the shared ISelectedDepthFilterStatus. Entries match
 * the selected filter by Position rather than by reference, both for the checked mark and for the
 * toggle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Commands;
using Infrastructure.Extensions;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class DepthFilterMenuItemProvider : MenuItemProviderBase, IDepthFilterMenuItemProvider
    {
        private readonly IItemCache itemCache;
        private readonly IProject project;
        private readonly ISelectedDepthFilterStatus depthFilterStatus;

        public DepthFilterMenuItemProvider(IItemCache itemCache, IProject project,  ISelectedDepthFilterStatus depthFilterStatus)
        {
            this.itemCache = itemCache;
            this.project = project;
            this.depthFilterStatus = depthFilterStatus;
        }

        public override bool CanBeVisible => true;
        public override bool IsEnabled => true;

        protected override IList<object> GetMenuItems()
        {
            var menuItems = new List<object>();
            // Names belonging to other projects are dropped by ProjectId before ordering, so the
            // menu order follows Position alone.
            itemCache.Items<RoomFunctionStructureName>().Where(x=>x.ProjectId == this.project.Id) .OrderBy(x => x.Position).ForEach(x => menuItems.Add(new DepthFilterViewModel(x, this.depthFilterStatus)));

            return menuItems;
        }

    }

    /// <summary>
    /// Menu entry that wraps one depth filter together with the shared selection status it edits.
    /// </summary>
    public class DepthFilterViewModel
    {
        private readonly RoomFunctionStructureName depthFilter;
        private readonly ISelectedDepthFilterStatus depthFilterStatus;

        public DepthFilterViewModel(RoomFunctionStructureName depthFilter, ISelectedDepthFilterStatus depthFilterStatus)
        {
            this.depthFilter = depthFilter;
            this.depthFilterStatus = depthFilterStatus;
            Header = this.depthFilter.Name;
            // IsChecked is worked out once here, from the status at the time the entry is created.
            IsChecked = this.depthFilterStatus.SelectedDepthFilter != null && this.depthFilterStatus.SelectedDepthFilter.Position == this.depthFilter.Position;
            Command = new DelegateCommand(OnSelectDepthFilter, (obj) => Enabled);
        }


        public bool Enabled => true;
        public bool IsChecked { get; set; }
        public bool IsSeparator => false;
        public string Header { get; }
        public System.Windows.Input.ICommand Command { get; private set; }
        /// <summary>
        /// Toggles by Position. With the selected filter at Position 2, running this on the
        /// Position 2 entry clears the selection to null, while running it on a Position 3 entry
        /// selects that one instead.
        /// </summary>
        private void OnSelectDepthFilter(object param)
        {
            if (this.depthFilterStatus.SelectedDepthFilter != null
                && this.depthFilterStatus.SelectedDepthFilter.Position == this.depthFilter.Position)
            {
                this.depthFilterStatus.SelectedDepthFilter = null;
            }
            else
            {
                this.depthFilterStatus.SelectedDepthFilter = this.depthFilter;
            }
        }
    }

}
