/*
 * Builds the window's menu and toolbar: fixed buttons, a deleted-rooms checkbox band, a
 * quick-search band, an Open drop-down listing the project's equipment list types, a find
 * drop-down and a print drop-down. One menu object is shared by the toolbar buttons, the context
 * menu entries and the print drop-down. The IFC button is added only when the project's EDM
 * connection can reconnect. The search drop-down receives whatever oManager holds at call time.
 */
using System.Collections.Generic;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class RoomItemListWindow : RoomListAndTabWindow
{
	protected RoomManager oManager;
	protected RoomViewWindow oRoomViewWindow;
	protected Vulcan.VO.CheckBox oShowDeletedRoomsCB;
	protected Vulcan.VO.CheckBox oShowIFCDataCB;
	protected Vulcan.VO.SingleLineEdit oQuickSearchSLE;
	protected bool lSuspendSelectionChanged;
	protected Torvoza.Galtenix.Classes.LevelItem oCurrentLevel;
	protected Torvoza.Galtenix.Classes.SearchViewWindowResult oCurrentoAdvancedSearch;
	protected bool lShowDeletedRooms;
	protected Torvoza.Galtenix.WCF.IDbToModelWcfClient oArchiCadLink;
	protected Torvoza.Galtenix.WCF.IDbToModelWcfClient oRevitLink;
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void _AddToolBar(params Vulcan.__Usual[] a)
	{
		// Overflow-checked arithmetic; the only arithmetic here is the shortcut counter.
		checked
		{
			Vo.ProjectLibrary._Menu menu = new Vo.ProjectLibrary._Menu(new Vulcan.__Usual[]
			{
				oProject, 
				888
			});
			// The same menu instance is also passed to the toolbar buttons, context menu
			// registrations and print drop-down below.
			base.Menu = menu;
			Vo.ProjectLibrary._ToolbarWithIcons toolbar = new Vo.ProjectLibrary._ToolbarWithIcons(new Vulcan.__Usual[]
			{
				oProject, 
				2
			});
			toolbar.AppendItemAID(1059, new Resource_IDT_ADD(new Vulcan.__Usual[0]), menu);
			// The Add button is shown but starts disabled.
			toolbar.DisableItem(new Vulcan.__Usual[]
			{
				1059
			});
			// The Open button's id is returned rather than fixed, so it is kept for attaching the
			// equipment-list drop-down later.
			int openItemId = toolbar.AppendItemParams(new Vulcan.__Symbol("OPEN"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OPEN") + "...", "", new Resource_IDT_FOLDER_OPEN(new Vulcan.__Usual[0]), 3, 2, 0, menu);
			toolbar.AppendItemAID(1090, new Resource_IDT_PRINTER(new Vulcan.__Usual[0]), null);
			Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager eDMConnectionManager = Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(oProject);
			// When CanReconnect is false, the toolbar has no 1370 button.
			if (eDMConnectionManager.CanReconnect())
			{
				toolbar.AppendItemAID(1370, new Resource_IDT_IFC(new Vulcan.__Usual[0]), menu);
			}
			base.ToolBar = toolbar;
			// The checkbox is given this window as owner, an id, a zero origin and a size, and is
			// then hosted in a toolbar band rather than placed directly.
			Vulcan.__Usual[] checkBoxArgs = new Vulcan.__Usual[4];
			checkBoxArgs[0] = Vulcan.__Usual.op_Implicit(this);
			checkBoxArgs[1] = 988;
			checkBoxArgs[2] = new Vulcan.VO.Point(new Vulcan.__Usual[]
			{
				0,
				0
			});
			checkBoxArgs[3] = new Vulcan.VO.Dimension(new Vulcan.__Usual[]
			{
				20,
				10
			});
			this.oShowDeletedRoomsCB = new Vulcan.VO.CheckBox(checkBoxArgs);

			toolbar.AddBand(new Vulcan.__Usual[]
			{
				new Vulcan.__Symbol("DELETEDROOMBAND"), 
				oShowDeletedRoomsCB, 
				-1, 
				20, 
				20, 
				Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_MARKED_ROOMS")
			});
			// The field is typed as a plain SingleLineEdit but holds a SearchSingleLineEdit
			// instance.
			this.oQuickSearchSLE = new Vo.ProjectLibrary.SearchSingleLineEdit(new Vulcan.__Usual[]
			{
				Vulcan.__Usual.op_Implicit(this), 
				777, 
				new Vulcan.VO.Point(new Vulcan.__Usual[]
				{
					0, 
					0
				}), 
				new Vulcan.VO.Dimension(new Vulcan.__Usual[]
				{
					20, 
					150
				})
			});
			this.oQuickSearchSLE.SetStyle(new Vulcan.__Usual[]
			{
				8388608u,
				false
			});
			this.oQuickSearchSLE.SetStyle(new Vulcan.__Usual[]
			{
				4096u,
				false
			});
			this.oQuickSearchSLE.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_ENTER_SEARCH_QUERY_PRESS_ENTER_ROOM");
			this.oQuickSearchSLE.SetCueBanner(new Vulcan.__Usual[]
			{
				Torvoza.Galtenix.Language.Language.GetLang("LANG_F3_BRINGS_YOU_HERE")
			});
			toolbar.AddBand(new Vulcan.__Usual[]
			{
				new Vulcan.__Symbol("SEARCHBAND"), 
				this.oQuickSearchSLE, 
				-1, 
				120, 
				20, 
				Torvoza.Galtenix.Language.Language.GetLang("LANG_QUICK_SEARCH")
			});
			// The context menu starts with three fixed ids; the equipment list entries are added
			// after them.
			Vo.ProjectLibrary.ContextMenu contextMenu_LIST_OF_EQUIPMENT_LISTS = new Vo.ProjectLibrary.ContextMenu(new Vulcan.__Usual[]
			{
				new Vulcan.__Array(new object[]
				{
					1041, 
					1027, 
					1166
				}), 
				oProject, 
				2, 
				3
			});
			int shortcutNumber = 1;
			string shortcut = "";
			// The shortcut text depends on position. The first type gets "\tCTRL+1, CTRL+RETURN",
			// and the third gets "\tCTRL+3". This only builds label text; no key binding is
			// created here.
			foreach (Domain.EquipmentListType equipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
			{
				if (shortcutNumber == 1)
				{
					shortcut = "\tCTRL+1, CTRL+RETURN";
				}
				else
				{
					shortcut = "\tCTRL+" + VulcanRTFuncs.Functions.AsString(shortcutNumber);
				}
				// Each entry carries its EquipmentListType as cargo under the OPENEQUIPMENTLIST
				// symbol. Its AID and HyperLabel are then registered on the shared menu.
				Torvoza.Galtenix.Classes.Action action = contextMenu_LIST_OF_EQUIPMENT_LISTS.AddItemWithCargo(equipmentListType.Name + shortcut, new Vulcan.__Symbol("OPENEQUIPMENTLIST"), 3, true, equipmentListType);
				menu.RegisterItem(new Vulcan.__Usual[]
				{
					action.AID,
					action.HyperLabel
				});
				shortcutNumber++;
			}
			// The three fixed context menu ids are registered after the equipment entries.
			menu.RegisterItemByAID(1041);
			menu.RegisterItemByAID(1027);
			menu.RegisterItemByAID(1166);
			toolbar.EnableButtonDropDown(openItemId, contextMenu_LIST_OF_EQUIPMENT_LISTS, true);
			toolbar.AppendItemAID(1292, new Resource_IDT_FIND(new Vulcan.__Usual[0]), menu);
			toolbar.EnableButtonDropDown(1292, new Vo.ProjectLibrary.SearchDropDownMenu(new Vulcan.__Usual[]
			{
				oProject, 
				2, 
				oManager, 
				menu
			}), false);
			// The print drop-down gets a single report entry, the room list with id 2, labelled
			// with a "(pdf)" suffix.
			List<Torvoza.Galtenix.Classes.JrxmlReportInfo> reportInfos = new List<Torvoza.Galtenix.Classes.JrxmlReportInfo>();
			reportInfos.Add(new Torvoza.Galtenix.Classes.JrxmlReportInfo(2, Torvoza.Galtenix.Language.Language.GetLang("LANG_REPORT_ROOM_LIST") + " (pdf)"));

			toolbar.EnablePrintDropDown(1090, menu, reportInfos, null, true);
		}
	}
}
