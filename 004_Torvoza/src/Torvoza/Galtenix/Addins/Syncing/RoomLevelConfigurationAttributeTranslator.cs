/*
 * Fixed map of four function-planner attribute ids to room-level ids, two of which come from
 * constants on RoomLevelMapper and RoomLevelPropertyMapper.
 */
using Domain;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Syncing
{
  public class RoomLevelConfigurationAttributeTranslator : ConfigurationAttributeIdTranslator
  {
    protected override Dictionary<string, string> GetTranslateIdsDictionary()
    {
      return new Dictionary<string, string>
      {
        { "function_planner_gross_area", "gross_area" },
        { "function_planner_net_area", "net_area" },
        { "function_planner_gross_net_factor", RoomLevelMapper.GrossNetFactorPropertyId },
        { "sum_aqtual", RoomLevelPropertyMapper.SumRoomDesignedNetAreaPropertyId },
      };
    }
  }
}
