/*
 * Lets the user browse standard room templates, copy them, delete them, open them for editing and
 * import or export them as IFC. Actions come from menus, double clicks and keys, and most are
 * forwarded to the owner or parent window. Copying and deleting are allowed only when the user's
 * RoomRights is 1. RefreshListView reloads the list through the base class and then reselects the
 * previously selected room, so it runs after each copy and each import.
 */
namespace Torvoza.Galtenix.Main{
	using Language = Torvoza.Galtenix.Language.Language;
using System;

using System.Linq;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Domain;

[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
public class StandardRoomSelectorWindow : AbstractStandardRoomSelectorWindow {
	public StandardRoomSelectorWindow() { }
	public StandardRoomSelectorWindow(__Usual oOwner, Project oProject, __Usual uArg) : base(oOwner, oProject, uArg) { }

	public virtual bool CopyRoomTemplate() {
		bool ret = false;

		// Nothing happens unless a room is selected and RoomRights is exactly 1, and the method
		// then returns false without any message.
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oSelectedStandardRoom)) && (int)this.oProject.User.RoomRights == 1) {
			// An EquipmentRights value above 2 blocks copying before the count dialog opens.
			if ((int)this.oProject.User.EquipmentRights > 2) {
				global::System.Windows.MessageBox.Show(string.Format(Language.GetLang("LANG_UNABLE_TO_COPY_ROOM_TEMPLATE_EQUIPMENT_LIST"), this.oSelectedStandardRoom.Name), Language.GetLang("LANG_COPY_ROOM_TEMPLATE"), global::System.Windows.MessageBoxButton.OK, global::System.Windows.MessageBoxImage.Hand);
				return false;
			}

			// The dialog has one integer field for the number of copies, prefilled with "1".
			DynamicGUIDialog oDialog = new DynamicGUIDialog(
				this,
				1,
				Language.GetLang("LANG_COPY_ROOM_TEMPLATE"),
				new __Array(new __Usual[] {Language.GetLang("LANG_COUNT")}),
				new __Array(new __Usual[] {"I"}),
				new __Array(new __Usual[] {"1"})
			);

			oDialog.Show(3);
			if (oDialog.Result == 1) {

				// With a count of 0 or less the loop never runs, but the list is still refreshed.
				int i = 1;
				int nCount = (int)oDialog.Values.__GetElement(0);

				while (i <= nCount) {
					// Each pass makes one copy, and the first failure ends the loop.
					if (!this.CopyRoomTemplate(this.oSelectedStandardRoom.ID)) {
						if (nCount == 1) {
							global::System.Windows.MessageBox.Show(string.Format(Language.GetLang("LANG_COPY_ROOM_TEMPLATE_FAILED"), this.oSelectedStandardRoom.Name), Language.GetLang("LANG_COPY_ROOM_TEMPLATE"), global::System.Windows.MessageBoxButton.OK, global::System.Windows.MessageBoxImage.Hand);
						} else {
							// The message reports how many copies were made before the failure.
							// For example, with nCount 5 and a failure at i = 3, it shows 2 of 5.
							global::System.Windows.MessageBox.Show(string.Format(Language.GetLang("LANG_COPY_MULTIPLE_ROOM_TEMPLATE_FAILED"), this.oSelectedStandardRoom.Name, i - 1, nCount), Language.GetLang("LANG_COPY_ROOM_TEMPLATE"), global::System.Windows.MessageBoxButton.OK, global::System.Windows.MessageBoxImage.Hand);
						}
						ret = false;
						break;
					}
					++i;
				}

				this.RefreshListView();
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns false when the ID is empty. Otherwise it runs the database function
	/// copy_standard_room once, closes the query whether or not it worked, and reports the query's
	/// Success.
	/// </summary>
	private bool CopyRoomTemplate(int nFromRoomID) {
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)nFromRoomID))) {
			return false;
		} else {

			bool success = true;
			SQLQuery oQ = new SQLQuery(this.oProject.Connection, "SELECT copy_standard_room(?)", new Vulcan.__Array(new Vulcan.__Usual[] {this.oSelectedStandardRoom.ID}), false);
			if (!oQ.Success) {success = false;}
			oQ.Close();

			return success;
		}
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute("oEvent")]
	public override __Usual MenuCommand(params __Usual[] a) {
		__Usual ret, onEvent = __Usual._NIL;

		if ((a != null) && (a.Length > 0)) {
			onEvent = a[0];
		}

		// Handles menu items with an ID above 2048 that carry a HyperLabel. The label's Cargo is
		// taken as an equipment list type and passed to the parent's quantity window. The event
		// then still goes to the base handler.
		if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(onEvent), "ItemId") > 2048 && !VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(onEvent), "HyperLabel"))) {
			VulcanRTFuncs.Functions.__InternalSend(this.oParent, "OpenRoomArticleQuantityWindow", new __Usual[] {__Usual.op_Implicit((Domain.EquipmentListType)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(onEvent), "HyperLabel")), "Cargo")))});
		}

		ret = base.MenuCommand(onEvent);
		return ret;
	}
		
	public override string TemplateType {
		get {
			string ret = "";
			return ret;
		}
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute()]
	public override void RefreshListView(params __Usual[] a) {
		// The base reload replaces aItems, so the selection is restored by matching room IDs
		// rather than by keeping the old object.
		base.RefreshListView();
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oSelectedStandardRoom))) {
			return;
		}

		StandardRoom room;
		// The loop counts from 1 while __GetElement indexes from 0, hence the i - 1.
		for (int i = 1; i <= this.aItems.Count; ++i) {
			room = (StandardRoom) __Usual.ToObject(this.aItems.__GetElement(i - 1));
			if (room.ID == this.oSelectedStandardRoom.ID) {
				SelectDbRecord(room);
				break;
			}
		}

	}

	[Vulcan.Internal.ClipperCallingConventionAttribute()]
	public override void Delete(params __Usual[] a) {
		// When the owner offers RemoveStandardRoomFromGroup, the selected room is removed from its
		// group instead of being deleted through the base class.
		if ((int)this.oProject.User.RoomRights == 1) {
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "REMOVESTANDARDROOMFROMGROUP")) {
				VulcanRTFuncs.Functions.__InternalSend(this.Owner, "RemoveStandardRoomFromGroup", new __Usual[] {__Usual.op_Implicit((StandardRoom) this.GetSelectedDBRecord())});
			} else {
				base.Delete();
			}
		}
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute("oListViewMouseEvent")]
	public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a) {
		__Usual ret, oListViewMouseEvent = __Usual._NIL;

		if (a != null && a.Length > 0) {
			oListViewMouseEvent = a[0];
		}

		// Opens the owner's RFP editor only when a record is selected and the owner has an EditRFP
		// method. The return value is always NIL.
		if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)(this.GetSelectedDBRecord()))) && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "EDITRFP")) {
			VulcanRTFuncs.Functions.__InternalSend(this.Owner, "EditRFP", new __Usual[0]);
		}

		ret = __Usual._NIL;
		return ret;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute("oListView")]
	public override __Usual OnReturnKeyDown(params __Usual[] a) {
		__Usual ret, oListView = __Usual._NIL;

		if (a != null && a.Length > 0) {
			oListView = a[0];
		}

		// GetKeyState is negative while a key is held. Here 17 and 16 are the Win32 codes for Ctrl
		// and Shift, so Ctrl+Shift+Enter edits the surface treatment.
		if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0 && VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0) {
			VulcanRTFuncs.Functions.__InternalSend(this.Owner, "EditRoomSurfaceTreatment", new __Usual[0]);
		} else if ((VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0)) {
			// Ctrl+Enter opens the first equipment list type, and does nothing when no list types
			// are configured.
			if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0) {
				VulcanRTFuncs.Functions.__InternalSend(this.Owner, "OpenRoomArticleQuantityWindow", new __Usual[] {Vulcan.__Usual.op_Implicit(oProject.RoomPreferencesManager.EquipmentListTypes[0])});
            }
		} else {
			base.OnReturnKeyDown(oListView);
		}

		ret = __Usual._NIL;

		return ret;
	}

	private void IfcImport(__Array aFilePaths) {
		Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader oRoomReader = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader(__Usual.op_Implicit(this.oProject));
		// The reader receives this window so it can work with the list during import. The refresh
		// then shows the newly imported rooms.
		oRoomReader.ImportSpaceTypes(aFilePaths, this);
		RefreshListView();
	}

	public virtual void IfcExport() {
		SaveAsDialog oFileDialog = new SaveAsDialog(__Usual.op_Implicit(this), "");
		oFileDialog.DefExt = "IFC";
		// Filter index 1 is STEP P21, and indexes 2 and 3 are both IFC XML.
		oFileDialog.SetFilter(new __Usual[] {new __Array(new __Usual[] {"*.ifc", "*.XML;*.IFCXML"}), new __Array(new __Usual[] {"IFC STEP P21", "IFC XML", "IFC XML"}), 1});

		if (oFileDialog.Show()) {
			this.Pointer = new Vulcan.VO.Pointer(5);
			Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter oRoomWriter = new Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter(this.oProject);
			// Exports every selected record. The last argument is true for either XML filter and
			// false for STEP.
			oRoomWriter.ExportSpaceTypes(this.GetSelectedDBRecords(), (String) oFileDialog.FileName, oFileDialog.FilterIndex != 1);
			this.Pointer = new Vulcan.VO.Pointer(6);
		}
	}

	public virtual void IfcImportMenu() {
		
		OpenDialog oFileDialog = new IfcOpenDialog(this);
		oFileDialog.Show();
		if (VulcanRTFuncs.Functions.Empty(oFileDialog.FileName)) {
			return;
		}

		__Array paths;
		// FileName is a single string when one file is picked and an array when several are, so a
		// single name is wrapped in a one-element array.
		if(VulcanRTFuncs.Functions.IsString(oFileDialog.FileName)) {
			paths = new __Array(new __Usual[] {oFileDialog.FileName});
		}else {
			paths = (__Array)oFileDialog.FileName; 
		}

		this.IfcImport (paths);
	}


	[Vulcan.Internal.ClipperCallingConventionAttribute("oME")]
	public override __Usual MenuInit(params __Usual[] a) {
		__Usual ret, oME = __Usual._NIL;

		if ((a != null) && (a.Length > 0)) {
			oME = a[0];
		}

		// Only StandardRoomSubMenu is adjusted, and any other menu passes through untouched.
		_Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));

        if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "STANDARDROOMSUBMENU")) {
			StandardRoomSubMenu oSubMenu = (StandardRoomSubMenu) oMenu;

			// Record-specific items and the submenu's list-type items follow whether a record is
			// selected. The three items after this block are always enabled.
			if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(this.GetSelectedDBRecord()))) {
				oMenu.EnableItem(1027);
				oMenu.EnableItem(1095);
				oMenu.EnableItem(1166);
				oMenu.EnableItem(1043);
				oMenu.EnableItem(1377);
				oMenu.EnableItem(1310);
				oMenu.EnableItem(1055);
				oSubMenu.EnableListTypeItems();
				oMenu.EnableItem(1386);
			} else {
				oMenu.DisableItem(1027);
				oMenu.DisableItem(1095);
				oMenu.DisableItem(1166);
				oMenu.DisableItem(1043);
				oMenu.DisableItem(1377);
				oMenu.DisableItem(1055);
				oMenu.EnableItem(1055);
				oMenu.DisableItem(1386);
				oSubMenu.DisableListTypeItems();
			} 

			oMenu.EnableItem(1065);
			oMenu.EnableItem(1345);
			oMenu.EnableItem(1090);
		}

		ret = __Usual._NIL;

		return ret;
	}
		
	public override int GetImageIndex(DBRecord oItem) {
		// Non-room records get image 0, rooms without a note get 1, and rooms with a note get 2.
		if (!VulcanRTFuncs.Functions.IsInstanceOf(oItem, "STANDARDROOM")) {
			return 0;
		} else {
			StandardRoom oRoom = (StandardRoom)oItem;
			return (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oRoom.Note))) ? 1 : 2;
		}
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute("oCon", "wKeyCode")]
	public override void OnKeyDown(params __Usual[] a) {
		__Usual oCon = __Usual._NIL, wKeyCode = __Usual._NIL;

		if ((a != null) && (a.Length > 0)) {
			oCon = a[0];
			if (a.Length > 1) {wKeyCode = a[1];}
		}

		// Ctrl plus a key code from 49 to 58 picks a list type by number. For example, code 51
		// gives t = 3, which opens EquipmentListTypes[2] when at least 3 list types exist.
		if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0 && wKeyCode >= 49 && wKeyCode <= 58) {
			int t = (int)(wKeyCode - 48);
			if (!(this.oProject.RoomPreferencesManager.EquipmentListTypes.Count < t)) {
				VulcanRTFuncs.Functions.__InternalSend(this.Owner, "OpenRoomArticleQuantityWindow", new __Usual[] {Vulcan.__Usual.op_Implicit(oProject.RoomPreferencesManager.EquipmentListTypes[t - 1])});
			}
		}

		// The key is always passed on to the base class, even after a shortcut was handled.
		__Usual[] s = new __Usual[2] { oCon, wKeyCode };
		base.OnKeyDown(s);
	}

}
}
