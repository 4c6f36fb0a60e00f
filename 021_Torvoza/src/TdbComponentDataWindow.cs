/*
 * Technical data window for components. Loading accepts only TdbComponent items and sets the
 * caption to number and name. When a standard component has been edited, both the close-time save
 * check and Save ask whether to go ahead. The answer decides between saving, reporting the item as
 * saved, or reloading it to drop the edits.
 */
using Torvoza.Galtenix.Classes;

public class TdbComponentDataWindow : TdbDataWindow {
	/// <summary>VO's Init(oOwner, oProject): the technical data of the item through its field data manager and type filter.</summary>
	public TdbComponentDataWindow(params Vulcan.__Usual[] args) : base(args) {
		oFieldDataManager = new TdbComponentFieldDataManager(oProject);
		oDynamicCacheFilter = new TdbComponentCacheFilter(oProject);
	}

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override bool _QuerySave(params Vulcan.__Usual[] aArgs) {
        // With no manager or no item there is nothing to save, so closing may go on.
        if (oFieldDataManager == null || oFieldDataManager.Item == null) {
            return true;
        }
        if (!(oFieldDataManager.Item is TdbComponent)) {
            Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Not a component!", (Vulcan.__Usual)(object)oFieldDataManager.Item);
            return true;
        }
        TdbComponent oComponent = (TdbComponent)oFieldDataManager.Item;
        // Only standard components get the confirmation; all others take the base check.
        if (!oComponent.IsStandard) {
            return base._QuerySave();
        }
        if (lEdited) {
            // Yes saves; No sends the SAVED notification without saving. Either way, and also when
            // nothing was edited, the check returns true.
            if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED"), string.Concat(Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED_DESC"), "\r\n", "\r\n", Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED")), this)) {
                Save();
            } else {
                Notify((Vulcan.__Usual)new Vulcan.__Symbol("SAVED"));
            }
        }
        return true;
    }

    public override bool Load(DBItem oItem, bool lSavingFirst) {
        // A null item also returns false here, before the base can clear the window, but without
        // the debug message.
        if (!(oItem is TdbComponent)) {
            if (oItem != null) {
                Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: not a component!", (Vulcan.__Usual)(object)oItem);
            }
            return false;
        }
        if (!base.Load(oItem, lSavingFirst)) {
            return false;
        }
        TdbComponent oComponent = (TdbComponent)oItem;
        this.Caption = (Vulcan.__Usual)string.Concat(oComponent.Number, " - ", oComponent.Name);
        return true;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override bool Save(params Vulcan.__Usual[] aArgs) {
        if (!(oFieldDataManager.Item is TdbComponent)) {
            if (oFieldDataManager.Item != null) {
                Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Not a component!", (Vulcan.__Usual)(object)oFieldDataManager.Item);
            }
            return true;
        }
        TdbComponent oComponent = (TdbComponent)oFieldDataManager.Item;
        if (lEdited && oComponent.IsStandard) {
            // No reloads the component without saving first, which drops the edits, and still
            // returns true.
            if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED"), string.Concat(Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED_DESC"), "\r\n", "\r\n", Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED")), this)) {
                Load(oComponent, false);
                return true;
            }
        }
        return base.Save();
    }
}
