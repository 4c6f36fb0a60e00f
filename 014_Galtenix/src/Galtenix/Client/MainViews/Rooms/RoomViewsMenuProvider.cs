/*
 * Supplies the pane toggle buttons for the rooms module's views menu, plus one custom IFC button
 * group. Everything is built once in the constructor, so permissions are read only at that point.
 * CanProvideFor accepts only ModuleType.Rooms, and IsDefault is false.
 */
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.RDS.Panes;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Property;
using Desktop.Rooms.Occurrences;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.Files;
using Desktop.Common.Logs.LogEntries;
using Desktop.Rooms.Area;
using Domain;
using Integration.Concepts.ConnectionStatus;
using Languages;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;

namespace Galtenix.Client.MainViews.Rooms
{
	internal partial class RoomViewsMenuProvider : IViewsMenuProvider
	{
		public RoomViewsMenuProvider(Mediator scope, IPerspectiveModule module, IUserPermission userPermission, IExternalDataSourceRegistry externalDataSourceRegistry)
		{
			// The properties and RDS panes come first for every user, and the order of the
			// additions below is the order of the buttons.
			var buttons = new List<IToolbarButtonViewModel>
				{
					new TogglePaneButtonViewModel<PropertyPanelViewModel>(scope, module, Language.GetLang("LANG_PROPERTIES"), null)
					{
						Icon = "PropertiesIconBw",
						ToolTipConstant = "LANG_TOOLTIP_PROPERTIES",
					},
					new TogglePaneButtonViewModel<RoomOrRoomGroupRdsPaneViewModel>(scope, module, Language.GetLang("LANG_RFP"), null)
					{
						Icon = "RdsIconBw",
						ToolTipConstant = "LANG_TOOLTIP_RDS",
					},
				};
			// The equipment-in-room pane needs equipment read rights. Without them the list has
			// six buttons; with them it has seven.
			if (userPermission.EquipmentRights.HasReadPermission())
			{
				buttons.Add(new TogglePaneButtonViewModel<OccurrencesInRoomListViewModel>(scope, module, Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), null)
					{
						Icon = "OccurrenceInRoomIconBw",
						ToolTipConstant = "LANG_EQUIPMENT_IN_ROOM",
					});
			}
			buttons.Add(new TogglePaneButtonViewModel<ImagePaneViewModel>(scope, module, Language.GetLang("LANG_PICTURES"), null)
				{
					Icon = "ImageIconBw",
					ToolTipConstant = "LANG_TOOLTIP_IMAGES",
				});
			buttons.Add(new TogglePaneButtonViewModel<FilePanelViewModel>(scope, module, Language.GetLang("LANG_DOCUMENTS"), null)
				{
					Icon = "DocumentIconBw",
					ToolTipConstant = "LANG_TOOLTIP_DOCUMENTS",
				});
			// Log and area are the two large buttons, and the log button uses the history tooltip.
			buttons.Add(new TogglePaneButtonViewModel<LogWrapperViewModel>(scope, module, Language.GetLang("LANG_LOG"), Language.GetLang("LANG_LOG"))
				{
					Icon = "LogIconBw",
					UseLargeIcon = true,
					ToolTipConstant = "LANG_HISTORY",
				});
			buttons.Add(new TogglePaneButtonViewModel<AreaPaneViewModel>(scope, module, Language.GetLang("LANG_AREA"), null)
				{
					Icon = "AreasIconBw",
					UseLargeIcon = true,
					ToolTipConstant = "LANG_TOOLTIP_ROOM_LEVEL_AREA_LIST",
				});

			Buttons = buttons;
			// A single custom group, built by CreateIfcGroup from the same scope, module, registry
			// and permission.
			CustomButtonGroups = new List<ICustomButtonGroup>
				{
					CreateIfcGroup(scope, module, externalDataSourceRegistry, userPermission),
				};
		}

		public IEnumerable<IToolbarButtonViewModel> Buttons { get; }
		public IEnumerable<ICustomButtonGroup> CustomButtonGroups { get; }
		public bool IsDefault { get { return false; } }

		/// <summary>
		/// True only for ModuleType.Rooms, so this provider serves no other module.
		/// </summary>
		public bool CanProvideFor(ModuleType type)
		{
			return type == ModuleType.Rooms;
		}
	}
}
