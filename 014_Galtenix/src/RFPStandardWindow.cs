/*
 * Shows and edits one standard room's RFP in a tabbed window with a toolbar, a yellow note panel
 * and an info panel. The constructor builds the menu, the toolbar and the tabs. Every later
 * display goes through Load, which stores the item in oRoom before delegating, then sets the
 * caption, the info panel, the note and read-only mode from the user's room rights. Save, the
 * three copy commands and Load share oRoom and oNoteWindow. Pending note edits are saved before
 * anything else happens, and copies and save conflicts end in a forced reload.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Array = Vulcan.__Array;

public class RFPStandardWindow : RoomDynamicTabWindow
{
	/// <summary>
	/// Does nothing while oRoom is empty. Otherwise the room manager copies the RFP onto oRoom,
	/// GetLastChangedRFP is called, and Load runs with lSavingFirst false and lForceReload true so
	/// the tabs are read again.
	/// </summary>
	[ClipperCallingConvention(new string[0])]
	public virtual void CopyRFPFrom(params Usual[] a)
	{
		if (!Functions.Empty(__Usual.op_Implicit(oRoom)))
		{
			oRoomManager.CopyRFPFromStd(oRoom);
			oRoom.GetLastChangedRFP();
			Load(oRoom, false, true);
		}
	}

	/// <summary>
	/// Works like CopyRFPFrom, except that the room manager's unique-room copy routine provides the
	/// data.
	/// </summary>
	[ClipperCallingConvention(new string[0])]
	public virtual void CopyRFPFromUnique(params Usual[] a)
	{
		if (!Functions.Empty(__Usual.op_Implicit(oRoom)))
		{
			oRoomManager.CopyRFPFromUnique(oRoom);
			oRoom.GetLastChangedRFP();
			Load(oRoom, false, true);
		}
	}

	/// <summary>
	/// Menu items with an ItemId above 2048 whose HyperLabel carries an EQUIPMENTLISTTYPE cargo
	/// open the article quantity window for oRoom and that list type. The event is passed to the
	/// base handler in every case.
	/// </summary>
	[ClipperCallingConvention(new string[]
	{
		"oEvent"
	})]
	public override Usual MenuCommand(params Usual[] a)
	{
		Usual oEvent = default;
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		if (Functions.IVarGet(Usual.ToObject(oEvent), "ItemId") > 2048)
		{
			HyperLabelWithCargo lHyperLabelWithCargo = (HyperLabelWithCargo)Usual.ToObject(Functions.IVarGet(Usual.ToObject(oEvent), "HyperLabel"));
			if (!Functions.Empty(lHyperLabelWithCargo) && Functions.IsInstanceOfUsual(lHyperLabelWithCargo.Cargo, "EQUIPMENTLISTTYPE"))
			{
				Domain.EquipmentListType oEquipmentListType = (Domain.EquipmentListType)Usual.ToObject(lHyperLabelWithCargo.Cargo);
				// Uses the project's RoomManager here, not the oRoomManager field that the copy
				// commands use.
				RoomManager lRoomManager = (RoomManager)(object)oProject.RoomManager;
				lRoomManager.OpenRoomArticleQuantityWindow(oRoom, null, oEquipmentListType, false);
			}
		}
		Usual result = base.MenuCommand(new Usual[]
		{
			oEvent
		});
		return result;
	}

	/// <summary>
	/// The copy button's context menu built in DrawToolbar reaches this method through the
	/// COPYPARTOFRFPFROM symbol. oRoom must be a StandardRoom because of the cast.
	/// </summary>
	public virtual void CopyPartOfRFPFrom()
	{
		if (!Functions.Empty(__Usual.op_Implicit(oRoom)))
		{
			oRoomManager.CopyPartOfRFPFromStdRoom((StandardRoom)(object)oRoom);
			oRoom.GetLastChangedRFP();
			Load(oRoom, false, true);
		}
	}

	/// <summary>
	/// The menu has to exist before DrawToolbar, because DrawToolbar stores the toolbar in the menu
	/// and reads it back from there. oFieldDataManager is assigned before DrawDynamicTabDialog
	/// runs.
	/// </summary>
	public RFPStandardWindow(Window oOwner, Project oProject, int nReportType, bool lShowEquipmentButton) : base(oOwner, __Usual.op_Implicit(oProject), true, true)
	{
		((ChildAppWindow)this).Menu = new ProgramMenu(oProject, 2);
		DrawToolbar(oProject, (_Menu)Usual.ToObject(((Window)this).Menu), nReportType, lShowEquipmentButton);
		oFieldDataManager = new StdRFPFieldDataManager(oProject);
		DrawDynamicTabDialog();
		lEdited = false;
	}

	[ClipperCallingConvention(new string[0])]
	public override void DrawDynamicTabDialog(params Usual[] a)
	{
		// The equipment tab is added only when EquipmentRights is below 4 and the
		// show-equipment-in-rfp preference is on. It is appended before the base adds its own
		// tabs.
		if ((int)oProject.User.EquipmentRights < 4 && ((ProjectBase)oProject).AppData.GetPreferenceValueAsLogic("show-equipment-in-rfp"))
		{
			oTabDialog.AppendTab(new StandardRoomEquipmentInRFPListWindow(oTabDialog, __Usual.op_Implicit(oProject), false), Language.GetLang("LANG_EQUIPMENT"));
		}
		base.DrawDynamicTabDialog();
		// The note panel sits 5 from the left and 70 above the canvas bottom, and is canvas width
		// minus 10 wide and 60 high. For example, a 600x400 canvas gives position (5,330) and size
		// 590x60. The panel starts hidden, and Load decides whether to open it.
		oNoteWindow = new RoomYellowNoteWindow(new Usual[]
		{
			oTabDialog,
			new Point(5, Functions.IVarGet(Usual.ToObject(((Window)oTabDialog).CanvasArea), "Height") - 70),
			new Dimension(Functions.IVarGet(Usual.ToObject(((Window)oTabDialog).CanvasArea), "Width") - 10, 60)
		});
		((Window)oNoteWindow).OwnerAlignment = 1152u;
		((Window)oNoteWindow).Hide();
		lEdited = false;
	}

	[ClipperCallingConvention(new string[]
	{
		"l"
	})]
	public override Usual EndWindow(params Usual[] a)
	{
		Usual uValue = default;
		if (a != null && a.Length > 0)
		{
			uValue = a[0];
		}
		// The owner hears about the close through ENDWINDOWPARENT only if it has that method, and
		// before the base closes the window.
		if (Functions.IsMethod(Usual.ToObject(Owner), "ENDWINDOWPARENT"))
		{
			Functions.Send(Owner, new Symbol("ENDWINDOWPARENT"));
		}
		Usual result = base.EndWindow(new Usual[]
		{
			uValue
		});
		return result;
	}

	public override DBItem CreateDbItemFromId(int nId)
	{
		return new StandardRoom(nId, oProject);
	}

	/// <summary>
	/// The toolbar is stored in the menu's Toolbar and then read back into ToolBar. The copy button
	/// gets a drop-down, the print button gets a list of report choices, and the view button gets a
	/// filter menu. An equipment button is added only when equipment list types exist and
	/// lShowEquipmentButton is true.
	/// </summary>
	private void DrawToolbar(Project oProject, _Menu oMenu, int nReportType, bool lShowEquipmentButton)
	{
		_ToolbarWithIcons lToolbar = new _ToolbarWithIcons(__Usual.op_Implicit(oProject), 2);
		Functions.IVarPut(Usual.ToObject(((Window)this).Menu), "Toolbar", lToolbar);
		((SplitWindow)this).ToolBar = (Vulcan.VO.ToolBar)Functions.IVarGet(Usual.ToObject(((Window)this).Menu), "Toolbar");
		lToolbar.AppendItemAID(1092, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
		lToolbar.AppendItemAID(1091, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
		lToolbar.AppendSeperator();
		lToolbar.AppendItemAID(1053, new Resource_IDT_DISC_BLUE(), oMenu);
		// nCopyButton keeps the id that AppendItemParams returns, so the drop-down can be attached
		// to this button later.
		int nCopyButton = lToolbar.AppendItemParams(new Symbol("NA"), Language.GetLang("LANG_COPY") + "...", "", new Resource_IDT_COPY(), 2, 2, 0, oMenu);
		lToolbar.AppendSeperator();
		lToolbar.AppendItemAID(1090, new Resource_IDT_PRINTER(), null);
		int nViewButton = lToolbar.AppendItemParams(new Symbol("NA"), Language.GetLang("LANG_VIEW_OPTIONS"), "", new Resource_IDT_ROW(), 3, 2, 0, oMenu);
		lToolbar.AppendItemAID(1040, new Resource_IDT_LOG(), oMenu);
		lToolbar.AppendItemAID(1125, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);
		ContextMenu lContextMenu = new ContextMenu(new Usual[4]
		{
			new Array(),
			__Usual.op_Implicit(oProject),
			2,
			2
		});
		lContextMenu.AddAIDAndRegister(1131, oMenu);
		lContextMenu.AddItemAndRegister(Language.GetLang("LANG_COPY_PART_OF_RFP_FROM"), new Symbol("COPYPARTOFRFPFROM"), 2, true, oMenu);
		lContextMenu.AddSeperator();
		lContextMenu.AddAIDAndRegister(1211, oMenu);
		((_DropDownToolBar)lToolbar).EnableButtonDropDown(nCopyButton, lContextMenu, true);
		// Report choices depend on nReportType. Type 5 gives four entries: pictures, used fields
		// only, used fields with equipment, and the options dialog. Any other type gives three,
		// without the equipment one.
		System.Collections.Generic.List<JrxmlReportInfo> lJrxmlReportInfo = new System.Collections.Generic.List<JrxmlReportInfo>();
		string lText = "";
		lText = Language.GetLang("LANG_RFP_REPORT0");
		lJrxmlReportInfo.Add(new JrxmlReportInfo(nReportType, lText, "&pictures=true"));
		lText = Language.GetLang("LANG_RFP") + ", " + Language.GetLang("LANG_ONLY_USED_FIELDS");
		lJrxmlReportInfo.Add(new JrxmlReportInfo(nReportType, lText, "&rds-not-all-data=TRUE"));
		if (nReportType == 5)
		{
			lText = Language.GetLang("LANG_RFP") + ", " + Language.GetLang("LANG_ONLY_USED_FIELDS") + ", " + Language.GetLang("LANG_WITH_EQUIPMENT");
			lJrxmlReportInfo.Add(new JrxmlReportInfo(nReportType, lText, "&rds-not-all-data=TRUE&occurrences=TRUE"));
		}
		lText = Language.GetLang("LANG_RFP") + " - " + Language.GetLang("LANG_MORE_OPTIONS");
		JrxmlReportInfo item = new JrxmlReportInfo(nReportType, lText)
		{
			ShowOptionsDialog = true
		};
		lJrxmlReportInfo.Add(item);
		if (this.oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0 && lShowEquipmentButton)
		{
			int nEquipmentButton = lToolbar.AppendItemParams(new Symbol("EQUIPMENTINROOMBUTTON"), Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), "", new Resource_IDT_CUBES_YELLOW(), 2, 2, 0, oMenu);
			RoomEquipmentMenu lModificationMenu = new RoomEquipmentMenu(oProject, 2);
			lModificationMenu.Rebuild(this, oMenu);
			lContextMenu = new ContextMenu(lModificationMenu, __Usual.op_Implicit(oProject), 2, 3);
			((_DropDownToolBar)lToolbar).EnableButtonDropDown(nEquipmentButton, lContextMenu, true);
		}
		((_DropDownToolBar)lToolbar).EnablePrintDropDown(1090, oMenu, lJrxmlReportInfo, JrxmlReportInfo.GetCustomRDSTemplateReports(this.oProject), true);
		// lContextMenu is reassigned for each drop-down, so every button keeps its own menu
		// instance.
		lContextMenu = new ContextMenu(new RfpViewFilterMenu(oProject, 2), __Usual.op_Implicit(oProject), 2, 3);
		((_DropDownToolBar)lToolbar).EnableButtonDropDown(nViewButton, lContextMenu, true);
		_DrawNextPrevMenus(2);
	}

	/// <summary>
	/// The owner is notified only when oNoteWindow.Save() returns true. NOTECHANGED is preferred,
	/// NOTIFY with CURRENTROOMCORECHANGED is the fallback, and nothing is sent if the owner has
	/// neither method.
	/// </summary>
	[ClipperCallingConvention(new string[0])]
	public virtual void SaveNote(params Usual[] a)
	{
		if ((bool)oNoteWindow.Save())
		{
			if (Functions.IsMethod(Usual.ToObject(Owner), "NOTECHANGED"))
			{
				Functions.Send(Owner, new Symbol("NOTECHANGED"));
			}
			else if (Functions.IsMethod(Usual.ToObject(Owner), "NOTIFY"))
			{
				Functions.Send(Owner, new Symbol("NOTIFY"), new Symbol("CURRENTROOMCORECHANGED"));
			}
		}
	}

	/// <summary>
	/// The note is saved even in read-only mode, but the method then returns false. Otherwise it
	/// returns true whether or not base.Save ran.
	/// </summary>
	[ClipperCallingConvention(new string[0])]
	public override bool Save(params Usual[] a)
	{
		bool result = false;
		SaveNote();
		if (lIsReadOnly)
		{
			return result;
		}
		string cChangedBy = oRoom.TabWindowUpdatedByOtherUser();
		bool lContinue = true;
		bool lAsked = false;
		// A non-empty cChangedBy means another user changed the data, so the user is asked first.
		// Answering no skips base.Save, but the forced Load still runs.
		if (!Functions.Empty(cChangedBy))
		{
			lContinue = Library.Functions.YesNoBox(Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_1") + " " + cChangedBy + " " + Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_2"), this);
			lAsked = true;
		}
		if (lAsked)
		{
			if (lContinue)
			{
				base.Save();
			}
			Load(oRoom, false, true);
		}
		else
		{
			base.Save();
		}
		oRoom.GetLastChangedRFP();
		oInfoWindow.UpdateInfo(oRoom);
		return true;
	}

	[ClipperCallingConvention(new string[0])]
	public virtual void ShowRFPLogWindow(params Usual[] a)
	{
		oRoomManager.ShowRFPLog(oRoom);
	}

	/// <summary>
	/// oRoom is set before base.Load, so it points at oItem even when base.Load returns false.
	/// </summary>
	public override bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload)
	{
		oRoom = (AbstractRoom)(object)oItem;
		if (!base.Load(oItem, lSavingFirst, lForceReload))
		{
			return false;
		}
		// For example, RoomFunctionNumber 1.02 and Name Office give the LANG_STANDARD_ROOM text
		// followed by "1.02 - Office".
		Caption = Language.GetLang("LANG_STANDARD_ROOM") + " " + oRoom.RoomFunctionNumber + " - " + ((DBRecord)(object)oRoom).Name;
		UpdateInfo((StandardRoom)(object)oRoom);
		// Saves any note edits for the previous room before oNoteWindow loads the new room's note.
		SaveNote();
		oNoteWindow.Load(oRoom, false);
		// RoomRights above 2 make the window read-only and hide the save button.
		if ((int)Project.User.RoomRights > 2)
		{
			SetReadOnly(true);
			oTabDialog.HideSaveButton();
		}
		else
		{
			SetReadOnly(false);
			oTabDialog.ShowSaveButton();
		}
		// OpenYellowNote is called whenever the panel's visibility does not match whether the room
		// has a note.
		if ((!Functions.Empty(oRoom.Note) && !((Window)(object)oNoteWindow).IsVisible()) || (Functions.Empty(oRoom.Note) && (bool)((Window)(object)oNoteWindow).IsVisible()))
		{
			OpenYellowNote();
		}
		lEdited = false;
		return true;
	}

	/// <summary>
	/// Fills the info panel from the RFP-specific RFPChanged and RFPChangedBy, not from any
	/// record-wide change fields. The parameter hides the oRoom field.
	/// </summary>
	public virtual void UpdateInfo(StandardRoom oRoom)
	{
		oInfoWindow.Created = ((DBItem)oRoom).Created;
		oInfoWindow.CreatedBy = ((DBItem)oRoom).CreatedBy;
		oInfoWindow.ChangedBy = ((AbstractRoom)(object)oRoom).RFPChangedBy;
		oInfoWindow.Changed = ((AbstractRoom)(object)oRoom).RFPChanged;
		oInfoWindow.Description = ((AbstractRoom)(object)oRoom).RoomFunctionNumber + " - " + ((DBRecord)(object)oRoom).Name;
	}
}
