/*
 * Coordinates three panes of a split window: a room-name list, a description list and a room list.
 * EditRoomNames takes the rooms selected in the room list and asks a dialog for a name and
 * description. It saves these onto each room, adds a description record when one is needed, then
 * refreshes and reselects the name list. OnTabKey moves focus around the three panes in a fixed
 * cycle. RoomNameChanged fills the room list from a chosen name record. The project and pane
 * fields must be assigned before any method runs, because every method dereferences them.
 */
using global::System;
using global::System.Collections;
using global::System.Diagnostics;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Linq;
using global::Vulcan;
using global::Vulcan.Internal;
using global::Vulcan.VO;

using VOL = Vo.Library;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	
	public class RoomNameEditorViewWindow : VOL.FixedSplitWindow
	{
		public RoomNameEditorViewWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected Torvoza.Galtenix.Classes.Project oProject;
		protected RoomNameListEditorWindowName oNameList;
		protected RoomNameListEditorWindowDesc oDescList;
		protected RoomNameOccurrenceListWindow oRoomList;
/// <summary>EditRoomNames</summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void EditRoomNames(params __Usual[] _p)
		{
			RoomNameRecordName oName=null;
			string cName="";
			string cDescription="";
			__Array aRooms = null;
			__Array aRoomDescs = null;
			SelectRoomNameDialog oDlg=null;
			RoomNameRecordDesc oNew=null;
			Torvoza.Galtenix.Classes.Room oOccurrence=null;
			uint i=0;
			uint nCount=0;
			aRooms = ((RoomItemListWindow)this.oRoomList).GetSelectedRooms();
			nCount = global::VulcanRTFuncs.Functions.ALen(aRooms);
			// With no rooms selected, no dialog is shown and nothing changes.
			if (nCount==0) {
				return;
			}
			oDlg = new SelectRoomNameDialog(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)this.oProject), (__Usual)aRooms);
			oDlg.Show((__Usual)3);
			// Changes are applied only when the dialog's Result is 1.
			if (oDlg.Result==(__Usual)1) {
				cName = oDlg.SelectedName;
				cDescription = oDlg.SelectedDescription;
				i = 1;
				// The counter runs from 1 to nCount, and element access subtracts 1 because
				// __GetElement is zero-based.
				while (i<=nCount) {
					oOccurrence = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i-1));
					oOccurrence.Name = cName;
					oOccurrence.Description = cDescription;
					// If a save fails, the loop stops: earlier rooms stay saved and later rooms
					// keep their old values. The description and refresh steps below still run.
					if (!oOccurrence.Save()) {
						break;
					}
					i = i+1;
				}
				if (!global::VulcanRTFuncs.Functions.Empty((__Usual)cDescription)) {
					oName = (RoomNameRecordName)this.oNameList.GetNameRecord(cName);
					aRoomDescs = this.oProject.RoomPreferencesManager.PossibleDescriptions(cName);
					// A new description record is created when the name has no record yet, or when
					// AScanExact returns 0 because the description is not among the possible
					// descriptions. The selected room count is passed to the new record.
					if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oName)) || global::VulcanRTFuncs.Functions.AScanExact((__Usual)aRoomDescs, (__Usual)cDescription)==0) {
						oNew = new RoomNameRecordDesc(this.oProject, (__Usual)cDescription, (__Usual)"", (__Usual)nCount);
						oNew.Name = cName;
						oNew.Save();
					}
				}
				// The name list is refreshed before the record is looked up again, so a newly
				// added name can be found and selected.
				this.oNameList.RefreshListView();
				oName = (RoomNameRecordName)this.oNameList.GetNameRecord(cName);
				this.oNameList.SelectDbRecord(oName);
			}
		}
/// <summary>OnTabKey</summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oWin", "lNext"})]
		public virtual __Usual OnTabKey(params __Usual[] args)
		{
			__Usual oWin = default(__Usual);
			__Usual lNext = default(__Usual);
			if (args != null && args.Length>0) {
				oWin = args[0];
				if (args.Length>1) {
					lNext = args[1];
				}
			}
			__Usual ReturnValue; int i=0; int count=0; __Array aPanes = null; Vulcan.VO.Window oWin2=null;
			// The order of this array sets the tab order: name list, then description list, then
			// room list.
			aPanes = new __Array(new __Usual[]{__Usual.op_Implicit((object)this.oNameList), __Usual.op_Implicit((object)this.oDescList), __Usual.op_Implicit((object)this.oRoomList)});
			count = (int)global::VulcanRTFuncs.Functions.ALen(aPanes);
			i = 1;
			while (i<=count) {
				// If oWin is not one of the panes, focus is left alone and NIL is still returned.
				if (oWin==aPanes.__GetElement(i-1)) {
					if ((bool)lNext) {
						// The cycle wraps at both ends. With three panes, moving forward from pane
						// 3 goes to pane 1, and moving backward from pane 1 goes to pane 3.
						oWin2 = (Vulcan.VO.Window)__Usual.ToObject(aPanes.__GetElement((i==count ? 1 : i+1)-1));
					} else {
						oWin2 = (Vulcan.VO.Window)__Usual.ToObject(aPanes.__GetElement((i==1 ? count : i-1)-1));
					}
					oWin2.SetFocus();
					break;
				}
				i = i+1;
			}
			ReturnValue = __Usual._NIL;
			return ReturnValue;
		}
/// <summary>RoomNameChanged</summary>
		public virtual void RoomNameChanged(RoomNameRecordCommon oName, bool lForce)
		{
			// An empty record is ignored unless lForce is set; in that case the room list is
			// cleared.
			if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oName)) && !lForce) {
				return ;
			}
			// The pointer is switched before the list is loaded and switched back after either
			// branch.
			this.Pointer = __Usual.op_Implicit((object)new Vulcan.VO.Pointer((__Usual)5));
			if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oName))) {
				((RoomItemListWindow)this.oRoomList).Items = new __Array(new __Usual[0]);
				this.Pointer = __Usual.op_Implicit((object)new Vulcan.VO.Pointer((__Usual)6));
			} else {
				// Only name records are passed to the description pane. Any RoomNameRecordCommon
				// supplies Occurrences to the room list.
				if (global::VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oName),"ROOMNAMERECORDNAME")) {
					this.oDescList.NameRec = (RoomNameRecordName)oName;
				}
				((RoomItemListWindow)this.oRoomList).Items = oName.Occurrences;
				this.Pointer = __Usual.op_Implicit((object)new Vulcan.VO.Pointer((__Usual)6));
			}
		}
/// <summary>RefreshDescriptions</summary>
		public virtual void RefreshDescriptions()
		{
			this.oDescList.RefreshListView();
		}
	}
}
