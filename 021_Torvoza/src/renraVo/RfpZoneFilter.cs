using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;

namespace renraVo
{
    public class RfpZoneFilter : DynamicCacheFilter
    {
        public override bool SetItem(DBItem oItem)
        {
          // The filter view type is chosen by the zone's type name, so the item must be a Zone
          // with a zone type.
          Zone oZone = (Zone)oItem;
          bool lRet = SetViewType(oZone.ZoneType.Name);
          return lRet;
        }
    }
}
