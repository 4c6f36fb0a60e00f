/*
 * Field data for a zone, stored in table rfp_data_zone and keyed by the zone's type name and name.
 */
using Torvoza.Galtenix.Language;
using Vo.Library;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;

namespace Torvoza.Galtenix.Classes;

public class RfpZoneFieldData : DynamicFieldData
{
    public RfpZoneFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.RFPWindowCache)
    {
    }

    public RfpZoneFieldData(global::Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem)
    {
    }

    public override void InitializeSettings(DBItem oItem)
    {
        // Items that fail the ZONE check keep no key settings. The two key arrays pair column
        // names with values by position: zone_type goes with ZoneType.Name and zone with Name.
        if (!_CheckItem(oItem, new Symbol("ZONE")))
        {
            return;
        }

        var oZone = (Zone)oItem;
        aIdParams = new Array(new Usual[] { "zone_type", "zone" });
        aIdValues = new Array(new Usual[] { oZone.ZoneType.Name, oZone.Name });
        cDataTable = "rfp_data_zone";
    }
}
