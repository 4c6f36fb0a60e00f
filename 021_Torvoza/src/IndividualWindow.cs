/// <summary>
/// Shows the article individuals that an offered article has for one level item and lets the user
/// edit, delete or remove them. The level item arrives through the LevelItem setter, which
/// IndividualSplitWindow calls before loading. GetOccurrenceObjectsFromItem uses that level item to
/// fetch the individuals. Opening a row goes to Properties, which edits four text fields in a
/// dialog and saves them. Delete and RemoveIndividuals both finish by updating the aggregated data
/// through the base class.
/// </summary>
public class IndividualWindow : PurchaseOccurrenceInRoomWindow {
/// <summary>
/// Set only through the LevelItem setter; it decides which individuals are listed and removed.
/// </summary>
protected Torvoza.Galtenix.Classes.LevelItem oLevelItem;
protected System.Int32 nRemoveMenuId;

[Vulcan.Internal.ClipperCallingConvention(new System.String[] { })]
public override void Delete(params Vulcan.__Usual[] __clipParams) {
unchecked {
// The prompt joins a localized warning with the remove-individuals label in quotes; the aggregated
// data is updated after the delete.
base._Delete(Languages.Language.GetLang("LANG_CONFIRM_DELETE_INDIVIDUAL_WARNING") + " '" + Languages.Language.GetLang("LANG_REMOVE_INDIVIDUALS") + "'");
base.UpdateAggregated();
}
}

public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem) {
unchecked {
this.Properties(oItem);
}
}

public override Torvoza.Galtenix.Classes.DBRecord Properties(Torvoza.Galtenix.Classes.DBRecord oItem) {
unchecked {
Torvoza.Galtenix.Classes.DBRecord RetVal;
Vo.ProjectLibrary.DynamicGUIDialog gui;
Torvoza.Galtenix.Classes.ArticleIndividual ai;
Vulcan.__Array aErr;
Vo.ProjectLibrary.DynamicGUIDrawer drawer;
Vo.ProjectLibrary.GUIElement element;
System.String altID;
altID = "";
// The dialog edits the current selection; with none, null is returned and no dialog opens.
ai = (Torvoza.Galtenix.Classes.ArticleIndividual)(object)this.GetSelectedDBRecord();
if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)ai))) {
RetVal = null;
} else {
drawer = new Vo.ProjectLibrary.DynamicGUIDrawer();
element = new Vo.ProjectLibrary.GUIElementText(
Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension((Vulcan.__Usual)200, (Vulcan.__Usual)20))
);
element.DefaultVal = (Vulcan.__Usual)ai.AlternativID;
// A non-empty alt-id-custom user preference replaces the default alternative-ID label.
altID = Infrastructure.Preferences.UserPreferenceServiceExtensions.GetPreferenceValue((Infrastructure.Preferences.IUserPreferenceService)((Torvoza.Galtenix.Classes.ProjectBase)this.oProject).AppData, "alt-id-custom");
drawer.Add(
(Vulcan.__Usual)((!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)altID) ? altID : Languages.Language.GetLang("LANG_ALT_ID")) + ":"), 
Vulcan.__Usual.op_Implicit((object)element)
);
element = new Vo.ProjectLibrary.GUIElementText(
Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension((Vulcan.__Usual)200, (Vulcan.__Usual)20))
);
element.DefaultVal = (Vulcan.__Usual)ai.SerialNo;
drawer.Add(
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_SERIAL_NO") + ":"), 
Vulcan.__Usual.op_Implicit((object)element)
);
element = new Vo.ProjectLibrary.GUIElementText(
Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension((Vulcan.__Usual)200, (Vulcan.__Usual)20))
);
element.DefaultVal = (Vulcan.__Usual)ai.BarCode;
drawer.Add(
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_BARCODE") + ":"), 
Vulcan.__Usual.op_Implicit((object)element)
);
element = new Vo.ProjectLibrary.GUIElementMultiLine(
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {(Vulcan.__Usual)200, (Vulcan.__Usual)8}), 
(Vulcan.__Usual)2
);
element.DefaultVal = (Vulcan.__Usual)ai.Note;
drawer.Add(
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_NOTE") + ":"), 
Vulcan.__Usual.op_Implicit((object)element)
);
gui = new Vo.ProjectLibrary.DynamicGUIDialog(Vulcan.__Usual.op_Implicit((object)this), (Vulcan.__Usual)1, (Vulcan.__Usual)Languages.Language.GetLang("LANG_EDIT"), Vulcan.__Usual.op_Implicit((object)drawer));
// Users whose TenderRights value is above 1 see the dialog read-only.
if ((System.Int32)this.oProject.User.TenderRights > 1) {
gui.SetReadOnly(true);
}
gui.Show();
// Only result 1 writes back. Values come back in the order the elements were added, so index 0 is
// the alternative ID and index 3 the note. Any other result leaves the record unchanged but still
// returns it.
if (gui.Result == (Vulcan.__Usual)1) {
aErr = gui.Values;
ai.AlternativID = (System.String)aErr.__GetElement(0);
ai.SerialNo = (System.String)aErr.__GetElement(1);
ai.BarCode = (System.String)aErr.__GetElement(2);
ai.Note = (System.String)aErr.__GetElement(3);
ai.Save();
base._UpdateItem(ai, new Vulcan.__Symbol("UPDATE"));
}
RetVal = ai;
}
return RetVal;
}
}

public override Vulcan.__Array GetOccurrenceObjectsFromItem(Torvoza.Galtenix.Classes.DBItem oItem) {
unchecked {
Vulcan.__Array RetVal;
// Anything that is not an OFFEREDARTICLE yields an empty array after a debug output; otherwise the
// article's individuals for oLevelItem are returned.
if ((VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "OFFEREDARTICLE") ? 0 : 1) != 0) {
Library.Functions.DebugOutput();
RetVal = new Vulcan.__Array(new Vulcan.__Usual[0]);
} else {
base.GetOccurrenceObjectsFromItem(oItem);
RetVal = ((Torvoza.Galtenix.Classes.OfferedArticle)(object)oItem).Individuals(this.oLevelItem);
}
return RetVal;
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
// Remove is on whenever the list has rows, 1151 whenever something is selected, and 1153 only for
// exactly one selected row.
if (this.oListView.ItemCount > (Vulcan.__Usual)0) {
oMenu.EnableItem((Vulcan.__Usual)this.nRemoveMenuId);
}else {
oMenu.DisableItem((Vulcan.__Usual)this.nRemoveMenuId);
}
if (this.SelectedCount == 0) {
oMenu.DisableItem((Vulcan.__Usual)1151);
}else {
oMenu.EnableItem((Vulcan.__Usual)1151);
}
if (this.SelectedCount == 1) {
oMenu.EnableItem((Vulcan.__Usual)1153);
}else {
oMenu.DisableItem((Vulcan.__Usual)1153);
}
}
}
RetVal = Vulcan.__Usual._NIL;
return RetVal;
}
}

/// <summary>
/// Write-only; it just stores the level item.
/// </summary>
public override Torvoza.Galtenix.Classes.LevelItem LevelItem { set
{
unchecked {
this.oLevelItem = value;
}
}}

[Vulcan.Internal.ClipperCallingConvention(new System.String[] { })]
public override void RemoveIndividuals(params Vulcan.__Usual[] __clipParams) {
unchecked {
Torvoza.Galtenix.Classes.OfferedArticle oa;
if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oItem))) {
if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_INDIVIDUAL"), Languages.Language.GetLang("LANG_REMOVE_INDIVIDUAL"), this)) {
oa = (Torvoza.Galtenix.Classes.OfferedArticle)(object)this.oItem;
// Refresh and the aggregate update run only when RemoveIndividuals reports true; this acts on
// oItem as an OfferedArticle, not on the selection.
if (oa.RemoveIndividuals(this.oLevelItem)) {
this.Refresh();
base.UpdateAggregated();
}
}
}
}
}
}
