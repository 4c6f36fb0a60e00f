/*
 * Technical data window for standard components. It loads only TdbStandardComponent items,
 * captions the window with the name, and saves a new record on its own before the base save.
 */
using Torvoza.Galtenix.Classes;

public class TdbStandardComponentDataWindow : TdbDataWindow {
	/// <summary>VO's Init(oOwner, oProject): the technical data of the item through its field data manager and type filter.</summary>
	public TdbStandardComponentDataWindow(params Vulcan.__Usual[] args) : base(args) {
		oFieldDataManager = new TdbStandardComponentFieldDataManager(oProject);
		oDynamicCacheFilter = new TdbStandardComponentCacheFilter(oProject);
	}

    public override bool Load(DBItem oItem, bool lSavingFirst) {
        if (!(oItem is TdbStandardComponent)) {
            if (oItem != null) {
                Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: not a TdbStandardComponent!", (Vulcan.__Usual)(object)oItem);
            }
            return false;
        }
        if (!base.Load(oItem, lSavingFirst)) {
            return false;
        }
        TdbStandardComponent oComponent = (TdbStandardComponent)oItem;
        this.Caption = (Vulcan.__Usual)oComponent.Name;
        return true;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override bool Save(params Vulcan.__Usual[] aArgs) {
        DBItem oItem = oFieldDataManager.Item;
        // A new record is saved first. The base save then runs for every item, new or not, and it
        // still refuses deleted records and notifies the owner.
        if (oItem != null) {
            if (((DBRecord)oItem).IsNew) {
                ((DBRecord)oItem).Save();
            }
        }
        return base.Save();
    }
}
