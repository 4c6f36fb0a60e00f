/*
 * A three-pane room-name editor. The constructor takes the project from its arguments and fills
 * pane 1 with the name list, pane 2 with the description list and pane 3 with the room occurrence
 * list, passing this window to each pane. Those list panes report a single selection back through
 * RoomNameChanged, which fills the room pane and, for name records, hands the record to the
 * description pane. EditRoomNames renames the rooms selected in pane 3, adds a description record
 * when one is needed, then refreshes and reselects the name. OnTabKey moves focus round the three
 * panes.
 */
using System;
using Vulcan.VO;
using Vo.Library;
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using VulcanRTFuncs;
using Languages;
using Vulcan;

public class RoomNameEditorViewWindow : FixedSplitWindow, IVulcanDialog
{
	/// <summary>
	/// VO's Init(oOwner, oProject), as RoomNameEditorViewWindowStarter makes it: the room names (pane 1), the chosen
	/// name's descriptions (pane 2) and the rooms of the chosen name or description (pane 3), side by side.
	/// </summary>
	public RoomNameEditorViewWindow(params __Usual[] args) : base(args)
	{
		// args[0] is the owner and goes only to the base constructor; args[1] must be the project,
		// which is the order RoomNameEditorViewWindowStarter uses.
		oProject = (Project)__Usual.ToObject(args[1]);
		Caption = Language.GetLang("LANG_ROOM_NAME_EDITOR");
		Layout = new Dimension(3, 1);
		// Each pane is given this window as its owner, which is how the list panes reach
		// RoomNameChanged.
		oNameList = new RoomNameListEditorWindowName(this, __Usual.op_Implicit(oProject));
		SetPaneClient(__Usual.op_Implicit(oNameList), 1);
		oDescList = new RoomNameListEditorWindowDesc(this, __Usual.op_Implicit(oProject));
		SetPaneClient(__Usual.op_Implicit(oDescList), 2);
		oRoomList = new RoomNameOccurrenceListWindow(this, __Usual.op_Implicit(oProject));
		SetPaneClient(__Usual.op_Implicit(oRoomList), 3);
	}

	protected Project oProject;
	protected RoomNameListEditorWindowName oNameList;
	protected RoomNameListEditorWindowDesc oDescList;
	protected RoomNameOccurrenceListWindow oRoomList;
	public virtual void EditRoomNames(params __Usual[] a)
	{
		__Array aRooms;
		__Array aDesc;
		SelectRoomNameDialog oDialog;
		string cName = "";
		string cDescr = "";
		uint i;
		RoomNameRecordName oNameRec;
		RoomNameRecordDesc oDescRec;
		Room oRoom;
		uint l;
		// Only rooms selected in the occurrence pane are changed; with none selected, no dialog
		// opens.
		aRooms = oRoomList.GetSelectedRooms();
		l = Functions.ALen(aRooms);
		if (l == 0u) return ;
		oDialog = new SelectRoomNameDialog(
														this,
														__Usual.op_Implicit(oProject),
														aRooms
														);
		oDialog.Show(3);
		// Only a dialog result of 1 applies the change; any other result leaves every room
		// untouched.
		if (oDialog.Result == 1)
		{
			cName = oDialog.SelectedName;
			cDescr = oDialog.SelectedDescription;
			// The __Array is walked 1-based with i-1 indexing; the first failed Save stops the
			// loop, so rooms before it keep the new name and rooms after it keep the old one.
			for (i = 1u; i<=l; i++)
			{
				oRoom = (Room)__Usual.ToObject(aRooms[i-1]);
				oRoom.Name = cName;
				oRoom.Description = cDescr;
				if (!oRoom.Save()) break;
			}
			// A description record is added only if the description is non-empty and either the
			// name is not in the name list or the description is not among that name's possible
			// descriptions; its drawing name is "" and its room count is l, so renaming 4 rooms to
			// a new pair gives a count of 4.
			if (!Functions.Empty((__Usual) cDescr))
			{
				oNameRec = (RoomNameRecordName) oNameList.GetNameRecord(cName);
				aDesc = oProject.RoomPreferencesManager.PossibleDescriptions(cName);
				if (Functions.Empty(__Usual.op_Implicit(oNameRec)) || (Functions.AScanExact(aDesc, cDescr)==0u))
				{
					oDescRec = new RoomNameRecordDesc(
																oProject,
																cDescr,
																"",
																(__Usual) l
																);
					oDescRec.Name = cName;
					oDescRec.Save();
				}
			}
			oNameList.RefreshListView();
			// The name is looked up again after the refresh so that the record selected is one
			// from the refreshed list; GetNameRecord returns null when the name is not found.
			oNameRec = (RoomNameRecordName) oNameList.GetNameRecord(cName);
			oNameList.SelectDbRecord(oNameRec);
		}
	}

	private System.EventHandler<int> eDialogClosingEvent;
	public override void Focus()
	{
		SetFocus();
	}

	public override System.EventHandler<int> DialogClosingEvent
	{
		get
		{
			return eDialogClosingEvent;
		}
		set
		{
			eDialogClosingEvent = value;
		}
	}

	/// <summary>
	/// a[0] is the pane that got the Tab key and a[1] is true for forward; focus wraps, so forward
	/// from pane 3 goes to pane 1 and backward from pane 1 goes to pane 3, and a window that is not
	/// one of the panes changes nothing.
	/// </summary>
	public virtual __Usual OnTabKey(params __Usual[] a)
	{
		__Usual result;
		__Usual oWin = default(__Usual);
		__Usual lNext = default(__Usual);
		if (a!=null && a.Length>0)
		{
			oWin = a[0];
			if (a.Length>1)
			{
				lNext = a[1];
			}
		}
		__Array aWindows;
		aWindows = new __Array(
									__Usual.op_Implicit(oNameList),
									__Usual.op_Implicit(oDescList),
									(__Usual) oRoomList
									);
		int i;
		int l;
		l = (int) Functions.ALen(aWindows);
		for (i = 1; i<=l; i++)
		{
			if (oWin == aWindows[i - 1])
			{
				if ((bool) lNext)
				{
					((Window) aWindows[((i == l) ? 1 : (i + 1)) - 1]).SetFocus();
				}
				else
				{
					((Window) aWindows[((i == 1) ? l : (i - 1)) - 1]).SetFocus();
				}
				break;
			}
		}
		result = __Usual._NIL;
		return result;
	}

	public override unsafe System.IntPtr GetHandle()
	{
		System.IntPtr result;
		result = (System.IntPtr) this.Handle();
		return result;
	}

	public override string GetCaption()
	{
		string result;
		result = (string) this.Caption;
		return result;
	}

	/// <summary>
	/// The argument is read but not used; the result is always true.
	/// </summary>
	public override __Usual EndDialog(params __Usual[] a)
	{
		__Usual result;
		__Usual nResult;
		if (a!=null && a.Length>0)
		{
			nResult = a[0];
		}
		result = (__Usual) true;
		return result;
	}

	/// <summary>
	/// A null record with lForce false is ignored, so clearing a selection keeps the current rooms;
	/// with lForce true the room pane is emptied. Only a name record is also passed to the
	/// description pane, while a description record just replaces the rooms.
	/// </summary>
	public virtual void RoomNameChanged(RoomNameRecordCommon oName, bool lForce)
	{
		if (Functions.Empty(__Usual.op_Implicit(oName)) && (lForce==false)) return ;
		Library.Functions.ShowWaitCursor();
		if (Functions.Empty(__Usual.op_Implicit(oName)))
		{
			oRoomList.Items = new __Array();
			Library.Functions.ShowNormalCursor();
		}
		else
		{
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oName), "ROOMNAMERECORDNAME"))
			{
				oDescList.NameRec = (RoomNameRecordName) oName;
			}
			oRoomList.Items = oName.Occurrences;
			Library.Functions.ShowNormalCursor();
		}
	}

	public virtual void RefreshDescriptions()
	{
		oDescList.RefreshListView();
	}
}
