using Vo.ProjectLibrary;
using Vulcan.VO;

using Languages;
using VulcanRTFuncs;
using Library;
using static VulcanRTFuncs.Functions;

public class RFPFieldTreeWindow : FieldTreeWindow
{
    // The room data sheet fields, as the item, occurrence and Midafen field trees show theirs.
    public RFPFieldTreeWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Point oPoint, Dimension oDimension)
        : base(oOwner, oProject, oPoint, oDimension, oProject.RFPWindowCache)
    {
        BuildTreeView();
    }

    protected override void SetCustomLayout()
    {
        //Hvis filtre, oppe til høyre skal vi ha med viewet tager vi også med
        //filterdropdown under, og gir den den størst andelen av høyden og litt mindre til selve viewet
        if (!Empty(oProject.RfpViewFilterNames))
        {
            // With view filters a dropdown pane sits above the tree, so the tree moves to pane 2.
            oCustomLayout = new Dimension(1, 2);//dropdown, tree
            nTreeWiewPaneIndex = 2;
        }
        else
        {
            oCustomLayout = new Dimension(1, 1);
            nTreeWiewPaneIndex = 1;
        }

        lEnableHorizontalDrag = false;
    }
    public virtual void SetRfpViewFilter(string cViewFilterName)
    {
        // An empty name clears the filter and rebuilds, but execution continues into the lookup
        // below.
        if (Empty(cViewFilterName))
        {
            oDynamicCacheFilter = null;
            BuildTreeView();
        }

        // Unknown names leave the current filter and tree unchanged.
        if (AScan(oProject.RfpViewFilterNames, cViewFilterName) == 0)
        {
            //Have not found the filter in the collection
            return;
        }
        oDynamicCacheFilter = new RfpViewFilter(oProject);
        oDynamicCacheFilter.SetViewType(cViewFilterName);
        BuildTreeView();

    }

}
