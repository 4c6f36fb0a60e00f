using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.ExternalComparison;
using Desktop.Common.Toolbar.Controls;
using Desktop.Ifc;
using Domain;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Languages;

namespace Galtenix.Client.MainViews.Rooms
{
	/// <summary>
	/// The other part of RoomViewsMenuProvider (held nowhere; written from its constructor): the IFC
	/// panes of the rooms view, shown while an IFC model is connected.
	/// </summary>
	internal partial class RoomViewsMenuProvider
	{
		private static ICustomButtonGroup CreateIfcGroup(Mediator scope, IPerspectiveModule module, IExternalDataSourceRegistry externalDataSourceRegistry, IUserPermission userPermission)
		{
			var buttons = new List<IToolbarButtonViewModel>
				{
					new TogglePaneButtonViewModel<IfcViewerViewModel>(scope, module, Language.GetLang("LANG_IFC_VIEWER"))
					{
						Icon = "BimIconBw",
						ToolTipConstant = "LANG_TOOLTIP_3D_VIEWER",
						VisibilityRules = new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNotConnectedToIFCRule(externalDataSourceRegistry) })
					}
				};
			// As the equipment-in-room button: only for users with equipment read rights.
			if (userPermission.EquipmentRights.HasReadPermission())
			{
				buttons.Add(new TogglePaneButtonViewModel<OccurrenceMatchListInRoomPerspectivePaneViewModel>(scope, module, Language.GetLang("LANG_OCCURRENCE_COMPARISON_LIST"))
					{
						Icon = "OccurrenceInRoomIconBw",
						ToolTipConstant = "LANG_OCCURRENCE_COMPARISON_LIST_TOOLTIP",
						VisibilityRules = new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNotConnectedToIFCRule(externalDataSourceRegistry) })
					});
			}
			return new CustomButtonGroup(Language.GetLang("LANG_BIM"), buttons);
		}
	}
}
