/*
 * Fills an inner menu held in oMenu with entries: bare action ids, separators, or new Action
 * objects built from a caption, a method symbol and permissions, optionally also registered on
 * another menu. AddItem and AddItemAndRegister both go through AddItemWithCargo, which takes the
 * next id from _NextMenuId, picks a plain or cargo-carrying HyperLabel and appends the Action.
 * oMenu must be set before any Add method runs, because each one uses it directly; Destroy
 * releases it before the base teardown.
 */
using Vulcan;
using HyperLabel = Vulcan.VO.HyperLabel;
using Action = Torvoza.Galtenix.Classes.Action;

public class ContextMenu : _Menu {
	public ContextMenu(params Vulcan.__Usual[] args) : base(args) { }
	protected _Menu	oMenu;
	protected int	nGroupPermission;
	public virtual void AddAID(int nAID){
		// The id is appended and enabled in one step, so the caller needs no separate enable call.
		oMenu.AppendItem(new __Usual[] { nAID });
		oMenu.EnableItem(new __Usual[] { nAID });
	}
	public virtual void AddSeperator(){
		// -1 is appended in place of an action id, which is how this code adds a separator.
		oMenu.AppendItem(new __Usual[] { -1 });
	}
	public virtual void AddAIDAndRegister(int nAID, _Menu oMenuToRegister){
		AddAID(nAID);
		oMenuToRegister.RegisterItemByAID(nAID);
	}
	public virtual int AddItem(string cMenuText, __Symbol sMethod, int nPermission, bool lEnableItem){
		int	nToReturn;
		Action	oAction = AddItemWithCargo(cMenuText, sMethod, nPermission, lEnableItem, __Usual._NIL);
		nToReturn = oAction.AID;
		return nToReturn;
	}
	public virtual int AddItemAndRegister(string cMenuText, __Symbol sMethod, int nPermission, bool lEnableItem, _Menu oMenuToRegister){
		int	nToReturn;
		Action	oAction = AddItemWithCargo(cMenuText, sMethod, nPermission, lEnableItem, __Usual._NIL);
		oMenuToRegister.RegisterItem(new __Usual[] { oAction.AID, oAction.HyperLabel });
		nToReturn = oAction.AID;
		return nToReturn;
	}
	public virtual Action AddItemWithCargo(string cMenuText, __Symbol sMethod, int nPermission, bool lEnableItem, __Usual uCargo) {
		Action		oAction;
		HyperLabel	oHyperLabel;
		int			nAID = _NextMenuId;
		// Without cargo a plain HyperLabel is built; otherwise a HyperLabelWithCargo keeps the
		// value on the item, as SearchDropDownMenu does with a saved search. The caption fills all
		// three text slots.
		if (VulcanRTFuncs.Functions.Empty(uCargo)){
			oHyperLabel = new HyperLabel(new __Usual[] { sMethod, cMenuText, cMenuText, cMenuText });
		}else{
			HyperLabelWithCargo oHyperLabelWithCargo = new HyperLabelWithCargo(new __Usual[] { sMethod, cMenuText, cMenuText, cMenuText });
			oHyperLabelWithCargo.Cargo = uCargo;
			oHyperLabel = oHyperLabelWithCargo;
		}
		// The item permission comes from the caller and the group permission from
		// nGroupPermission.
		oAction = new Action(new __Usual[] { nAID, 133, 0, "", nPermission, nGroupPermission, oHyperLabel });
		oMenu.AppendItem(new __Usual[] { __Usual.op_Implicit(oAction) });
		if (lEnableItem){
			oMenu.EnableItem(new __Usual[] { nAID });
		}
		return oAction;
	}
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override __Usual Destroy(params __Usual[] aArgs){
		// oMenu is nulled after destroying it, so a second Destroy call skips it and goes only to
		// the base.
		if (oMenu != null){
			oMenu.Destroy();
			oMenu = null;
		}
		__Usual uToReturn = base.Destroy();
		return uToReturn;
	}
	public override _Menu Menu {
		get{
			_Menu __tmp_ret = oMenu;
			return __tmp_ret;
		}
	}
}
