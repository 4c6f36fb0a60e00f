/*
 * Builds saved-search entries again on each call. Build deletes the items added by the previous
 * call, whose ids are kept in aAddedAIDS. It then adds one item per saved search from oManager,
 * with the SAVEDSEARCH symbol, permission 3 and the search object as cargo, registers each on
 * oMenuToRegisterWith and records its id.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Action = Torvoza.Galtenix.Classes.Action;

public class SearchDropDownMenu : ContextMenu {
	protected Manager	oManager;
	protected __Array		aAddedAIDS;
	protected _Menu		oMenuToRegisterWith;
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void Build(params __Usual[] aArgs){
		uint nCount = VulcanRTFuncs.Functions.ALen(aAddedAIDS);
		for (uint i = 1; i <= nCount; i++) {
			oMenu.DeleteItem(new __Usual[] { aAddedAIDS.__GetElement((int)i - 1) });
		}

		// The list is reset before adding, so it only ever holds ids from the latest build.
		aAddedAIDS = new __Array(new __Usual[0]);
		__Array	aSavedSearches = oManager.SavedSearches;
		nCount = VulcanRTFuncs.Functions.ALen(aSavedSearches);
		for (uint i = 1; i <= nCount; i++) {
			SearchViewWindowResult	oSavedSearch;
			oSavedSearch = (SearchViewWindowResult)__Usual.ToObject(aSavedSearches.__GetElement((int)i - 1));
			Action oAction = this.AddItemWithCargo(((DBRecord)oSavedSearch).Name, new __Symbol("SAVEDSEARCH"), 3, true, __Usual.op_Implicit(oSavedSearch));
			oMenuToRegisterWith.RegisterItem(new __Usual[] { oAction.AID, oAction.HyperLabel });
			VulcanRTFuncs.Functions.AAdd(aAddedAIDS, oAction.AID);
		}
	}
}
