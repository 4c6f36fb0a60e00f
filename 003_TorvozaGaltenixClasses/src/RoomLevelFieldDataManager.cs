/*
 * Loads a room level's function program values from function_program_data_function_structure
 * joined with function_program_field, and wraps each row in a RoomLevelFieldData for the current
 * item. A limit element held by the base class narrows the query to one flag, group and element.
 */
using Vulcan;
using Vo.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class RoomLevelFieldDataManager : FieldDataManagerWithGroupElementLimit
    {
        public override bool MarkElements
        {
            get { return false; }
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return _Append(new RoomLevelFieldData(oQuery, this.oProject, this.oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return _Append(new RoomLevelFieldData(oFieldCache, this.oProject, this.oItem));
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            Vulcan.__Array aReturn = null;
            // The cast assumes the current item is a RoomLevel.
            RoomLevel oL = (RoomLevel)this.oItem;
            string cSql = "";
            cSql = "SELECT d.*, f.type FROM function_program_data_function_structure d NATURAL JOIN function_program_field f WHERE level_id=? ";
            // For example, with a limit element the array holds the level ID, flag, group and
            // element, four values for four placeholders. Without one it holds only the level ID.
            Vulcan.__Array aParams = VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oLimitToElement))
                ? new Vulcan.__Array(oL.ID)
                : new Vulcan.__Array(oL.ID, this.oLimitToElement.Group.Flag.FlagNo,
                    this.oLimitToElement.Group.GroupNo, this.oLimitToElement.GroupElementNo);
            cSql += this.oLimitToElement == null ? "" : " AND flag_no=? AND group_no=? AND group_element_no=? ";
            cSql += "ORDER BY flag_no, group_no, group_element_no, field_no";

            aReturn = this._Get(cFlagNo, cSql, aParams);
            return aReturn;
        }

        public RoomLevelFieldDataManager(Project oProject)
            : base(oProject)
        {
        }
    }
}
