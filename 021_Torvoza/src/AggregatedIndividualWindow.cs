/*
 * Lists accumulated purchase occurrences and lets the user create or remove the individuals of the
 * selected row's offered article from a context menu. The constructor builds that menu and keeps
 * both item IDs in fields. MenuInit later uses those IDs to enable the two items only when exactly
 * one row is selected. GenerateIndividuals and RemoveIndividuals each take the selected record and
 * ask for confirmation. They then act on its Item cast to OfferedArticle, for the window's oItem,
 * and refresh the list.
 */
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
public class AggregatedIndividualWindow : PurchaseArticleOccurrenceWindow {
/// <summary>
/// Menu item ID returned by AddItem in the constructor; MenuInit enables or disables the item by
/// this value.
/// </summary>
protected System.Int32 nGenerateMenuId;
/// <summary>
/// ID of the remove item, kept the same way as nGenerateMenuId.
/// </summary>
protected System.Int32 nRemoveMenuId;

/// <summary>
/// Overridden with an empty body, so a delete request in this window changes nothing.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new System.String[] { })]
public override void Delete(params Vulcan.__Usual[] __clipParams) {
}

[Vulcan.Internal.ClipperCallingConvention(new System.String[] { })]
public virtual void GenerateIndividuals(params Vulcan.__Usual[] __clipParams) {
unchecked {
Torvoza.Galtenix.Classes.OfferedArticle oa;
Torvoza.Galtenix.Classes.PurchaseOccurrenceAccumulated poa;
System.Int32 hasItem;
// The selection is cast to PurchaseOccurrenceAccumulated; with no selection Empty is true and the
// method ends without asking.
poa = (Torvoza.Galtenix.Classes.PurchaseOccurrenceAccumulated)(object)this.GetSelectedDBRecord();
if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)poa))) {
hasItem = 1;
} else {
hasItem = 0;
}
if (hasItem != 0) {
if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_INDIVIDUAL"), Languages.Language.GetLang("LANG_GENERATE_INDIVIDUAL"), this)) {
// The offered article is the occurrence's Item; individuals are created for the window's oItem
// taken as a LevelItem, and Refresh then redraws the list.
oa = (Torvoza.Galtenix.Classes.OfferedArticle)(object)((Torvoza.Galtenix.Classes.Occurrence)poa).Item;
oa.CreateIndividuals((Torvoza.Galtenix.Classes.LevelItem)(object)oItem);
this.Refresh();
}
}
}
}

/// <summary>
/// Always returns 0, whatever record is passed.
/// </summary>
public override System.Int32 GetOverlayImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem) {
unchecked {
return 0;
}
}

public AggregatedIndividualWindow(Vulcan.__Usual oOwner, Vulcan.__Usual oProject, Domain.EquipmentListType oListType) : base(oOwner, oProject, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, Vulcan.__Usual.op_Implicit(oListType)) {
unchecked {
Vo.ProjectLibrary.ContextMenu cm;
cm = new Vo.ProjectLibrary.ContextMenu(new Vulcan.__Usual[] {
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[0]), 
Vulcan.__Usual.op_Implicit((object)this.oProject), 
(Vulcan.__Usual)4, 
(Vulcan.__Usual)1
});
// The symbols match this class's GenerateIndividuals and RemoveIndividuals by name; the returned
// IDs are what MenuInit switches on and off.
nGenerateMenuId = cm.AddItem(Languages.Language.GetLang("LANG_GENERATE_INDIVIDUALS"), new Vulcan.__Symbol("GENERATEINDIVIDUALS"), 1, false);
nRemoveMenuId = cm.AddItem(Languages.Language.GetLang("LANG_REMOVE_INDIVIDUALS"), new Vulcan.__Symbol("REMOVEINDIVIDUALS"), 1, false);
this.oListView.ContextMenu = Vulcan.__Usual.op_Implicit((object)cm);
}
}

[Vulcan.Internal.ClipperCallingConvention(new System.String[] {"oMenuInitEvent"})]
public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] __clipParams) {
unchecked {
Vo.ProjectLibrary._Menu oMenu;
Vulcan.__Usual oMenuInitEvent = default(Vulcan.__Usual);
System.Int32 hasItem;
Vulcan.__Usual RetVal;
if (__clipParams != null && __clipParams.Length > 0) {
oMenuInitEvent = __clipParams[0];
}
// An empty event, or an event whose Menu is empty, leaves the menu untouched; NIL is returned
// either way.
if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent)) {
hasItem = 1;
} else {
hasItem = 0;
}
if (hasItem != 0) {
oMenu = (Vo.ProjectLibrary._Menu)(object)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oMenuInitEvent), "Menu"));
if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oMenu))) {
hasItem = 1;
} else {
hasItem = 0;
}
if (hasItem != 0) {
// Both items are on only for a single selection: with 0 or 2 selected rows both are disabled.
if (this.SelectedCount == 1) {
oMenu.EnableItem((Vulcan.__Usual)this.nGenerateMenuId);
oMenu.EnableItem((Vulcan.__Usual)this.nRemoveMenuId);
}else {
oMenu.DisableItem((Vulcan.__Usual)this.nGenerateMenuId);
oMenu.DisableItem((Vulcan.__Usual)this.nRemoveMenuId);
}
}
}
RetVal = Vulcan.__Usual._NIL;
return RetVal;
}
}

[Vulcan.Internal.ClipperCallingConvention(new System.String[] { })]
public virtual void RemoveIndividuals(params Vulcan.__Usual[] __clipParams) {
unchecked {
Torvoza.Galtenix.Classes.OfferedArticle oa;
Torvoza.Galtenix.Classes.PurchaseOccurrenceAccumulated poa;
System.Int32 hasItem;
// Mirrors GenerateIndividuals, with the removal prompt and OfferedArticle.RemoveIndividuals in
// place of creation.
poa = (Torvoza.Galtenix.Classes.PurchaseOccurrenceAccumulated)(object)this.GetSelectedDBRecord();
if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)poa))) {
hasItem = 1;
} else {
hasItem = 0;
}
if (hasItem != 0) {
if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_INDIVIDUAL"), Languages.Language.GetLang("LANG_REMOVE_INDIVIDUAL"), this)) {
oa = (Torvoza.Galtenix.Classes.OfferedArticle)(object)((Torvoza.Galtenix.Classes.Occurrence)poa).Item;
oa.RemoveIndividuals((Torvoza.Galtenix.Classes.LevelItem)(object)oItem);
this.Refresh();
}
}
}
}
}
