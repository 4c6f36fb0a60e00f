/*
 * Room dialog view model that passes its dependencies to the shared room dialog base and supplies
 * the room-specific caption, icon and selection typing. The caption joins the room's function
 * number, number and full name, and selections are cast to Occurrence before the base loads them.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Configuration;
using Domain;
using Infrastructure.Data;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Icons;
using Infrastructure.ORM;

namespace Desktop.Rooms.RoomDialog
{
	public class RoomDialogViewModel : AbstractRoomDialogViewModel<Room>
	{
		private readonly IIconHelper iconHelper;

		public RoomDialogViewModel([PerspectiveContext] Frontend.Infrastructure.Notification.Mediator globalMediator,
			ISqlExecuterWithParams sqlExecuter, Frontend.Infrastructure.Notification.Mediator roomDialogMediator,
			IDialogService dialogService,
			IDbItemBuilderFactory itemMapperBuilderFactory,
			RoomMapper mapper, RoomDialogTabProvider tabProvider, IIconHelper iconHelper, IUserPermission userPermission, RoomDialogReportManager reportManager) :
			base(globalMediator, sqlExecuter, roomDialogMediator, dialogService, tabProvider, itemMapperBuilderFactory,
				userPermission, mapper)
		{
			this.iconHelper = iconHelper;
			ReportManager = reportManager;
		}

		public override string Caption
		{
			// A null Room or member turns into an empty string, so no room gives " () ";
			// RoomFunctionNumber "F", Number "12", FullName "Lab" gives "F (12) Lab".
			get { return Room?.RoomFunctionNumber + " (" + Room?.Number + ") " + Room?.FullName; }
		}

		public override object Icon
		{
			get { return iconHelper.GetIcon("RoomIconBw"); }
		}

		public override void LoadSelection<T>(IEnumerable<T> dialogSelection)
		{
			// Cast is lazy, so an item that is not an Occurrence throws InvalidCastException only
			// when the base enumerates the selection.
			base.LoadSelection(dialogSelection.Cast<Occurrence>());
		}
	}
}
