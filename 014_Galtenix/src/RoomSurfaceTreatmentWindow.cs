using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using SurfaceTreatmentWindow = WindowsLib.ProjectWindows.SurfaceTreatmentWindow;

/// <summary>
/// The RoomSurfaceTreatmentWindow class.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class RoomSurfaceTreatmentWindow : SurfaceTreatmentWindow
{
	public RoomSurfaceTreatmentWindow(params Vulcan.__Usual[] args) : base(args) { }

}
