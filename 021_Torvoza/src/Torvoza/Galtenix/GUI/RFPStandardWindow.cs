/*
 * Shows and edits the RFP data of a standard room as a tab window. The constructor builds the menu
 * and a toolbar with copy, print, view and optional equipment dropdowns, then the tab dialog with
 * a yellow note window. Load points oRoom at the item and lets the base class load it, then sets
 * the caption, info panel, note and read-only state from the user's room rights. Save stores the
 * note, stops in read-only mode and asks before overwriting data that another user changed. The
 * copy commands go through the room manager and then force a reload.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Domain;
using AbstractRoom = Torvoza.Galtenix.Classes.AbstractRoom;
using Torvoza.Galtenix.Classes;
using Frontend.Infrastructure.Notification;
namespace Torvoza.Galtenix.GUI
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RFPStandardWindow : RoomDynamicTabWindow
	{
		/// <summary>
		/// Shared by every instance. Close sets it to null, so code that reads it must handle null
		/// after any window of this type closes.
		/// </summary>
		public static RFPStandardWindow CurrentWindow;

		[ClipperCallingConvention(new string[] { "oEvent" })]
		override public __Usual Close(params __Usual[] a)
		{
                 __Usual oReturn;
                 __Usual oEvent = default;
                 // Arguments come through the params array, so a call with no argument leaves
                 // oEvent at its default.
                 if (a!=null && a.Length>0) {oEvent = a[0];}
			CurrentWindow = null;
			oReturn = base.Close(oEvent);
			return oReturn;
		}

		[ClipperCallingConvention(new string[] { "l" })]
		override public __Usual EndWindow(params __Usual[] a)
		{
                 __Usual oReturn;
                 __Usual l = default;
                 if (a!=null && a.Length>0) {l = a[0];}
			// The owner is called late-bound and only when it exposes ENDWINDOWPARENT, so owners
			// without that method are skipped.
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "ENDWINDOWPARENT"))
			{
				VulcanRTFuncs.Functions.Send(Owner, new __Symbol("ENDWINDOWPARENT"));
			}
			oReturn = base.EndWindow(l);
			return oReturn;
		}

		[ClipperCallingConvention(new string[] { })]
		virtual public void CopyRFPFrom(params __Usual[] a)
		{
			// Nothing happens when no room is loaded. After the copy, GetLastChangedRFP refreshes
			// the change data and Load with lForceReload true rereads the fields, so the window
			// shows the copied values.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
			{
				oRoomManager.CopyRFPFromStd(oRoom);
				oRoom.GetLastChangedRFP();
				Load(oRoom, false, true);
			}
		}

		[ClipperCallingConvention(new string[] { })]
		virtual public void CopyRFPFromUnique(params __Usual[] a)
		{
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
			{
				oRoomManager.CopyRFPFromUnique(oRoom);
				oRoom.GetLastChangedRFP();
				Load(oRoom, false, true);
			}
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		override public __Usual MenuCommand(params __Usual[] a)
		{
                 __Usual oReturn;
                 __Usual oEvent = default;
                 if (a!=null && a.Length>0) {oEvent = a[0];}
			// Item ids above 2048 are checked for a hyper label whose cargo is an
			// EquipmentListType, and only those open the article quantity window. Every event
			// still goes on to base.MenuCommand.
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > 2048)
			{
				HyperLabelWithCargo oHyper = (HyperLabelWithCargo)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
				if (!VulcanRTFuncs.Functions.Empty(oHyper) && VulcanRTFuncs.Functions.IsInstanceOfUsual(oHyper.Cargo, "EQUIPMENTLISTTYPE"))
				{
					EquipmentListType oListType = (EquipmentListType)__Usual.ToObject(oHyper.Cargo);
					// This local takes the project's RoomManager and hides the inherited
					// oRoomManager for the rest of this block.
					RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
					oRoomManager.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
				}
			}
			oReturn = base.MenuCommand(oEvent);
			return oReturn;
		}

		public RFPStandardWindow(Vulcan.VO.Window oOwner, Project oProject, int nReportType, bool lShowEquipmentButton) : base(oOwner, __Usual.op_Implicit(oProject), true, true)
		{
			// Menu must exist first because DrawToolbar stores the toolbar on it and reads it
			// back.
			Menu = new _Menu(__Usual.op_Implicit(oProject), 2);
			DrawToolbar(oProject, (_Menu)__Usual.ToObject(Menu), nReportType, lShowEquipmentButton);
			oFieldDataManager = new StdRFPFieldDataManager(oProject);
			DrawDynamicTabDialog();
			lEdited = false;
		}

		virtual public void CopyPartOfRFPFrom()
		{
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
			{
				// The cast throws if oRoom holds another AbstractRoom subtype.
				oRoomManager.CopyPartOfRFPFromStdRoom((StandardRoom)oRoom);
				oRoom.GetLastChangedRFP();
				Load(oRoom, false, true);
			}
		}

		[ClipperCallingConvention(new string[] { })]
		override public void DrawDynamicTabDialog(params __Usual[] a)
		{
			// The equipment tab is added only when the preference is on and EquipmentRights
			// compares below PermissionLevel.None. It is appended before the base tabs are drawn.
			if (((ProjectBase)(oProject)).AppData.GetPreferenceValueAsLogic("show-equipment-in-rfp") && oProject.User.EquipmentRights < Domain.PermissionLevel.None)
			{
				oTabDialog.AppendTab(new StandardRoomEquipmentInRFPListWindow(oTabDialog, __Usual.op_Implicit(oProject), false), Languages.Language.GetLang("LANG_EQUIPMENT"));
			}
			base.DrawDynamicTabDialog();
			// The note sits 5 from the left and 70 above the canvas bottom, 10 narrower than the
			// canvas and 60 high. For a 400x300 canvas this gives point (5,230) and size 390x60.
			oNoteWindow = new RoomYellowNoteWindow(oTabDialog, new Vulcan.VO.Point(5, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTabDialog.CanvasArea), "Height") - 70), new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTabDialog.CanvasArea), "Width") - 10, 60));
			oNoteWindow.OwnerAlignment = 1152u;
			// The note starts hidden, and Load decides later whether to open it.
			oNoteWindow.Hide();
			lEdited = false;
		}

		override public DBItem CreateDbItemFromId(int nId)
		{
			DBItem oReturn;
			// Ids from navigation always become StandardRoom objects in this window.
			oReturn = new StandardRoom(nId, oProject);
			return oReturn;
		}

		private void DrawToolbar(Project oProject, _Menu oMenu, int nReportType, bool lShowEquipmentButton)
		{
			_ToolbarWithIcons oToolbar = new _ToolbarWithIcons(__Usual.op_Implicit(oProject), 2);
			// The toolbar is attached to the menu and then read back from it into ToolBar.
			VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(Menu), "Toolbar", oToolbar);
			ToolBar = (Vulcan.VO.ToolBar)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(Menu), "Toolbar");
			oToolbar.AppendItemAID(1092, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
			oToolbar.AppendItemAID(1091, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
			oToolbar.AppendSeperator();
			oToolbar.AppendItemAID(1053, new Resource_IDT_DISC_BLUE(), oMenu);
			// The returned button index is kept so a dropdown can be attached to the copy button
			// later.
			int nButtonCopy = oToolbar.AppendItemParams("NA", Languages.Language.GetLang("LANG_COPY") + "...", "", new Resource_IDT_COPY(), 2, 2, 0, oMenu);
			oToolbar.AppendSeperator();
			oToolbar.AppendItemAID(1090, new Resource_IDT_PRINTER(), null);
			int nButtonView = oToolbar.AppendItemParams("NA", Languages.Language.GetLang("LANG_VIEW_OPTIONS"), "", new Resource_IDT_ROW(), 3, 2, 0, oMenu);
			oToolbar.AppendItemAID(1040, new Resource_IDT_LOG(), oMenu);
			oToolbar.AppendItemAID(1125, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);
			ContextMenu oContextMenu = new ContextMenu(new __Array(), __Usual.op_Implicit(oProject), 2, 2);
			oContextMenu.AddAIDAndRegister(1131, oMenu);
			oContextMenu.AddItemAndRegister(Languages.Language.GetLang("LANG_COPY_PART_OF_RFP_FROM"), "COPYPARTOFRFPFROM", 2, true, oMenu);
			oContextMenu.AddSeperator();
			oContextMenu.AddAIDAndRegister(1211, oMenu);
			((_DropDownToolBar)(oToolbar)).EnableButtonDropDown(nButtonCopy, oContextMenu, true);
			// The print options are the full report with pictures, the report limited to used
			// fields, an extra with equipment occurrences when nReportType is 5, and a last entry
			// that opens an options dialog. That makes four entries for type 5 and three for any
			// other type.
			List<JrxmlReportInfo> lOptions = new List<Torvoza.Galtenix.Classes.JrxmlReportInfo>();
			string cLang = "";
			cLang = Languages.Language.GetLang("LANG_RFP_REPORT0");
			lOptions.Add(new JrxmlReportInfo(nReportType, cLang, "&pictures=true"));
			cLang = Languages.Language.GetLang("LANG_RFP") + ", " + Languages.Language.GetLang("LANG_ONLY_USED_FIELDS");
			lOptions.Add(new JrxmlReportInfo(nReportType, cLang, "&rds-not-all-data=TRUE"));
			if (nReportType == 5)
			{
				cLang = Languages.Language.GetLang("LANG_RFP") + ", " + Languages.Language.GetLang("LANG_ONLY_USED_FIELDS") + ", " + Languages.Language.GetLang("LANG_WITH_EQUIPMENT");
				lOptions.Add(new JrxmlReportInfo(nReportType, cLang, "&rds-not-all-data=TRUE&occurrences=TRUE"));
			}
			cLang = Languages.Language.GetLang("LANG_RFP") + " - " + Languages.Language.GetLang("LANG_MORE_OPTIONS");
			JrxmlReportInfo oReport = new Torvoza.Galtenix.Classes.JrxmlReportInfo(nReportType, cLang);
			oReport.ShowOptionsDialog = true;
			lOptions.Add(oReport);
			// The equipment button appears only when the project has at least one equipment list
			// type and the caller asked for it.
			if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0 && lShowEquipmentButton)
			{
				int nEquipmentInRoomButton = oToolbar.AppendItemParams("EQUIPMENTINROOMBUTTON", Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), "", new Resource_IDT_CUBES_YELLOW(), 2, 2, 0, oMenu);
				RoomEquipmentMenu oEquipmentInRoomMenu = new RoomEquipmentMenu(oProject, 2);
				oEquipmentInRoomMenu.Rebuild(this, oMenu);
				// oContextMenu is reused here; the menu built earlier is already attached to the
				// copy button.
				oContextMenu = new ContextMenu(oEquipmentInRoomMenu, __Usual.op_Implicit(oProject), 2, 3);
				((_DropDownToolBar)(oToolbar)).EnableButtonDropDown(nEquipmentInRoomButton, oContextMenu, true);
			}
			((_DropDownToolBar)(oToolbar)).EnablePrintDropDown(1090, oMenu, lOptions, JrxmlReportInfo.GetCustomRDSTemplateReports(oProject), true);
			// The view button's dropdown is built from RfpViewFilterMenu, again reusing
			// oContextMenu.
			oContextMenu = new ContextMenu(new RfpViewFilterMenu(oProject, 2), __Usual.op_Implicit(oProject), 2, 3);
			((_DropDownToolBar)(oToolbar)).EnableButtonDropDown(nButtonView, oContextMenu, true);
			_DrawNextPrevMenus(2);
		}

		override public bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload)
		{
			bool lReturn = true;
			// oRoom is set before base.Load runs, so if loading fails it still refers to the item
			// that failed.
			oRoom = (AbstractRoom)oItem;
			lReturn = base.Load(oItem, lSavingFirst, lForceReload);
			if (!lReturn)
			{
				return false;
			}
			Caption = Languages.Language.GetLang("LANG_STANDARD_ROOM") + " " + oRoom.RoomFunctionNumber + " - " + oRoom.Name;
			UpdateInfo((StandardRoom)oRoom);
			// Pending note text is saved before the note window is loaded with the new room,
			// otherwise that text would be replaced.
			SaveNote();
			oNoteWindow.Load(oRoom, false);
			// Room rights above Limited make the window read-only and hide its save button.
			if (oProject.User.RoomRights > Domain.PermissionLevel.Limited)
			{
				SetReadOnly(true);
				oTabDialog.HideSaveButton();
			}
			else
			{
				SetReadOnly(false);
				oTabDialog.ShowSaveButton();
			}
			// OpenYellowNote runs when the note window's visibility disagrees with the note
			// content: a note exists but is hidden, or the note is empty but shown.
			if (!(VulcanRTFuncs.Functions.Empty(oRoom.Note)) && !(oNoteWindow.IsVisible()) || VulcanRTFuncs.Functions.Empty(oRoom.Note) && oNoteWindow.IsVisible())
			{
				OpenYellowNote();
			}
			// The flag is reset after loading so the window starts out unedited.
			lEdited = false;
			return lReturn;
		}

		[ClipperCallingConvention(new string[] { })]
		virtual public void SaveNote(params __Usual[] a)
		{
			// Only when the note save returns true is the owner sent NOTECHANGED, if it has that
			// method, and CurrentRoomCoreChanged published.
			if (oNoteWindow.Save())
			{
				if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "NOTECHANGED"))
				{
					VulcanRTFuncs.Functions.Send(Owner, new __Symbol("NOTECHANGED"));
				}
				Messenger.GlobalMessenger.Publish(new CurrentRoomCoreChanged());
			}
		}

		[ClipperCallingConvention(new string[] { })]
		override public bool Save(params __Usual[] a)
		{
			bool oReturn;
			string cMess = "";
			bool lContinueSave = true;
			bool lDataChanged = false;
			// The note is saved even in read-only mode because this call comes before the check.
			SaveNote();
			if (lIsReadOnly)
			{
				return false;
			}
			// A non-empty message means another user changed the data. If the user declines, the
			// forced reload discards the local edits and shows the stored data.
			cMess = oRoom.TabWindowUpdatedByOtherUser();
			if (!VulcanRTFuncs.Functions.Empty(cMess))
			{
				lContinueSave = global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_1") + " " + cMess + " " + Languages.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_2"), this);
				lDataChanged = true;
			}
			if (lDataChanged)
			{
				if (lContinueSave)
				{
					base.Save();
				}
				Load(oRoom, false, true);
			}
			else
			{
				base.Save();
			}
            // The result is true whenever the window is not read-only, whatever base.Save did.
            oRoom.GetLastChangedRFP();
			oInfoWindow.UpdateInfo(oRoom);
			oReturn = true;
			return oReturn;
		}

		[ClipperCallingConvention(new string[] { })]
		virtual public void ShowRFPLogWindow(params __Usual[] a)
		{
			oRoomManager.ShowRFPLog(oRoom);
		}

		/// <summary>
		/// This parameter hides the oRoom field inside the method.
		/// </summary>
		virtual public void UpdateInfo(StandardRoom oRoom)
		{
			oInfoWindow.Created = oRoom.Created;
			oInfoWindow.CreatedBy = oRoom.CreatedBy;
			oInfoWindow.ChangedBy = oRoom.RFPChangedBy;
			oInfoWindow.Changed = oRoom.RFPChanged;
			oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.Name;
		}
	}
}
