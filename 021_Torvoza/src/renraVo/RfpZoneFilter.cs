using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;

namespace renraVo
{
    public class RfpZoneFilter : DynamicCacheFilter
    {
        // The zone views' elements (rfp_zone_view: type, flag_no, group_no, group_element_no, as Room reads them).
        public RfpZoneFilter(Project oProject) : base(oProject, "rfp_zone_view") { }

        public override bool SetItem(DBItem oItem)
        {
          // The filter view type is chosen by the zone's type name, so the item must be a Zone
          // with a zone type.
          Zone oZone = (Zone)oItem;
          return SetViewType(oZone.ZoneType.Name);
        }
    }
}
