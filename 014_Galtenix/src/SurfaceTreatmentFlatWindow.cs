using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The SurfaceTreatmentFlatWindow class.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class SurfaceTreatmentFlatWindow : FlatFlagWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as the finishes windows make it: one panel per flag of the project's finishes
	/// window cache, and the owner's menu whose items the subclasses' Load enables or disables.
	/// </summary>
	public SurfaceTreatmentFlatWindow(params Vulcan.__Usual[] args) : base(args)
	{
		aFlagCaches = Library.Functions.ToVoArray(oProject.RoomSurfaceTreatmentWindowCache.Flags);
		oOwnerMenu = ((Vulcan.VO.Window)__Usual.ToObject(args[0])).Menu;
	}

    /// <summary>
    /// The room currently shown; set by the subclasses' Load before base.Load.
    /// </summary>
    protected AbstractRoom oRoom;

    public InfoWindowDrawer oInfoWindow;
    /// <summary>
    /// Menu whose items the subclasses enable or disable according to edit rights.
    /// </summary>
    public Menu oOwnerMenu;
    public ToolBar oOwnerToolBar;
}
