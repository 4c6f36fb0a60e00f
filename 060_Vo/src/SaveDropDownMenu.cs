/*
 * Runs a save drop-down tied to one toolbar button, holding up to three save actions (normal,
 * change list, note), any of which can become the default. SetDefaultAction selects the action for
 * a symbol, relabels the toolbar button by registering its id again on oRegMenu and setting the
 * button text, and marks the menu item as the Win32 default item. ShowAsPopup sets the enabled
 * state of the three actions each time before it shows, so a call to EnableOnlyDefaultDropDown
 * takes effect at the next popup. Destroy unsubscribes from session change-list updates before the
 * base teardown.
 */
using Vulcan;
using HyperLabel = Vulcan.VO.HyperLabel;
using Action = Torvoza.Galtenix.Classes.Action;
using Language = Torvoza.Galtenix.Language.Language;

public class SaveDropDownMenu : ContextMenu {
	protected Action	oSaveNormalAction;
	protected Action	oSaveChangeListAction;
	protected Action	oSaveNoteAction;
	protected Action	oDefaultAction;
	protected int		nToolbarButtonId;
	protected	_Menu	oRegMenu;
	protected	_DropDownToolBar oToolbarItsOn;
	protected	bool	lEnableOnlyDefaultDropDown;
	
	public override void _EnableDisableItem (Action oAction){
		// Missing actions are skipped. With the flag off every action is enabled; with it on, only
		// the action equal to oDefaultAction is enabled and the rest are disabled.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAction)))
			return;

		if (!lEnableOnlyDefaultDropDown) {
			this.EnableItem(new __Usual[] { oAction.AID });
		} else {
			if (lEnableOnlyDefaultDropDown == true && oAction == oDefaultAction) {
				this.EnableItem(new __Usual[] { oAction.AID });
			} else {
				this.DisableItem(new __Usual[] { oAction.AID });
			}
		}
	}
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override __Usual Destroy(params __Usual[] aArgs){
		// Without a project or change-list manager this returns NIL straight away, and
		// base.Destroy is not reached on that path.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oProject))){
			return __Usual._NIL;
		}else if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oProject.ChangeListManager))){
			return __Usual._NIL;
		}
		ChangeListManager oCLM = (ChangeListManager)oProject.ChangeListManager;
		oCLM.UnsubscribeToSessionChangelistUpdates(this);

		__Usual			uToReturn = base.Destroy();
		return			uToReturn;
	}

	public virtual void EnableOnlyDefaultDropDown(bool lVal){
		lEnableOnlyDefaultDropDown = lVal;
	}
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual __Symbol GetDefaultActionSym(params __Usual[] aArgs){
		// With no default action, a symbol built from a null string is returned.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDefaultAction))){
			return new __Symbol((string)null);
		}
		return oDefaultAction.HyperLabel.NameSym;
	}
	public virtual unsafe bool SetDefaultAction(__Symbol symAction){
		string	cText = "";
		Action	oAction = null;	
		bool	lToReturn = false;

		// A branch matches only when the symbol fits and that action exists. For example,
		// BUTTONSAVECHANGELIST with oSaveChangeListAction set gives the localized save text
		// followed by " (*)".
		if (symAction == new __Symbol("BUTTONSAVE") && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSaveNormalAction))) {
			cText = Language.GetLang("LANG_SAVE");
			oAction = oSaveNormalAction;
		} else if (symAction == new __Symbol("BUTTONSAVECHANGELIST") && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSaveChangeListAction))) {
			cText = Language.GetLang("LANG_SAVE") + " (*)";
			oAction = oSaveChangeListAction;
		} else if (symAction == new __Symbol("BUTTONSAVENOTE") && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSaveNoteAction))) {
			cText = Language.GetLang("LANG_SAVE");
			oAction = oSaveNoteAction;
		}

		// The default is overwritten even when nothing matched, so an unknown symbol clears it and
		// the method returns false.
		oDefaultAction	= oAction;
		
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAction)))
			return false;
		
		// The button id is unregistered first so that it then maps to the new HyperLabel carrying
		// the chosen symbol and text.
		oRegMenu.UnregisterItem(new __Usual[] { nToolbarButtonId });
		oRegMenu.RegisterItem(new __Usual[] { nToolbarButtonId, new HyperLabel(new __Usual[] { symAction, cText }) });
		oToolbarItsOn.SetButtonText((uint)nToolbarButtonId, cText);

		// Passing 0 as the last argument of SetMenuDefaultItem selects the item by command id,
		// here the action's AID, not by position.
		VulcanVOWin32APILibrary.Functions.SetMenuDefaultItem(oMenu.Handle(), (uint)oAction.AID, 0u);
		lToReturn = true;

		return lToReturn;
	}
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oPoint", "kButton", "kAlignment", "oNotOverlap" })]
	public override __Usual ShowAsPopup(params __Usual[] aArgs){
		// Up to five positional arguments are copied; any not supplied stay NIL and are still
		// passed on to the base.
		__Usual oOwner = default(__Usual);
		__Usual oPoint = default(__Usual);
		__Usual kButton = default(__Usual);
		__Usual kAlignment = default(__Usual);
		__Usual oNotOverlap = default(__Usual);
		int nArgs = aArgs == null ? 0 : aArgs.Length;
		if (nArgs > 0) oOwner = aArgs[0];
		if (nArgs > 1) oPoint = aArgs[1];
		if (nArgs > 2) kButton = aArgs[2];
		if (nArgs > 3) kAlignment = aArgs[3];
		if (nArgs > 4) oNotOverlap = aArgs[4];

		this._EnableDisableItem(oSaveNormalAction);
		this._EnableDisableItem(oSaveChangeListAction);
		this._EnableDisableItem(oSaveNoteAction);
		
		__Usual toReturn = base.ShowAsPopup(new __Usual[] { oOwner, oPoint, kButton, kAlignment, oNotOverlap });
		return toReturn;
	}
	
}
