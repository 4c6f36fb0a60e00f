/*
 * Type filter for components. It picks the view type from the component's classification id, and
 * it lets every cache through while no view type is set.
 */
using Torvoza.Galtenix.Classes;

public class TdbComponentCacheFilter : TdbTypeFilter {
    public TdbComponentCacheFilter(Project oProject) : base(oProject) { }
    public override bool Include(Domain.DynGui.DynDataCache oWC) {
        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cViewType)) {
            return true;
        }
        return base.Include(oWC);
    }

    public override bool SetItem(DBItem oItem) {
        TdbComponent oOldComponent = (TdbComponent)this.oItem;
        TdbComponent oNewComponent = (TdbComponent)oItem;
        string cNewViewType;
        this.oItem = oItem;
        if (oNewComponent == null) {
            Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: New item is empty!");
            cNewViewType = "";
        } else if (oOldComponent == null || oOldComponent.ClassificationId != oNewComponent.ClassificationId) {
            uint nIndex = oClassificationTypeHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(oNewComponent.ClassificationId));
            if (nIndex != 0u) {
                cNewViewType = (string)aClassificationType.__GetElement((int)nIndex - 1);
            } else {
                cNewViewType = "";
            }
        } else {
            cNewViewType = cViewType;
        }
        // Returns true when the view type changed or the user had picked one, and clears the user
        // flag either way.
        if (cNewViewType == cViewType && !lUserViewTypeChanged) {
            return false;
        }
        cViewType = cNewViewType;
        lUserViewTypeChanged = false;
        return true;
    }
}
