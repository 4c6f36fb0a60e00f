using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SurfaceTreatmentWindow = WindowsLib.ProjectWindows.SurfaceTreatmentWindow;

/// <summary>
/// The StandardRoomSurfaceTreatmentWindow class.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class StandardRoomSurfaceTreatmentWindow : SurfaceTreatmentWindow
{
	public StandardRoomSurfaceTreatmentWindow(params Vulcan.__Usual[] args) : base(args) { }

}
