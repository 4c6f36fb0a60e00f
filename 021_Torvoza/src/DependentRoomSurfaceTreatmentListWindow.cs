using Vulcan;
using AbstractDependentListWindow = Torvoza.Galtenix.ProjectLibrary.AbstractDependentListWindow;

/// <summary>
/// Lists the rooms whose finishes (room surface treatment) follow the chosen template room, those
/// whose room_surface_treatment_standard_room it is (held nowhere; written as its sibling
/// DependentRFPListWindow), in the form the finishes template windows create it (owner, project).
/// </summary>
public class DependentRoomSurfaceTreatmentListWindow : AbstractDependentListWindow
{
    public DependentRoomSurfaceTreatmentListWindow(__Usual oOwner, Torvoza.Galtenix.Classes.Project oProject)
    {
        this.Owner = oOwner;
        this.oProject = oProject;
    }

    /// <summary>
    /// An empty room leaves the list untouched; rows come sorted by room_func_no.
    /// </summary>
    public override void ChangeRoom(Torvoza.Galtenix.Classes.StandardRoom oRoom)
    {
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
        {
            string SQL = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists , p.name as project_name, room_surface_treatment_type, room_surface_treatment_type(r.id) as room_surface_treatment_status, '' AS guid FROM room r JOIN room_function_structure fs ON r.level=fs.id JOIN project p ON fs.project_id=p.id WHERE room_surface_treatment_standard_room=? ORDER BY room_func_no";
            Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, SQL, new __Array(new __Usual[] { oRoom.ID }));
            if (oQuery.Success)
            {
                this.FillListView(new __Usual[] { __Usual.op_Implicit(oQuery) });
            }
            oQuery.Close();
        }
    }
}
