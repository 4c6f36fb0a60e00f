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
	public SurfaceTreatmentFlatWindow(params Vulcan.__Usual[] args) : base(args) { }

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
