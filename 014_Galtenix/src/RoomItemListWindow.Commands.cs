/*
 * Menu commands and list behaviour for a room list window. Most commands take the selected rooms
 * from GetSelectedRooms, or one room from GetSelectedRoom, and pass them to oManager. They call
 * CurrentRoomCoreChanged only when that call returns true. DoOpen reads the modifier keys to
 * choose what opening a row does, and DoPrintReport builds report parameters from the current
 * level or the listed rooms. Highlight and RefreshListView keep the list view's selection and
 * contents in step with oCurrentLevel and oCurrentoAdvancedSearch.
 */
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Windows;

public partial class RoomItemListWindow : RoomListAndTabWindow
{
	
	#region Overridable methods
	public virtual void CreateStandardAll()
	{
		// Pointer is set before the manager call and set again afterwards, so the second
		// assignment runs only when the call returns normally.
		this.Pointer = new Vulcan.VO.Pointer((int)5);
		// The view is refreshed only when the manager reports that something was created; a false
		// result leaves the window as it was.
		if ((bool)oManager.CreateStandardAll(GetSelectedRooms()))
		{
			CurrentRoomCoreChanged();
		}
		this.Pointer = new Vulcan.VO.Pointer((int)6);
		return;
	}
	
	public virtual void EditRFPNewWindow(params Vulcan.__Usual[] args)
	{
		// Does the same as EditRFP except that the third argument is true instead of false.
		oManager.EditRFP((AbstractRoom)GetSelectedRoom(), (ListWindowCommon)this, true);
	}
	
	public override void CreateStandardEquipment(EquipmentListType oListType)
	{
		this.Pointer = new Vulcan.VO.Pointer((int)5);
		if ((bool)oManager.CreateStandardEquipment((Vulcan.__Array)GetSelectedRooms(), oListType))
		{
			CurrentRoomCoreChanged();
		}
		this.Pointer = new Vulcan.VO.Pointer((int)6);
		return;
	}

	public virtual void CreateStandardRFP(params Vulcan.__Usual[] args)
	{
		if ((bool)oManager.CreateStandardRFP((Vulcan.__Array)GetSelectedRooms(), (Vulcan.VO.Window)this))
		{
			CurrentRoomCoreChanged();
		}
	}
	
	public virtual void CreateStandardRoomSurfaceTreatment(params Vulcan.__Usual[] args)
	{
		if ((bool)oManager.CreateStandardRoomSurfaceTreatment((Vulcan.__Array)GetSelectedRooms(), (Vulcan.VO.Window)this))
		{
			CurrentRoomCoreChanged();
		}
	}
	
	public virtual void EditStdRFP(params Vulcan.__Usual[] args)
	{
		Room oRoom = GetSelectedRoom();
		// Fråga först om RFP för rummet ska öppnas
		MessageBoxResult oMessageBoxResult = MessageBox.Show(Language.GetLang("LANG_CONFIRM_OPEN_STANDARD_RDS_WINDOW"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
		if (oMessageBoxResult == MessageBoxResult.Yes)
		{
			// Builds a StandardRoom from the selected room's RFPStandardRoom and the project, and
			// passes null as the owning list window.
			oManager.EditRFP((AbstractRoom)new StandardRoom(oRoom.RFPStandardRoom, oProject), (ListWindowCommon)null, false);
		}
		return;
	}
	
	public override void CreateUniqueEquipment(EquipmentListType oListType)
	{
		Vulcan.__Array aSelectedRooms = GetSelectedRooms();
		bool lRetval = (bool)oManager.CreateUniqueEquipment((Vulcan.__Array)aSelectedRooms, (Vulcan.VO.Window)this, oListType);
		if ((bool)lRetval)
		{
			CurrentRoomCoreChanged();
		}
		// ALen returns a uint, hence 1u. The follow-up window opens only for exactly one selected
		// room and a successful create, so selecting three rooms creates equipment but opens
		// nothing.
		if (VulcanRTFuncs.Functions.ALen(aSelectedRooms) == 1u && (bool)lRetval)
		{
			OpenRoomArticleQuantityWindow(oListType);
		}
		return;
	}
	
	public virtual void CreateUniqueRFP(params Vulcan.__Usual[] args)
	{
		Vulcan.__Array aSelectedRooms = GetSelectedRooms();
		bool lRetval = (bool)oManager.CreateUniqueRFP((Vulcan.__Array)aSelectedRooms, (Vulcan.VO.Window)this);
		if ((bool)lRetval)
		{
			CurrentRoomCoreChanged();
		}
		// Same single-room rule as CreateUniqueEquipment: the new RFP opens for editing only when
		// one room was selected and creation succeeded.
		if (VulcanRTFuncs.Functions.ALen(aSelectedRooms) == 1u && (bool)lRetval)
		{
			EditRFP();
		}
	}
	
	public virtual void DeleteRFP(params Vulcan.__Usual[] args)
	{
		if ((bool)oManager.DeleteRFP((Vulcan.__Array)GetSelectedRooms()))
		{
			CurrentRoomCoreChanged();
		}
	}

	public override void Delete(params Vulcan.__Usual[] args)
	{
		// Om användaren har rättigheter att ta bort rum
		if (oProject.User.RoomRights == (int)UserRight.RW) {
			// Om shift-tangenten nedtryckt och användaren har adm-rättigheter för projektet så ska rummet direkt tas bort												
			if (VulcanVOWin32APILibrary.Functions.GetKeyState((int)System.Windows.Forms.Keys.ShiftKey) < 0 && oProject.User.AdmRights == (int)UserRight.RW) {
				DeleteRoom();
			}
			else { // Annars vanlig markering
				MarkRoom();
			}
		}
	}
	#region DoXXX overridden methods
	
	/// <summary>
	/// The branches are tested in order, so Ctrl+Shift has to come before Ctrl alone and Shift
	/// alone, or the combined gesture would never be reached.
	/// </summary>
	public override void DoOpen(DBRecord oDBRecord)
	{
		// Redigera ytbehandling om ctrl- och shift-tangenterna trycktes ner och ytbehandlingsrättigheter finns i projekträttigheterna
		if (VulcanVOWin32APILibrary.Functions.GetKeyState((int)System.Windows.Forms.Keys.ControlKey) < 0 && VulcanVOWin32APILibrary.Functions.GetKeyState((int)System.Windows.Forms.Keys.ShiftKey) < 0)
		{
			// If this rights test fails, nothing happens; the click does not fall through to the
			// later branches.
			if (oProject.User.RoomSurfaceTreatmentRights < (int)UserRight.R)
			{
				EditRoomSurfaceTreatment();
			}
		}
		// Redigera artikelantal om ctrl-tangenten trycktes ner och första typen finns i oProject.RoomPreferencesManager.EquipmentListTypes
		else if (VulcanVOWin32APILibrary.Functions.GetKeyState((int)System.Windows.Forms.Keys.ControlKey) < 0)
		{
			// Checks that the list is not empty before index 0 is read.
			if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
			{
				OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[0]);
			}
		}
		// Redigera rumsdata för alla valda rum om shift-tangenten trycktes ner och projektets rättigheter tillåter
		else if (VulcanVOWin32APILibrary.Functions.GetKeyState((int)System.Windows.Forms.Keys.ShiftKey) < 0 && oProject.User.RoomRights < (int)UserRight.R)
		{
			EditRoom();
		}
		else if (!VulcanRTFuncs.Functions.Empty(oIfcViewer))
		{
			// When an IFC viewer is present, a plain open highlights the item in the room view
			// instead of opening its RFP.
			oRoomViewWindow.IFCHighliteDetail();
		} else {
			EditRFP();
		}
	}
	
	public override void DeleteEquipment(EquipmentListType oListType)
	{
		if ((bool)oManager.DeleteEquipment((Vulcan.__Array)GetSelectedRooms(), oListType))
		{
			CurrentRoomCoreChanged();
		}
		return;
	}
	
	public virtual void DeleteRoomSurfaceTreatment(params Vulcan.__Usual[] args)
	{
		if ((bool)oManager.DeleteRoomSurfaceTreatment((Vulcan.__Array)GetSelectedRooms()))
		{
			CurrentRoomCoreChanged();
		}
		return;
	}
	
	public override void DoPrintReport(JrxmlReportInfo oReport)
	{
		// location starts from the report's ExtraOption, and the parameters for the selection are
		// appended to it.
		string location="";
		location = oReport.ExtraOption;
		if (VulcanRTFuncs.Functions.Empty(oCurrentLevel))
		{
			Vulcan.__Array aList = aItems;
			uint i=0;
			bool lFirstRoom = true;
			uint nCount = VulcanRTFuncs.Functions.ALen(aList);
			// An empty list returns before any report is run.
			if(nCount==0)
				return;
			location += "&room-number=";
			// Builds a comma-separated list of room function numbers for the listed rooms, e.g.
			// "&room-number=101,102". A comma goes before every room after the first one added.
			for (i = 1u; i <= nCount; i++)
			{
				// __GetElement is zero-based while the loop counts from 1, hence i - 1. Elements
				// that are not rooms are skipped, so a list without any room still runs the report
				// with an empty room-number value.
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aList.__GetElement((int)i - 1), "ROOM")) {
					Room room = (Room)Vulcan.__Usual.ToObject(aList.__GetElement((int)i - 1));					 
					location += (lFirstRoom ? "" : ",")+room.RoomFunctionNumber;
					lFirstRoom = false;
				}
			}
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oCurrentLevel, "ROOMLEVEL"))
		{
			// A room level is passed by its ID alone.
			location += "&room-level-id="+VulcanRTFuncs.Functions.AsString(oCurrentLevel.ID);
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oCurrentLevel, "ZONE"))
		{
			Zone och = (Zone)oCurrentLevel;
			// The zone name is wrapped in double quotes; the zone type name is not.
			location += "&zone-type-selection=" + VulcanRTFuncs.Functions.AsString(och.ZoneTypeName) + "&zone-selection=\"" + VulcanRTFuncs.Functions.AsString(och.Name) + "\"";
		}
		else
			return;

		// Any other kind of current level returns earlier, so the report runs only for the three
		// cases handled above.
		JrxmlReportManager oJrxmlReportManager = (JrxmlReportManager)oProject.ReportManager;
		oJrxmlReportManager.RunReport(oReport.ReportID, location);
	}

	public virtual Room GetSelectedRoom(params Vulcan.__Usual[] args)
	{
		Room oRoom;

		// Hämta valt objekt från listan med alla i den
		DBRecord oDBRecord = GetSelectedDBRecord();
		// An IfcSpace row resolves to its linked Room, which may be empty. Any other row type
		// gives null, and callers such as EditStdRFP use the result as returned.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oDBRecord, "ROOM"))
		{
			oRoom = (Room)oDBRecord;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oDBRecord, "IFCSPACE"))
		{
			IfcSpace oIfcSpace = (IfcSpace)oDBRecord;
			oRoom = oIfcSpace.Room;
		}
		else
		{
			oRoom = null;
		}
		return oRoom;
	}

	public virtual void EditRFP(params Vulcan.__Usual[] args)
	{
		oManager.EditRFP((AbstractRoom)GetSelectedRoom(), (ListWindowCommon)this, false);
		return;
	}
	
	///
	/// The program switches to the detail tab where editing of RoomData for the
	/// selected room or rooms can be made.
	///
	public virtual void EditRoom(params Vulcan.__Usual[] args)
	{
		_SwitchRoomCoreTab(new Vulcan.__Symbol("DETAIL"), GetSelectedRooms());
	}
	
	public override int GetImageIndex(DBRecord oItem)
	{
		int nRetval = 0;

		// In the normal view a marked room comes before a room with a note, and both come before
		// the RFP type. The RFP type is shifted by one, so RFPType 0 gives index 1 and RFPType 2
		// gives index 3.
		if (!ShowIfcDataView)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "ROOM"))
			{
				Room oRoom = (Room)oItem;
				if (oRoom.IsMarked)
				{
					nRetval = (int)ImageIndex.ROOM_MARKED;
				}
				else if (!VulcanRTFuncs.Functions.Empty(oRoom.Note))
				{
					nRetval = (int)ImageIndex.ROOM_NOTE;
				}
				else
				{
					nRetval = oRoom.RFPType + 1;
				}
			}
		}
		else
		{
			// In the IFC view the icon shows whether a room and an IfcSpace are linked. Items of
			// other types keep index 0.
			if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "ROOM"))
			{
				Room oRoom = (Room)oItem;
				if (VulcanRTFuncs.Functions.Empty(oRoom.IfcSpace))
				{
					nRetval = oRoom.RFPType + 1;
				}
				else
				{
					nRetval = (int)ImageIndex.ROOM_IFCSPACE;
				}
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "IFCSPACE"))
			{
				IfcSpace oIfcSpace = (IfcSpace)oItem;
				if (VulcanRTFuncs.Functions.Empty(oIfcSpace.Room))
				{
					nRetval = (int)ImageIndex.EMPTY_IFCSPACE;
				}
				else
				{
					nRetval = (int)ImageIndex.ROOM_IFCSPACE;
				}
			}
		}
		return nRetval;
	}

	public virtual Vulcan.__Array GetSelectedRooms(params Vulcan.__Usual[] args)
	{
		// Delegates to _DoGetSelectedRooms with false.
		return _DoGetSelectedRooms(false);
	}

	public override bool Highlight(DBItem oItem)
	{
		bool bRetval;

		// An empty item clears the selection and still counts as success.
		if(VulcanRTFuncs.Functions.Empty(oItem)) {
			lSuspendSelectionChanged = true;
			DeselectAll();
			lSuspendSelectionChanged = false;
			bRetval = true;
			return bRetval;
		}
		
		// An item that is not found in the list returns false and leaves the current selection
		// unchanged.
		ListViewItem oItemInList = (ListViewItem)Vulcan.__Usual.ToObject(oListView.Seek(oItem, 1));
		if (VulcanRTFuncs.Functions.Empty(oItemInList)) {
		    bRetval = false;
		}
		else {
			// lSuspendSelectionChanged is set before DeselectAll and reset only after the new item
			// is selected and scrolled into view, so the whole change is made with the flag on.
			lSuspendSelectionChanged = true;
			DeselectAll();
			oItemInList.Selected = true;
			oListView.SetItemAttributes(oItemInList);
			// Scrolla upp objektet om det finns utanför det synliga området
			oListView.EnsureVisible(oItemInList.ItemIndex, false);
			lSuspendSelectionChanged = false;
			bRetval = true;
		}
		return bRetval;
	}

	public override void RefreshListView(params Vulcan.__Usual[] args)
	{
		// A current level takes priority over an advanced search. Either one is reloaded through
		// Load with true; with neither set, the base class decides what to show.
		if (!VulcanRTFuncs.Functions.Empty(oCurrentLevel) || !VulcanRTFuncs.Functions.Empty(oCurrentoAdvancedSearch))
		{
			DBRecord oObjectToShow;
			if (!VulcanRTFuncs.Functions.Empty(oCurrentLevel))
			{
				oObjectToShow = oCurrentLevel;
			}
			else
			{
				oObjectToShow = oCurrentoAdvancedSearch;
			}
			Load(oObjectToShow, true);
		}
		else
		{
			// Baseklassens logik om roomlevel, zone eller advanced search inte visas
			base.RefreshListView();
		}
	}
	#endregion
	#endregion
}
