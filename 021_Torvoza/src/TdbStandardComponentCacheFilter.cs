/*
 * Filter for standard components that lets every cache through and keeps only the first item
 * given; SetItem returns true just that once.
 */
using Torvoza.Galtenix.Classes;

public class TdbStandardComponentCacheFilter : TdbTypeFilter {
    public TdbStandardComponentCacheFilter(Project oProject) : base(oProject) { }
    public override bool Include(Domain.DynGui.DynDataCache oWC) {
        return true;
    }

    public override bool SetItem(DBItem oItem) {
        if (this.oItem == null) {
            this.oItem = oItem;
            return true;
        }
        return false;
    }
}
