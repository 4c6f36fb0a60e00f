/*
 * Shows one room as a tree node whose label joins the room function number and full name. The
 * label is refreshed when the room reports a Name or Description change. Its context menu offers
 * deletion only under extra conditions, and always offers opening the room dialog, which reloads
 * the room by its ID and publishes a request for that dialog.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Container = Frontend.Infrastructure.DI.Container;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
	internal class RoomItemViewModel : TreeViewItemViewModel
	{
		public RoomItemViewModel( TreeViewViewModel treeViewVM, TreeViewItemViewModel parent, Room room )
			: base( treeViewVM, parent, false )
		{
			_room = room;
			_room.PropertyChanged += RoomPropertyChanged;
		}

		public override object DataObject
		{
			get {
				return _room;
			}
		}

		public override string Label
		{
			get
			{
				return _room.RoomFunctionNumber + " - " + _room.FullName;
			}
		}

		public Room Room
		{
			get { return _room; }
		}

		protected override void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems)
		{
			base.CreateContextMenuItems( menuItems );

			// Deletion is listed only for a node without child nodes, whose room is not used in
			// the current diagram, and only when the project user is an admin; the command is
			// further gated by UserCanEditDiagram.
			if (_children.Count == 0 && !_isUsedInCurrentDiagram && _room.Project.User.IsAdmin)
			{
				DelegateCommand cmd =
					new DelegateCommand( RemoveRoom, _treeViewVM.DiagramVM.UserCanEditDiagram );
				ContextMenuItemViewModel viewModel =
					new ContextMenuItemViewModel( Languages.Language.GetLang( "LANG_DELETE_ROOM" ), cmd );
				menuItems.Add( viewModel );
			}

			DelegateCommand cmdRFP =
				new DelegateCommand( OpenRFPWindow );
			ContextMenuItemViewModel viewModelRDS =
				new ContextMenuItemViewModel( Languages.Language.GetLang( "LANG_OPEN_RDS_WINDOW" ), cmdRFP );
			menuItems.Add( viewModelRDS );
		}

		private void OpenRFPWindow(object param)
		{
			// The room is read again through the builder factory inside the rebinder's scope; a
			// missing room throws before any dialog request is published.
			using ( new DialogNinjectRebinder( Container.NinjectInstance ) )
			{
				var roomToOpen = Container.Instance.Get<IDbItemBuilderFactory>()
					.Get<Domain.Room>().GetItem(_room.ID);

				roomToOpen.ThrowIfNull("room");

				// The dialog opens on the RDS tab, with an empty room list and no occurrences.
				GlobalMessenger.Publish(new RequestRoomDialog<Domain.Room>(roomToOpen, new List<Domain.Room>()
					, defaultTab: RoomDialogTabType.RDS
					, occurrences: null));
			}
		}

		private void RemoveRoom(object param)
		{
			_treeViewVM.DiagramVM.RemoveRoom( _room );
		}

		/// <summary>
		/// Only Name and Description changes refresh the label here.
		/// </summary>
		private void RoomPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if ( e.PropertyName == "Name" ||
				e.PropertyName == "Description" )
			{
				OnPropertyChanged( "Label" );
			}
		}


		private readonly Room _room;
	}
}
