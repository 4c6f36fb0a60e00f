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
	/// <summary>
	/// VO's Init(oOwner, oProject) as RoomManager.EditRoomSurfaceTreatment makes it: the project's menu the flat
	/// window enables and disables its items in, the tool bar with the previous/next buttons the list navigation
	/// uses and the date picker (its band) whose DateTimeSelectionChanged loads the room's finishes of that day,
	/// and the room's flat window over the whole canvas.
	/// </summary>
	public RoomSurfaceTreatmentWindow(params Vulcan.__Usual[] args) : base(args)
	{
		Menu = new _Menu(oProject, 2);
		_DrawNextPrevMenus(2);
		DateTimePicker oPicker = new DateTimePicker(ToolBar, 4711, new Point(0, 0), new Dimension(30, 30), 0x40000000 | 0x0004);
		oPicker.Format = Library.Functions.DateTimePickerPattern();
		ToolBar.AddBand(new __Symbol("FFIND"), oPicker, -1, 90, 25, "");
		RoomSurfaceFlatWindow oFW = new RoomSurfaceFlatWindow(this, __Usual.op_Implicit(oProject));
		oFW.oDateTimePicker = oPicker;
		oFlatWindow = oFW;
		SetPaneClient(oFlatWindow, 1);
	}

}
