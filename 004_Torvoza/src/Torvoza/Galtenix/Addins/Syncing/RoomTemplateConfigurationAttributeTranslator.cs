/*
 * Builds the translation map from four cached collections of the current project. Room template
 * and room core fields map a name-based id to an id-based one; room group types and measurement
 * fields map one id-based form to another.
 */
using Domain;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Syncing
{
  public class RoomTemplateConfigurationAttributeTranslator : ConfigurationAttributeIdTranslator
  {
    protected override Dictionary<string, string> GetTranslateIdsDictionary()
    {
      var ret = new Dictionary<string, string>();

      foreach (var coreField in Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<RoomTemplateCoreField>())
      {
        // A core field named "height" with Id 5 maps "standard_room_description_height" to
        // "standard_room_description_5". Dictionary.Add throws if two fields produce the same key.
        ret.Add("standard_room_description_" + coreField.Name, string.Format("standard_room_description_{0}", coreField.Id));
      }

      foreach (var coreField in Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<RoomCoreField>())
      {
        ret.Add("room_description_" + coreField.Name, string.Format("room_description_{0}", coreField.Id));
      }

      foreach (var roomGroupType in Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<RoomGroupType>())
      {
        // Group type 3 maps "room_zone_3" to "zone_std_room_map_3_zone_id_name".
        ret.Add(string.Format("room_zone_{0}", roomGroupType.Id), string.Format("zone_std_room_map_{0}_zone_id_name", roomGroupType.Id));
      }

      foreach (var roomMeasurementField in Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<RoomMeasurementField>())
      {
        // The old id has no separator: field 7 maps "measurement7" to "room_measurement_7".
        ret.Add(string.Format("measurement{0}", roomMeasurementField.Id), string.Format("room_measurement_{0}", roomMeasurementField.Id));
      }

      return ret;
    }
  }
}
