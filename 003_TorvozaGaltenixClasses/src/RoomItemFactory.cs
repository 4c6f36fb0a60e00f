/*
 * Produces RoomLevelItem nodes for the rooms of one room level. Query selects the level's rooms
 * that are not deleted, along with extra computed columns. Create turns each row into a tree node
 * holding a Room built from the same row.
 */
using System.Linq;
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
    public class RoomItemFactory : LevelItemFactory
    {

        /// <summary>
        /// Clears two base-class flags. The Query text has one placeholder, which is the room
        /// level.
        /// </summary>
        public RoomItemFactory(Project oProject) : base(oProject)
        {
            lProjectIDParam = false;
            LimitItemParamsBeforeExtraParams = false;
        }

        public override string Query
        {
            get
            {
                string cQuery = "";
                cQuery = "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_ty" +
                "pe_text, (SELECT room_function_structure.gross_net_factor FROM room_function_s" +
                "tructure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELE" +
                "CT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentl" +
                "ists  FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE level=?" +
                " AND deleted is false";
                // The extra condition is wrapped in parentheses, so an OR inside it cannot widen
                // the level and deleted filter. With "a=1 OR b=2" the tail reads "AND deleted is
                // false AND (a=1 OR b=2) ORDER BY room_func_no".
                if (!VulcanRTFuncs.Functions.Empty(cExtraWhere))
                {
                    cQuery += string.Concat(" AND (", cExtraWhere, ")");
                }
                cQuery += " ORDER BY room_func_no";
                return cQuery;
            }
        }

        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual((object) oQuery)))
            {
                return null;
            }
            // The row's level becomes the node's parent id. The Room is set in the initializer, so
            // Label and DBItem have a room to use.
            return new RoomLevelItem(((CSQLQuery) (oQuery)).FieldGetIntByName("id"), ((CSQLQuery) (oQuery)).FieldGetStringByName("name"), oProject, ((CSQLQuery) (oQuery)).FieldGetIntByName("level")) { Room = new Room((int) oQuery.FieldGetByName("id"), oProject, oQuery, true) };
        }
    }
}
