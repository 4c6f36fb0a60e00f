/*
 * Holds a room's RFP history values, keyed by the room ID. They count as derived under the same
 * RFPType 3 rule as the live room data. Revert is overridden with an empty body, so it removes
 * nothing.
 */
using Library;
using Vulcan;
using Vo.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class RFPFieldHistoryData : DynamicDerivedFieldData
    {
        public RFPFieldHistoryData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.RFPWindowCache)
        {
        }

        public RFPFieldHistoryData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (false == this._CheckItem(oItem, "ROOM"))
                return;

            Room oR = (Room)oItem;
            
            this.cDataTable = "error_table";
            this.aIdParams = new Vulcan.__Array("room");
            this.aIdValues = new Vulcan.__Array(oR.ID);

            this.lIsDerived = oR.RFPType == 3;
        }

        public override void Revert()
        {
        }
    }
}
