/*
 * Technical data window for systems. It uses the system field data manager and type filter, and
 * loads only TdbSystem items, returning false for anything else or for null. The window caption is
 * the system's number and name.
 */
using Torvoza.Galtenix.Classes;

public class TdbSystemDataWindow : TdbDataWindow {
	/// <summary>VO's Init(oOwner, oProject): the technical data of the item through its field data manager and type filter.</summary>
	public TdbSystemDataWindow(params Vulcan.__Usual[] args) : base(args) {
		oFieldDataManager = new TdbSystemFieldDataManager(oProject);
		oDynamicCacheFilter = new TdbSystemTypeFilter(oProject);
	}

    public override bool Load(DBItem oItem, bool lSavingFirst) {
        if (!(oItem is TdbSystem)) {
            if (oItem != null) {
                Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: not a TdbSystem!", (Vulcan.__Usual)(object)oItem);
            }
            return false;
        }
        if (!base.Load(oItem, lSavingFirst)) {
            return false;
        }
        TdbSystem oSystem = (TdbSystem)oItem;
        this.Caption = (Vulcan.__Usual)string.Concat(oSystem.Number, " - ", oSystem.Name);
        return true;
    }
}
