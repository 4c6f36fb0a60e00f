/*
 * Builds the status panel along the bottom of the canvas and fills it with a room's creation,
 * change and name data.
 */
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using SurfaceTreatmentStatusWindow = WindowsLib.ProjectWindows.SurfaceTreatmentStatusWindow;

public partial class SurfaceTreatmentFlatWindow
{
    public override void DrawControls(int n)
    {
        SurfaceTreatmentStatusWindow oIW = new SurfaceTreatmentStatusWindow(this, __Usual.op_Implicit(oProject));
        // The panel is 80 high, spans the canvas width and sits at the canvas bottom. Its info
        // drawer is kept before the base drawing so UpdateInfo can write to it.
        oIW.Size = new Dimension(Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), 80);
        oIW.DrawControls();
        oIW.Origin = new Point(5, Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 80);
        oIW.Show();
        oInfoWindow = oIW.oInfoWindow;

        base.DrawControls(n);
    }

    public virtual void UpdateInfo(AbstractRoom oRoom)
    {
        // Uses the room's own created fields but the finishes change fields. RoomSurfaceFlatWindow
        // replaces this with finishes created fields and a description.
        oInfoWindow.Created = oRoom.Created;
        oInfoWindow.CreatedBy = oRoom.CreatedBy;
        oInfoWindow.ChangedBy = oRoom.RoomSurfaceTreatmentChangedBy;
        oInfoWindow.Changed = oRoom.RoomSurfaceTreatmentChanged;

        oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.Name;
    }
}
