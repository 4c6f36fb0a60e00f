/*
 * Creates zone field data objects for the current item and loads the item's stored field rows.
 */
using System;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;

namespace Torvoza.Galtenix.Classes;

/// <summary>
/// Management of the zone field data
/// </summary>
public class RfpZoneFieldDataManager : FieldDataManager
{
    public override DynamicFieldData Create(SQLQuery oQuery)
    {
        return _Append(new RfpZoneFieldData(oQuery, oProject, oItem));
    }

    public override DynamicFieldData Create(global::Domain.DynGui.FieldCache oFieldCache)
    {
        return _Append(new RfpZoneFieldData(oFieldCache, oProject, oItem));
    }

    /// <summary>
    /// With no item this returns null. Otherwise the zone's type name and name fill the two
    /// placeholders, and the rows come back sorted by flag, group, group element and field number.
    /// </summary>
    public override Array Get(string cFlagNo)
    {
        return oItem == null
                   ? null
                   : _Get(cFlagNo,
                          "SELECT d.*, f.type FROM rfp_data_zone d NATURAL JOIN rfp_field f WHERE zone_type=? AND zone=? ORDER BY flag_no, group_no, group_element_no, field_no",
                          new Array(new Usual[] { ((Zone)oItem).ZoneType.Name, ((Zone)oItem).Name }));
    }

    public override bool MarkElements => true;
}
