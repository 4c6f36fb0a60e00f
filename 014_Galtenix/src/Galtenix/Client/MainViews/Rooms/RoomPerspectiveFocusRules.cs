/*
 * Maps a pair of focused item type and the view model that holds it to the toolbar tab to bring
 * up. For example, an Occurrence in OccurrencesInRoomListViewModel selects the Equipment tab, and
 * a Room in RoomListViewModel selects the Rooms tab. Dictionary.Add throws on a repeated pair, so
 * each pair can be added only once.
 */
using System;
using System.Collections.Generic;

using Desktop.Common.Focus;
using Desktop.Common.Files;
using Desktop.Common.Images.ViewModels;
using Desktop.Rooms.Occurrences;

using Galtenix.Client.MainViews.Common;
using Desktop.Rooms.RoomList;
using Desktop.Common.Toolbar.Controls;
using Domain;

namespace Galtenix.Client.MainViews.Rooms
{
	internal class RoomPerspectiveFocusRules : Dictionary<Tuple<Type, Type>, TabType>, IFocusRules
	{
		public RoomPerspectiveFocusRules()
		{
			Add(Tuple.Create(typeof(Occurrence), typeof(OccurrencesInRoomListViewModel)), TabType.Equipment);
			Add(Tuple.Create(typeof(Room), typeof(RoomListViewModel)), TabType.Rooms);
			Add(Tuple.Create(typeof(File), typeof(FilePanelViewModel)), TabType.Documents);
			Add(Tuple.Create(typeof(Image), typeof(ImagePaneViewModel)), TabType.Images);
		}
	}
}
