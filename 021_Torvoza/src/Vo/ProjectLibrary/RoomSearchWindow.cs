using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The room choose dialogs' search tab (held nowhere; its VO Init, which set the search manager
    /// from these values, is lost like the other windows'): the choose-dialog search window in the
    /// form the room choose dialogs create it (owner, project, where condition, all projects, where
    /// parameters, multiple choice).
    /// </summary>
    public class RoomSearchWindow : DBItemChooseDialogSearchWindow
    {
        public RoomSearchWindow(__Usual oOwner, Torvoza.Galtenix.Classes.Project oProject, string cWhereCondition, bool lAllProjects, __Array aWhereParams, bool lMultiple)
            : base(oOwner, __Usual.op_Implicit(oProject), cWhereCondition, lAllProjects, aWhereParams, lMultiple)
        {
            // The rooms the level tree reads (RoomItemFactory): the project's (of every project with lAllProjects)
            // that meet the dialog's condition with its parameters; searched in number and name.
            cSearchString = "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE ";
            aSearchParams = new __Array();
            if (!lAllProjects)
            {
                cSearchString += "f.project_id = ? AND ";
                aSearchParams.Add(oProject.Number);
            }
            if (!VulcanRTFuncs.Functions.Empty(cWhereCondition))
            {
                cSearchString += "(" + cWhereCondition + ") AND ";
                for (int i = 1; aWhereParams != null && i <= (int)VulcanRTFuncs.Functions.ALen(aWhereParams); i++)
                {
                    aSearchParams.Add(aWhereParams.__GetElement(i - 1));
                }
            }
            aSearchAttr = new __Array("r.room_func_no", "r.name");
            cSearchOrderAttr = "r.room_func_no";
            oItemFactory = new Torvoza.Galtenix.Classes.RoomItemFactory(oProject);
        }
    }
}
