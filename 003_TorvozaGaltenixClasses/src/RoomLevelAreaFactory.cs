/*
 * Variant of RoomLevelItemFactory that reads area sums from level_sqm_sum for one room level
 * together with its ancestors and descendants in the project.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Library;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class RoomLevelAreaFactory : RoomLevelItemFactory
    {

        public RoomLevelAreaFactory(Project oProject) : base(oProject)
        {
            LimitItemParamsBeforeExtraParams = false;
        }

        public override string Query
        {
            get
            {
                // The first three placeholders are compared with the tree helper's parent, its
                // child and the row id, so rows below, above and at that level all match. The
                // fourth placeholder is the project id. diagram_count is the constant 0 in every
                // row.
                return "SELECT s.*, full_room_level_no(id) as full_no, 0 as diagram_count, f.color FROM level_sqm_sum s JO" +
                "IN room_function_structure f USING (id) WHERE (EXISTS (SELECT * FROM room_functi" +
                "on_structure_tree_helper h WHERE (s.id=h.child_id AND h.parent_id=?) OR (s.id=h." +
                "parent_id AND h.child_id=?)) OR s.id=?) AND s.project_id=? ORDER BY no";
            }
        }

    }
}
