/*
 * Lists the rooms perspective's toolbar tabs in order: rooms, equipment, import/export, BIM,
 * documents, images and log. The equipment tab is included only for users with equipment read
 * rights; every other tab is always present.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.ViewFilter;

using Galtenix.Client.MainViews.Common.Tabs;

using Domain;

using Languages;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Rooms.Area.RoomLevels;
using Desktop.Rooms.Occurrences;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.Files;
using DocumentsTab = Galtenix.Client.MainViews.Common.Tabs.DocumentsTab;
using LogTab = Galtenix.Client.MainViews.Common.Tabs.LogTab;

namespace Galtenix.Client.MainViews.Rooms
{
	internal class RoomPerspectiveToolbarConfiguration : IToolbarConfiguration
	{
		private readonly RoomsTab roomsTab;
		private readonly RoomsOccurrenceTab occurrenceTab;
        private readonly RoomsImportExportTab importExportsTab;
		private readonly BimTab bimTab;
		private readonly DocumentsTab documentsTab;
		private readonly ImagesTab imagesTab;
		private readonly LogTab logTab;
		/// <summary>
		/// Checked on every BuildMenu call, not at construction.
		/// </summary>
		private readonly IUserPermission permission;

		public RoomPerspectiveToolbarConfiguration(
            RoomsTab roomsTab,
			RoomsOccurrenceTab occurrenceTab,
            RoomsImportExportTab importExportsTab,
			BimTab bimTab,
			DocumentsTab documentsTab,
			ImagesTab imagesTab,
			LogTab logTab,
			IUserPermission permission)
		{
			this.roomsTab = roomsTab;
			this.occurrenceTab = occurrenceTab;
            this.importExportsTab = importExportsTab;
			this.bimTab = bimTab;
			this.documentsTab = documentsTab;
			this.imagesTab = imagesTab;
			this.logTab = logTab;
			this.permission = permission;
		}

		/// <summary>
		/// Returns a new collection on each call, but it holds the injected tab instances, so the
		/// tabs keep their state across rebuilds. Example: without equipment read rights the result
		/// has six tabs; with them it has seven.
		/// </summary>
		public IEnumerable<ToolbarTabViewModel> BuildMenu()
		{
			var tabs = new ObservableCollection<ToolbarTabViewModel> { roomsTab };
            // RoomViewsMenuProvider applies the same rule and leaves out the equipment-in-room
            // pane button without this right.
            if (permission.EquipmentRights.HasReadPermission())
            {
                tabs.Add(occurrenceTab);
            }
            tabs.Add(importExportsTab);
            tabs.Add(bimTab);
			tabs.Add(documentsTab);
			tabs.Add(imagesTab);
			tabs.Add(logTab);

			return tabs;
		}
	}
}
