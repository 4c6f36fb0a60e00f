/*
 * Per-room finishes panel holding a date picker and a chosen date. A set date other than today
 * makes Load show read-only history.
 */
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The RoomSurfaceFlatWindow class.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class RoomSurfaceFlatWindow : SurfaceTreatmentFlatWindow
{
	public RoomSurfaceFlatWindow(params Vulcan.__Usual[] args) : base(args) { }

    public DateTimePicker oDateTimePicker = null;
    /// <summary>
    /// Set by the owner window just before a reload, then cleared.
    /// </summary>
    public __VODate dDate = default(__VODate);
    protected bool lHistoryRoomSurfaceTreatment = false;
}
