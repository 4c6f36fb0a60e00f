/*
 * Holds one room's RFP values, stored in rfp_data_room and keyed by the room ID. A value counts as
 * derived when the room's RFPType is 3, and as overwritten when it is derived and differs from its
 * standard value. Rows that the loading query tags as rfp_data_zone become read-only, zone-marked
 * entries. Revert deletes this room's stored row for the field.
 */
using Vulcan;
using Vo.Library;
using Library;

namespace Torvoza.Galtenix.Classes
{
    public class RFPFieldData : DynamicDerivedFieldData
    {
        /// <summary>
        /// Only this constructor hands the project's RFPWindowCache to the base.
        /// </summary>
        public RFPFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.RFPWindowCache)
        {
        }

        public RFPFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (false == this._CheckItem(oItem, "ROOM"))
                return;

            Room oR = (Room)oItem;
            this.cDataTable = "rfp_data_room";
            this.aIdParams = new Vulcan.__Array("room");
            this.aIdValues = new Vulcan.__Array(oR.ID);
            this.lIsDerived = (oR.RFPType == 3);
            // For example, a derived room with StdValue 20 and Value 25 is overwritten, but with
            // Value 20 it is not. A room that is not derived is never overwritten.
            this.lOverwritten = this.IsDerived && Vulcan.__Usual.__InexactNotEquals(StdValue, Value);
        }

        public override bool Load(SQLQuery oQuery)
        {
            if (false == base.Load(oQuery))
                return false;
            string cTableName = (string)oQuery.FieldGetByName("tablename");
                            
            if (cTableName == "rfp_data_zone")
            {
                this.nMarkType = Infrastructure.DynGUI.MarkType.Zone;
                this.lReadOnly = true;
                // The tooltip is the row's zone type and zone, joined by a colon and a space.
                this.cToolTipText = Functions.FromDBToString(oQuery.FieldGetByName("zone_type")) + ": "
                    + Functions.FromDBToString(oQuery.FieldGetByName("zone"));
            }
            return true;
        }

        public override void Revert()
        {
            Vulcan.__Array aParameters = new Vulcan.__Array();
            VulcanRTFuncs.Functions.AAdd(aParameters, this.aIdValues[0]);
            VulcanRTFuncs.Functions.AAdd(aParameters, this.FlagNo);
            VulcanRTFuncs.Functions.AAdd(aParameters, this.GroupNo);
            VulcanRTFuncs.Functions.AAdd(aParameters, this.GroupElementNo);
            VulcanRTFuncs.Functions.AAdd(aParameters, this.FieldNo);
            // The parameter order matches the five placeholders: room ID, flag, group, element and
            // field.
            SQLQuery oQueryDel = new SQLQuery(this.oProject.Connection,
                "DELETE FROM rfp_data_room where room=? AND flag_no=? AND group_no=? AND group_element_no=? AND field_no=?", aParameters);
            oQueryDel.Close();
        }
    }
}
