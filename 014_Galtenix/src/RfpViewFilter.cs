using Torvoza.Galtenix.Classes;

/// <summary>
/// The view filter of the room data sheets (RFP): which dynamic GUI elements a view type shows,
/// read from rfp_view. The room manager and the room windows pick the view type (SetViewType);
/// the item itself does not choose it.
/// </summary>
public class RfpViewFilter : Vo.ProjectLibrary.DynamicCacheFilter
{
    public RfpViewFilter(Project oProject) : base(oProject, "rfp_view")
    {
    }

    public sealed override bool SetItem(DBItem oItem)
    {
        this.oItem = oItem;
        return true;
    }
}
