using Vo.ProjectLibrary;
using Vulcan.VO;
using Domain.DynGui;

/// <summary>
/// The procurement fields of one purchase type ("tender", "offer", "order", "agreement"), as the
/// tender, offer, order and agreement Excel exporters narrow the project's tender window cache.
/// </summary>
public class PurchaseFieldTreeWindow : FieldTreeWindow
{
    public PurchaseFieldTreeWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Point oPoint, Dimension oDimension, string cType)
        : base(oOwner, oProject, oPoint, oDimension, new PurchaseCache(cType, oProject.TenderWindowCache))
    {
        BuildTreeView();
    }
}
