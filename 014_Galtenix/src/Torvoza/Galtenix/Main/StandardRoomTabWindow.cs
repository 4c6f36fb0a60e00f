namespace Torvoza.Galtenix.Main{
	using Language = Torvoza.Galtenix.Language.Language;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class StandardRoomTabWindow : ChildAppWindow {
	protected Project oProject;
	protected MyTabControl oTB;
	protected StandardRoomCoreWindow oRoomCore;
	protected RoomItemListWindow oDepRFPRoom;
	protected DependentEquipmentListWindow oDepEquipmentRoom;
	protected DependentRoomSurfaceTreatmentListWindow oDepRoomSurfaceTreatmentRoom;
	protected StandardRoom oRoom;

	/// <summary>
	/// Clears the NOROOMS status field before the current tab gets the new room, so a count from an
	/// earlier list is not left showing.
	/// </summary>
	public override void ChangeRoom(StandardRoom oRoom) {
		this.oRoom = oRoom;	

		if (!VulcanRTFuncs.Functions.Empty(this.Owner) && !VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "StatusBar"))) {
			VulcanRTFuncs.Functions.__InternalSend(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "StatusBar"), "SetText", new __Usual[] {" ", new __Symbol("NOROOMS")});
		}

		// Only a tab page that has a ChangeRoom method is told about the new room; other pages
		// keep their old one.
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)) && !VulcanRTFuncs.Functions.Empty(oTB) && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(oTB.CurrentPage), "CHANGEROOM")) {
			VulcanRTFuncs.Functions.Send(new __Usual[] {oTB.CurrentPage, new __Symbol("CHANGEROOM"), __Usual.op_Implicit(oRoom)});
		}
	}

	public override void GenerateStatusBarInfo(SQLQuery oQuery, ListWindowCommon oCaller) {
		// Writes the query's row count, e.g. "12 " plus the rooms text, into the NOROOMS field.
		// The owner must have a StatusBar, because unlike ChangeRoom there is no empty check.
		VulcanRTFuncs.Functions.__InternalSend(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "StatusBar"), "SetText", new __Usual[] {VulcanRTFuncs.Functions.AsString(oQuery.RowCount) + " " + Language.GetLang("LANG_ROOMS"), new __Symbol("NOROOMS")});
	}

	public virtual bool HasChanged {
		get {
			// Only the core tab counts as unsaved changes; edits on the dependent tabs are not
			// part of this flag.
			bool ret = this.oRoomCore.HasChanged;
			return ret;
		}
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute("oE")]
	public override __Usual QueryClose(params __Usual[] a) {
		__Usual ret, oE = __Usual._NIL;

		if ((a != null) && (a.Length > 0)) {
			oE = a[0];
		}


		// The core window is asked only when the base allows closing, because && short-circuits.
		ret = (__Usual)((bool)base.QueryClose(oE) && (bool)this.oRoomCore.QueryClose(oE));
		return ret;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute("s", "oRoom")]
	public override __Usual Notify(params __Usual[] a) {
		__Usual ret, s = __Usual._NIL, oRoom = __Usual._NIL;

		if ((a != null) && (a.Length > 0)) {
			s = a[0];
			if (a.Length > 1) {oRoom = a[1];}
		}

		VulcanRTFuncs.Functions.__InternalSend(this.Owner, "Notify", new __Usual[] {s, oRoom});
		ret = __Usual._NIL;
		return ret;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute()]
	public virtual void ReloadRoomCore(params __Usual[] a) {
		this.oRoomCore.Reload();
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute("oCNE")]
	public override __Usual TabSelect(params __Usual[] a) {
		__Usual ret, oCNE = __Usual._NIL;

		if ((a != null) && (a.Length > 0)) {
			oCNE = a[0];
		}

		// Switching tabs resends the current room so the newly shown page loads it.
		this.ChangeRoom(this.oRoom);

		ret = __Usual._NIL;
		return ret;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute()]
	public virtual void Save(params __Usual[] a) {
		// Saves only the core tab.
		this.oRoomCore.Save();
	}

}
}
