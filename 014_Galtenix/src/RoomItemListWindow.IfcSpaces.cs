// The members of RoomItemListWindow that stand only in 014's pieces (RoomItemListWindow.SelectedRooms/.ListView/.Commands/.prg.cs and
// Torvoza/Galtenix/Room/RoomItemListWindow.cs): the IFC space links, the model selection handed on, the room
// surface treatment commands and the menu ids. The rest of the class is
// 021's RoomItemListWindow.cs; 014's pieces, which repeat its other members, stay out (other copies).
using System;
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Infrastructure.Data;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Domain;
using AbstractRoom = Torvoza.Galtenix.Classes.AbstractRoom;
using Room = Torvoza.Galtenix.Classes.Room;
using RoomLevel = Torvoza.Galtenix.Classes.RoomLevel;
using ProjectWindow = Torvoza.Galtenix.ProjectWindow;
using ChooseIfcSpaceDialog = Torvoza.Galtenix.Gui.Dialogs.Zooming.ChooseIfcSpaceDialog;
using IfcEquipmentCheckResultWindow = Torvoza.Galtenix.Gui.ListWindow.Combines_Galtenix.IfcEquipmentCheckResultWindow;
using Ninject;
using Torvoza.Galtenix.MIDAFEN;
using System.IO;
using TaskDialogInterop;
using static VulcanRTFuncs.Functions;
using static VulcanVOWin32APILibrary.Functions;
using Rt = VulcanRTFuncs.Functions;
using LibFunctions = Library.Functions;
using RoomTreeDialog = Desktop.Articles.RoomTreeDialog;

public partial class RoomItemListWindow
{
    /// <summary>
    /// Toggles the model connection: with ShowIfcDataView on (flag set and the project has an EDM
    /// connection) it disconnects, otherwise it tries to connect, and ConnectAndShowIfcData falls
    /// back to the IFC login when the reconnect fails.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ReconnectIfc(params __Usual[] aParameters)
    {
        this.ConnectAndShowIfcData(!(this.ShowIfcDataView));
    }

    /// <summary>
    /// Creates one new room for each selected IFC space under a room level the user picks, links
    /// each space to its new room and reports each in a progress dialog; selected rows that are not
    /// spaces are skipped and only advance the bar.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void IfcCreateRoomFromSpace(params __Usual[] aParameters)
    {
        RoomTreeDialog o = new RoomTreeDialog(this, __Usual.op_Implicit(oProject), false);
        o.Show(new __Usual[] {
            3
        });
        // Goes on only when the tree dialog was confirmed (Result 1), at least one level was
        // chosen and the first chosen level is not the tree's top item; only that first level is
        // used, and any further chosen levels are ignored.
        if (((o.Result == 1) && !Functions.Empty(o.SelectedLevels)) && !Functions.IsInstanceOf(__Usual.ToObject(o.SelectedLevels.__GetElement(0)), "ROOMLEVELTOPITEM")) {
            RoomLevel oRoomLevelTopItem = ((RoomLevel)__Usual.ToObject(o.SelectedLevels.__GetElement(0)));
            if (!Functions.Empty(__Usual.op_Implicit(oRoomLevelTopItem))) {
                IFCRoomWriter oRW = new IFCRoomWriter(this.oProject);
                __Array aDBRecord = this.GetSelectedDBRecords();
                uint n;
                // The progress range spans the whole selection, rooms and spaces alike, which is
                // why skipped rows still advance the bar.
                uint len = Functions.ALen(aDBRecord);
                ProgressBarDialog myDialog = new ProgressBarDialog(new __Usual[] {
                    __Usual.op_Implicit(this)
                });
                myDialog.Range = new Range(0, len);
                myDialog.Show(new __Usual[] {
                    3
                });
                VulcanVOGUIClasses.Functions.ApplicationExec(new __Usual[] {
                    1
                });
                // The counter runs from 1 to the array length, so n - 1 is the zero-based index
                // that __GetElement expects.
                for (n = 1U; (n <= len); n++) {
                    if (!Functions.IsInstanceOfUsual(aDBRecord.__GetElement(((int)(n - 1))), "IFCSPACE")) {
                        myDialog.AdvanceAndProgress("");
                        continue;
                    }

                    IfcSpace oItem = ((IfcSpace)__Usual.ToObject(aDBRecord.__GetElement(((int)(n - 1)))));
                    Room oRoom = Room.Create(oRoomLevelTopItem);
                    if (Functions.Empty(__Usual.op_Implicit(oRoom))) {
                        // An empty room from Room.Create ends the loop; spaces linked before that
                        // stay linked, and the list refresh and dialog close below still run.
                        break;
                    }
                    oRW.LinkSpaceAndRoom(oItem, oRoom, true, true, true);
                    myDialog.AppendProgress(oRoom.RoomFunctionNumber + " - " + oRoom.Name);
                    myDialog.Position = (int)(n + 1U);
                }
                // The list is refreshed once, after the whole batch, rather than once per room.
                this.CurrentRoomCoreChanged();
                myDialog.EndDialog(new __Usual[] {
                    1
                });
            }
        }
    }

    // </_GetRoomsFromQuery>

    private void ConnectAndShowIfcData(Boolean lConnect)
    {
        // The manager is built on the project's existing connection in both branches; connecting
        // is tried only when the project has no EDM yet, so a project that is already connected is
        // left as it is.
        Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager edmConnectionManager = Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(this.oProject);
        if (lConnect)
        {
            if (Empty(oProject.EDM))
            {
                oPointer = new Pointer(5); // Pausering ...
                Boolean lSuccess = false;
                try
                {
                    lSuccess = edmConnectionManager.Reconnect();
                    oPointer = new Pointer(6); // Normal pilpeke
                }

                catch (ApplicationException e)
                {
                    oPointer = new Pointer(6); // Normal pilpeke

                    // Only the exact types EdmException and EdmManagerException count as a failed
                    // reconnect (a subclass would not match the type comparison); any other
                    // ApplicationException is thrown on to the caller.
                    if (e.GetType() == typeof(EdmException) || e.GetType() == typeof(Torvoza.Galtenix.ProjectLibrary.EdmManagerException))
                        lSuccess = false;
                    else throw e;
                }
                // Both a false result and a caught model error lead to the IFC login of the
                // project's shell window, which must be a ProjectWindow for this cast to succeed.
                if (lSuccess == false)
                {
                    ((ProjectWindow)oProject.ShellWindow).IfcLogin();
                }
            }
        }
        else
        {
            edmConnectionManager.Disconnect();
        }
    }

    /// <summary>
    /// Links the selected IFC space to an existing room the user chooses from RoomChooseDialog; the
    /// rows it returns early on are any that are not spaces.
    /// </summary>
    public virtual void IfcAssignSpaceToRoom(params __Usual[] a)
    {
        if (!IsInstanceOfUsual(__Usual.op_Implicit(this.GetSelectedDBRecord()), 
            "IFCSPACE")) return;
        if (Empty(this.GetSelectedDBRecord())) return;
        IfcSpace oIfcSpace = (IfcSpace)this.GetSelectedDBRecord();
        IfcRoomReader oIfcRoomReader = new IfcRoomReader(__Usual.op_Implicit(oProject));
        // Element 0 of the reader's data is spliced into a NOT IN on room_func_no and element 1 is
        // passed as the where parameters; when element 1 is empty, no where clause restricts the
        // choice.
        __Array reslut = oIfcRoomReader.GetRoomWhereClauseData();
        string cWhere = "";
        if (!Empty(reslut.__GetElement(1)))
            cWhere = " (NOT room_func_no IN (" + reslut.__GetElement(0) + ")) ";
        __Array aWhereParam = null;
        
        {
            aWhereParam = (__Array)reslut.__GetElement(1);
        }
        RoomChooseDialog oDlg = new RoomChooseDialog(this, oProject, false, cWhere, false, aWhereParam);
        oDlg.Show(3);

        if (oDlg.Result == 1)
        {
            if (Empty(oDlg.ChoosenItem)) return;
            else
            {
                Room oRoom = (Room)oDlg.ChoosenItem;
                // The chosen room is loaded before it is linked to the space.
                oRoom.Load();

                IFCRoomWriter oIFCRoomWriter = new IFCRoomWriter(oProject);
                oIFCRoomWriter.LinkSpaceAndRoom(oIfcSpace, oRoom, false, true, true);

                this.CurrentRoomCoreChanged();
            }
        }
    }

	
	/// <summary>
	/// Deletes every space in the selection, including spaces linked to selected rooms because
	/// false is passed, then updates the list and reloads the viewer model once after the loop.
	/// </summary>
	public virtual void IfcDeleteObject(params Vulcan.__Usual[] args)
	{
		Vulcan.__Array aSelectedRecords = GetSelectedIfcSpaces(false);
		uint nStart = VulcanRTFuncs.Functions.ALen(aSelectedRecords);
		IFCWriter oWriter = new IFCWriter(oProject);
		for (uint i = 1u; i <= nStart; i++)
		{
			IfcSpace oSpace = (IfcSpace)Vulcan.__Usual.ToObject(aSelectedRecords.__GetElement((int)i - 1));
			if ((bool)oWriter.DeleteIfcObject(oSpace))
			{
				// A space shown as its own row is removed from the list; otherwise the link on its
				// room is cleared and the room's row is updated instead.
				if (Contains(oSpace))
				{
					_UpdateItem(oSpace, new Vulcan.__Symbol("REMOVE"));
				}
				else if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSpace.Room)))
				{
					oSpace.Room.IfcSpace = null;
					_UpdateItem(oSpace.Room, new Vulcan.__Symbol("UPDATE"));
				}
			}
		}
		// Ladda om IFC-viewen för att uppdatera borttagna ifcspace-objekt så att rummet visas igen i 3D
		EDMConnectionManager oEDMConnectionManager= EDMConnectionManager.CreateWithExistingConnection(oProject, oProject.EDM);
		oEDMConnectionManager.UpdateViewerModel(true);
	}

	/// <summary>
	/// Lets the manager create a unique surface treatment for the selected rooms; on success the
	/// list is refreshed, and when exactly one room was selected its treatment editor opens at
	/// once.
	/// </summary>
	public virtual void CreateUniqueRoomSurfaceTreatment(params Vulcan.__Usual[] args)
	{
		Vulcan.__Array aSelectedRooms = GetSelectedRooms();
		var result = (bool)oManager.CreateUniqueRoomSurfaceTreatment((Vulcan.__Array)aSelectedRooms, (Vulcan.VO.Window)this);
		if(result)
		{
			CurrentRoomCoreChanged();
			if (VulcanRTFuncs.Functions.ALen(aSelectedRooms) == 1u) {
				EditRoomSurfaceTreatment();
			}
		}
		return;		
	}

	
	/// <summary>
	/// IfcCreateSpaceFromRooms hands this result to CreateSpacesFromRooms.
	/// </summary>
	public virtual Vulcan.__Array GetSelectedRoomsWithoutIfcSpaces(params Vulcan.__Usual[] args)
	{
		return _DoGetSelectedRooms(true);
	}

	
	public virtual void EditRoomSurfaceTreatment(params Vulcan.__Usual[] args)
	{
		// Edits the selected room's own treatment, with this list window handed to the manager.
		oManager.EditRoomSurfaceTreatment((AbstractRoom)GetSelectedRoom(), (ListWindowCommon)this, true);
	}

	public virtual void EditStdRoomSurfaceTreatment(params Vulcan.__Usual[] args)
	{
		Room osr = GetSelectedRoom();
		// Edits the treatment of the standard room that the selected room refers to; no list
		// window is handed on here.
		oManager.EditRoomSurfaceTreatment((AbstractRoom)new StandardRoom(osr.RoomSurfaceTreatmentStandardRoom, oProject), (ListWindowCommon)null, true);
	}

	/// <summary>
	/// Collects spaces from all items of the list (aItems), not only the selected ones: a room adds
	/// its linked space if it has one, and a space row adds itself. Example: items [room linked to
	/// S1, room with no space, space S2] give [S1, S2].
	/// </summary>
	public virtual Vulcan.__Array GetIfcSpaces(params Vulcan.__Usual[] args)
	{
		Vulcan.__Array aRetval;

		Vulcan.__Array aSpaces = new Vulcan.__Array();

		uint nStart = VulcanRTFuncs.Functions.ALen(aItems);
		for (uint i = 1u; i <= nStart; i++)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement((int)i - 1), "ROOM"))
			{
				Room oRoom = (Room)Vulcan.__Usual.ToObject(aItems.__GetElement((int)i - 1));
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom.IfcSpace)))
				{
					VulcanRTFuncs.Functions.AAdd(aSpaces, __Usual.op_Implicit(oRoom.IfcSpace));
				}
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement((int)i - 1), "IFCSPACE"))
			{
				VulcanRTFuncs.Functions.AAdd(aSpaces, aItems.__GetElement((int)i - 1));
			}
		}

		aRetval = aSpaces;
		return aRetval;
	}

	/// <summary>
	/// A selected room yields its linked space (which may be empty), a selected space yields
	/// itself, and any other row yields null.
	/// </summary>
	public virtual IfcSpace GetSelectedIfcSpace(params Vulcan.__Usual[] args)
	{
		IfcSpace oRetval;

		// Hämta valt objekt från listan med alla i den
		DBRecord oDBRecord = GetSelectedDBRecord();
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDBRecord), "ROOM"))
		{
			Room oRoom = (Room)oDBRecord;
			oRetval = oRoom.IfcSpace;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDBRecord), "IFCSPACE"))
		{
			oRetval = (IfcSpace)oDBRecord;
		}
		else
		{
			oRetval = null;
		}

		return oRetval;
	}

	
	/// <summary>
	/// Only a selected room that has no linked space yet can be assigned; the dialog offers the
	/// spaces the reader reports as having no room, and the chosen one is linked to the room.
	/// </summary>
	public virtual void IfcAssignRoomToSpace(params Vulcan.__Usual[] args)
	{
		Room oRoom = GetSelectedRoom();
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
		{
			return;
		}
		// Avbryt om valt rum redan har en koppling mot ett fysiskt rum
		if(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom.IfcSpace)))
		{
			return;
		}
				
		// Activate hourglass
		this.Pointer = new Vulcan.VO.Pointer(5);
		
		IfcRoomReader oRoomReader = new IfcRoomReader(__Usual.op_Implicit(oProject));
		Vulcan.__Array aRooms = oRoomReader.GetSpacesWithNoRooms();
		
		IfcSpace oChosenIfcSpace;
		ChooseIfcSpaceDialog oDialog = new ChooseIfcSpaceDialog(this, __Usual.op_Implicit(oProject));
		oDialog.Items = aRooms;
		// Deactivate hourglass
		this.Pointer = new Vulcan.VO.Pointer(6);
		
		oDialog.Show(3);
		
		// Only IDOK links the space; cancelling leaves the room unlinked and the list unchanged.
		if (oDialog.Result == VulcanVOGUIClasses.Globals.IDOK) {
			oChosenIfcSpace = (IfcSpace)oDialog.SelectedItem;
			IFCRoomWriter oRoomWriter = new IFCRoomWriter(oProject);
			oRoomWriter.LinkSpaceAndRoom(oChosenIfcSpace, oRoom, false, true, true);
			
			CurrentRoomCoreChanged();
		}
	}

	
	/// <summary>
	/// Merges the equipment check results of each selected room that has a linked space into one
	/// array and shows them in a result window owned by the shell window; rooms with no space add
	/// nothing, and the window opens even with no results.
	/// </summary>
	public virtual void IFCCheckEquipment(params Vulcan.__Usual[] args)
	{
		Vulcan.__Array aSelectedRooms;
		uint nStart;
		Room oRoom;
		Vulcan.__Array aEquipment = new Vulcan.__Array();
		
		this.Pointer = new Vulcan.VO.Pointer(5);
		aSelectedRooms = GetSelectedRooms();
		IfcRoomReader oReader = new IfcRoomReader(__Usual.op_Implicit(oProject));
		IfcEquipmentCheckResultWindow oEquipmentResultWindow = new IfcEquipmentCheckResultWindow(oProject.ShellWindow, __Usual.op_Implicit(oProject));
		nStart = 1u;
		while (nStart <= VulcanRTFuncs.Functions.ALen(aSelectedRooms))
		{
			oRoom = (Room)Vulcan.__Usual.ToObject(aSelectedRooms.__GetElement((int)nStart - 1));
			if(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom.IfcSpace))){
				// ArrayMerge's result replaces aEquipment, so the results of all rooms accumulate.
				aEquipment = Library.Functions.ArrayMerge(aEquipment, oReader.CheckEquipment(oRoom));
			}
			nStart = nStart + 1;
		}
		oEquipmentResultWindow.Items = aEquipment;
		oEquipmentResultWindow.Show();
		this.Pointer = new Vulcan.VO.Pointer(6);
	}

	/// <summary>
	/// Creates model spaces for the selected rooms; the list and the IFC status of the room view's
	/// selected and parent levels are refreshed only when the writer reports success.
	/// </summary>
	public virtual void IfcCreateSpaceFromRooms(params Vulcan.__Usual[] args)
	{
		IFCRoomWriter oWriter = new IFCRoomWriter(oProject);
		if ((bool)oWriter.CreateSpacesFromRooms(GetSelectedRoomsWithoutIfcSpaces(), null))
		{
			CurrentRoomCoreChanged();
			oRoomViewWindow.UpdateIfcStatusForSelectedAndParentLevels();
		}
	}

	
	///
	/// The program displays a dialog where editing of attributes for the
	/// selected IFC-objects can be made
	///
	public virtual void IfcEditObject(params Vulcan.__Usual[] args)
	{
		// GetSelectedIfcSpace resolves a selected room to its linked space, so editing works from
		// either kind of row; with nothing to edit the list is not refreshed.
		IfcSpace oIfcSpace = GetSelectedIfcSpace();
		if(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oIfcSpace)))
		{
			IFCWriter oWriter = new IFCWriter(oProject);
			oWriter.EditIfcObject(oIfcSpace);
			
			CurrentRoomCoreChanged();
		}
		
	}

	/// <summary>
	/// Syncs the selected rooms with the model; on success the list is refreshed, and the room
	/// view's IFC status too when a room view window is set.
	/// </summary>
	public override void IfcSync(params Vulcan.__Usual[] args)
	{
		IFCRoomWriter oWriter = new IFCRoomWriter(oProject);
		if ((bool)oWriter.IfcSyncRooms(GetSelectedRooms()))
		{
			CurrentRoomCoreChanged();
			if(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoomViewWindow))) {
				oRoomViewWindow.UpdateIfcStatusForSelectedAndParentLevels();
			}
		}	
	}

    private const int MENU_CREATE_RFP_REQ_ROOM = 1035;

    private const int MENU_CREATE_RFP_CREATE_ROOM = 1036;

    private const int MENU_CREATE_RFP_CANCEL_ROOM = 1037;

    private const int MENU_CREATE_RFP_ROOM = 1038;

    private const int MENU_CREATE_RFP_UPDATE_ROOM = 1039;

    private const int MENU_OPEN_RFP_ROOM = 1027;

    private const int MENU_SHOW_ROOM = 1041;

    private const int MENU_REDO_REPROGRAMMING = 1048;

    private const int MENU_ADD_TO_ZONE = 1050;

    private const int MENU_ASSIGN_IFC_DATA = 1051;

    private const int MENU_PROGRAM_ACTIVITY = 1055;

    private const int MENU_RFP_REMOVE = 1095;

    private const int MENU_DELETE_UNDELETE = 1125;

    private const int MENU_ROOM_SURFACE_TREATMENT_OVERVIEW = 1166;

    private const int MENU_LIST_REQUEST = 1167;

    private const int MENU_CREATE_ROOM_SURFACE_TREATMENT = 1168;

    private const int MENU_CANCEL_ROOM_SURFACE_TREATMENT = 1169;

    private const int MENU_BY_PROVIDER = 1170;

    private const int MENU_RESET_ROOM_SURFACE_TREATMENT = 1171;

    private const int MENU_CREATE_ROOM_SURFACE_TREATMENT_OCCURRENCE = 1190;

    private const int MENU_REQFROMPROV = 1267;

    private const int MENU_SURFACE_TREATMENT_REQFROMPROV = 1269;

    private const int MENU_COPY_ROOM = 1294;

    /// <summary>
    /// With lOnlyModelObjects true only rows that are spaces count; with false, selected rooms add
    /// their linked spaces as well, so a room and its own space selected together can put that
    /// space in the result twice.
    /// </summary>
    public virtual __Array GetSelectedIfcSpaces(bool lOnlyModelObjects)
    {
        __Array aResult = new __Array(new __Usual[0]);
        __Array aRecords = GetSelectedDBRecords();

        uint nSum = Rt.ALen(aRecords);
        for (uint i = 1; i <= nSum; i++)
        {
            __Usual oRecord = aRecords.__GetElement((int)i - 1);
            if (Rt.IsInstanceOfUsual(oRecord, "ROOM") && !lOnlyModelObjects)
            {
                Room oRoom = (Room)__Usual.ToObject(oRecord);
                if (oRoom.IfcSpace != null)
                {
                    Rt.AAdd(aResult, __Usual.op_Implicit(oRoom.IfcSpace));
                }
            }
            else if (Rt.IsInstanceOfUsual(oRecord, "IFCSPACE"))
            {
                Rt.AAdd(aResult, oRecord);
            }
        }
        return aResult;
    }

    // The model data switch (VO's ShowIfcData assign and ShowIfcDataView access, which the built
    // AbstractDBRecordListWindow lacks): the view is on only while the project has a model connection.
    public virtual bool ShowIfcDataView => this.lShowIfcDataView && !Rt.Empty(__Usual.op_Implicit(this.oProject.EDM));

    /// <summary>
    /// Only stores the flag and updates the tab window and the toolbar button; it does not connect,
    /// so ShowIfcDataView stays false until the project has an EDM connection.
    /// </summary>
    public virtual bool ShowIfcData
    {
        set
        {
            this.lShowIfcDataView = value;
            if (oTabWindow != null)
            {
                oTabWindow.ShowIfcData(value);
            }
            if (value)
            {
                Rt.Send(ToolBar, "PressItem", 1370);
            }
            else
            {
                Rt.Send(ToolBar, "UnPressItem", 1370);
            }
        }
    }

    public virtual void ChangeSelectionToArticle(IfcRoot oIfcArticle)
    {
        // The selection is forwarded only when a tab window is present.
        if (!oTabWindow.Empty())
            oTabWindow.ChangeSelectionToArticle(oIfcArticle);
    }

    /// <summary>
    /// Hands the array to the owner window through a late-bound SelectIfcArticles call, so the
    /// owner must provide a method of that name.
    /// </summary>
    public virtual void SelectIfcArticles(Vulcan.__Array oIfcArticles)
    {
        this.Owner.Send("SelectIfcArticles", (__Usual)oIfcArticles);
    }
}
