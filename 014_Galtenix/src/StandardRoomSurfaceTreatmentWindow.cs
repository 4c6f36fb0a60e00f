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
	/// <summary>
	/// VO's Init(oOwner, oProject) as RoomManager.EditRoomSurfaceTreatment makes it: the project's menu the flat
	/// window enables and disables its items in, the tool bar with the previous/next buttons the list navigation
	/// uses, and the standard room's flat window over the whole canvas.
	/// </summary>
	public StandardRoomSurfaceTreatmentWindow(params Vulcan.__Usual[] args) : base(args)
	{
		Menu = new _Menu(oProject, 2);
		_DrawNextPrevMenus(2);
		oFlatWindow = new StandardRoomSurfaceFlatWindow(this, __Usual.op_Implicit(oProject));
		SetPaneClient(oFlatWindow, 1);
	}

}
