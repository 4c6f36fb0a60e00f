/*
 * Type filter for systems that picks the view type from the system's classification number, the
 * same way the component filter picks it from the classification id.
 */
using Torvoza.Galtenix.Classes;

public class TdbSystemTypeFilter : TdbTypeFilter {
    public TdbSystemTypeFilter(Project oProject) : base(oProject) { }
    public override bool SetItem(DBItem oItem) {
        TdbSystem oOldSystem = null;
        TdbSystem oNewSystem = null;
        string cNewViewType;
        // Null old or new items are kept as null rather than cast; any other item must be a
        // TdbSystem or the cast throws.
        if (this.oItem != null) {
            oOldSystem = (TdbSystem)this.oItem;
        }
        if (oItem != null) {
            oNewSystem = (TdbSystem)oItem;
        }
        this.oItem = oItem;
        if (oNewSystem == null) {
            Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: New item is empty!");
            cNewViewType = "";
        } else if (oOldSystem == null || oOldSystem.ClassificationNumber != oNewSystem.ClassificationNumber) {
            uint nIndex = oClassificationTypeHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(oNewSystem.ClassificationNumber));
            if (nIndex != 0u) {
                cNewViewType = (string)aClassificationType.__GetElement((int)nIndex - 1);
            } else {
                cNewViewType = "";
            }
        } else {
            cNewViewType = cViewType;
        }
        if (cNewViewType == cViewType && !lUserViewTypeChanged) {
            return false;
        }
        cViewType = cNewViewType;
        lUserViewTypeChanged = false;
        return true;
    }
}
