/*
 * Holds a standard room's RFP values, stored in rfp_data_std_room and keyed by the room ID. As
 * with the live room data, rows that the query tags as rfp_data_zone become read-only, zone-marked
 * entries with a zone tooltip.
 */
using Library;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class StdRFPFieldData : DynamicFieldData
    {
        public StdRFPFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.RFPWindowCache)
        {
        }

        public StdRFPFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // The settings stay unset unless the item is a STANDARDROOM.
            if (false == this._CheckItem(oItem, "STANDARDROOM"))
                return;

            this.cDataTable = "rfp_data_std_room";
            this.aIdParams = new Vulcan.__Array("room");
            this.aIdValues = new Vulcan.__Array(((DBItem)oItem).ID);
        }

        public override bool Load(SQLQuery oQuery)
        {
            if (false == base.Load(oQuery))
                return false;
            string cTableName = (string)oQuery.FieldGetByName("tablename");

            // The tablename column comes from the manager's alias of table_name. Rows from other
            // tables keep the default mark type and editability.
            if (cTableName == "rfp_data_zone")
            {
                this.nMarkType = Infrastructure.DynGUI.MarkType.Zone;
                this.lReadOnly = true;
                this.cToolTipText = Functions.FromDBToString(oQuery.FieldGetByName("zone_type")) + ": "
                    + Functions.FromDBToString(oQuery.FieldGetByName("zone"));
            }
            return true;
        }
    }
}
