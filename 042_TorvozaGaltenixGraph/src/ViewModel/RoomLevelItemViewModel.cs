/*
 * Shows one room level as a tree node and builds its context menu from the level's depth and the
 * tree view's list of structure names. The label is the level's own label, with its diagram count
 * appended when that count is not zero. Any property change on the level re-raises the label. The
 * menu commands pass the level to the diagram view model to create a child level or room, edit the
 * level or remove it, and each command is gated by whether the user can edit the diagram.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.WPF.ViewModel;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.ViewModel;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
	internal class RoomLevelItemViewModel : TreeViewItemViewModel
	{
		public RoomLevelItemViewModel( TreeViewViewModel treeViewVM,
			TreeViewItemViewModel parent, RoomLevel roomLevel )
			: base( treeViewVM, parent, false )
		{
			_roomLevel = roomLevel;
			_roomLevel.PropertyChanged += RoomLevelPropertyChanged;
		}

		public override object DataObject
		{
			get {
				return _roomLevel;
			}
		}

		public override string Label
		{
			get
			{
				// Example: label "Floor 2" with DiagramCount 3 gives "Floor 2  (3)", with two
				// spaces before the parenthesis, while a count of 0 gives just "Floor 2".
				if ( _roomLevel.DiagramCount == 0 )
				{
					return _roomLevel.Label;
				}
				StringBuilder sb = new StringBuilder( );
				sb.Append( _roomLevel.Label );
				sb.Append( "  (" );
				sb.Append( _roomLevel.DiagramCount );
				sb.Append( ")" );
				return sb.ToString( );
			}
		}

		public RoomLevel RoomLevel
		{
			get { return _roomLevel; }
		}

		protected override void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems)
		{
			base.CreateContextMenuItems( menuItems );

			IList<string> structureNames = _treeViewVM.RoomLevelStructureNames;
			// Depth is counted from 1: a level of depth 1 is named by structureNames[0], so Depth
			// must lie between 1 and the number of names.
			string thisLevelName = structureNames[_roomLevel.Depth - 1].ToLower( );
			ContextMenuItemViewModel viewModel;

			// With three structure names and Depth 2, index 2 names the new child level; at Depth
			// 3 no deeper level exists, so no entry is added.
			if ( structureNames.Count > _roomLevel.Depth && !ContainsRoomItem( ) )
			{
				string nextLevelName = structureNames[_roomLevel.Depth].ToLower( );
				DelegateCommand newLevelCmd =
					new DelegateCommand( CreateRoomLevel, _treeViewVM.DiagramVM.UserCanEditDiagram );
				viewModel =
					new ContextMenuItemViewModel( Languages.Language.GetLang( "LANG_NEW" ) + " " +
						nextLevelName, newLevelCmd );
				menuItems.Add( viewModel );
			}

			DelegateCommand cmd =
				new DelegateCommand( EditRoomLevel, _treeViewVM.DiagramVM.UserCanEditDiagram );
			viewModel =
				new ContextMenuItemViewModel( Languages.Language.GetLang( "LANG_EDIT" ) + " " +
					thisLevelName, cmd );
			menuItems.Add( viewModel );
			
			// Removal is offered only for a leaf node that is not used in the current diagram.
			if( _children.Count == 0 && !_isUsedInCurrentDiagram )
			{
				DelegateCommand deleteCmd =
					new DelegateCommand( RemoveRoomLevel, _treeViewVM.DiagramVM.UserCanEditDiagram );
				viewModel =
					new ContextMenuItemViewModel( Languages.Language.GetLang( "LANG_DELETE" ) + " " +
						thisLevelName, deleteCmd );
				menuItems.Add( viewModel );
			}

			// A room can be added only while no child level node exists, just as a child level can
			// be added only while no room node exists.
			if( !ContainsRoomLevelItem( ) )
			{
				DelegateCommand addRoomCmd =
					new DelegateCommand( CreateRoom, _treeViewVM.DiagramVM.UserCanEditDiagram );
				viewModel =
					new ContextMenuItemViewModel( Languages.Language.GetLang( "LANG_ADD_ROOM" ), addRoomCmd );
				menuItems.Add( viewModel );
			}
		}

		private bool ContainsRoomItem( )
		{
			if( _children.Count == 0 )
			{
				return false;
			}
			foreach( TreeViewItemViewModel child in _children )
			{
				if( child is RoomItemViewModel )
				{
					return true;
				}
			}
			return false;
		}

		private bool ContainsRoomLevelItem( )
		{
			if( _children.Count == 0 )
			{
				return false;
			}
			foreach( TreeViewItemViewModel child in _children )
			{
				if( child is RoomLevelItemViewModel )
				{
					return true;
				}
			}
			return false;
		}

		private void CreateRoom(object param)
		{
			_treeViewVM.DiagramVM.CreateRoom( _roomLevel, null );
		}

		private void CreateRoomLevel(object param)
		{
			_treeViewVM.DiagramVM.CreateRoomLevel( _roomLevel, null );
		}

		private void EditRoomLevel(object param)
		{
			_treeViewVM.DiagramVM.EditRoomLevel( _roomLevel );
		}

		private void RemoveRoomLevel(object param)
		{
			_treeViewVM.DiagramVM.RemoveRoomLevel( _roomLevel );
		}

		/// <summary>
		/// Every property change re-raises Label, since the label depends on both Label and
		/// DiagramCount of the level.
		/// </summary>
		private void RoomLevelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged( "Label" );
		}


		private readonly RoomLevel _roomLevel;
	}
}
