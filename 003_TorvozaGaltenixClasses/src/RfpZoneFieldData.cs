/*
 * Holds a zone's RFP values in rfp_data_zone, keyed by the zone type's name and the zone's name
 * rather than by a numeric ID.
 */
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class RfpZoneFieldData : DynamicFieldData
    {
        public RfpZoneFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.RFPWindowCache)
        {
        }

        public RfpZoneFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (false == this._CheckItem(oItem, "ZONE"))
                return;

            Zone oR = (Zone)oItem;
            // The id names and id values are paired by position, so the two arrays must keep the
            // same order.
            this.aIdParams = new Vulcan.__Array("zone_type", "zone");
            this.aIdValues = new Vulcan.__Array(oR.ZoneType.Name, oR.Name);
            this.cDataTable = "rfp_data_zone";
        }
    }
}
