/*
 * Holds the field values of one room level, stored in function_program_data_function_structure and
 * keyed by the level ID. RoomLevelFieldDataManager queries the same table. The SQL constructor
 * supplies the project's FunctionProgramWindowCache.
 */
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class RoomLevelFieldData : DynamicFieldDataNoDeleteOnEmpty
    {
        public RoomLevelFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.FunctionProgramWindowCache)
        {
        }

        public RoomLevelFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // Items that are not ROOMLEVEL leave the table and id settings unset.
            if (false == this._CheckItem(oItem, "ROOMLEVEL"))
                return;

            RoomLevel oR = (RoomLevel)oItem;
            this.aIdParams = new Vulcan.__Array("level_id");
            this.aIdValues = new Vulcan.__Array(oR.ID);
            this.cDataTable = "function_program_data_function_structure";
        }
    }
}
