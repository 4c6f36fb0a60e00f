/*
 * Builds the room attribute id translation table from the current project's cached core fields,
 * room group types, measurement fields and equipment list types, then adds a few fixed entries.
 * Each cached item contributes one entry pairing an external id form with an internal one; because
 * Dictionary.Add throws on duplicates, the generated keys must not clash with each other or with
 * the fixed entries.
 */
using System.Collections.Generic;
using Domain;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public class RoomConfigurationAttributeTranslator : ConfigurationAttributeIdTranslator
    {
        protected override Dictionary<string, string> GetTranslateIdsDictionary()
        {
            var dictionary = new Dictionary<string, string>();

            var coreFields = ProjectBase.CurrentInstance.Cache.Items<RoomCoreField>();
            foreach (var field in coreFields)
            {
                // Core fields are keyed by their name and translated to the same prefix followed
                // by the field id, e.g. a field named area with id 7 maps room_description_area to
                // room_description_7.
                dictionary.Add(string.Format("room_description_{0}", field.Name),
                    string.Format("room_description_{0}", field.Id));
            }

            var groupTypes = ProjectBase.CurrentInstance.Cache.Items<RoomGroupType>();
            foreach (var groupType in groupTypes)
            {
                // Group types keep their id in both forms, e.g. id 3 maps room_zone_3 to
                // zone_room_map_3_zone_id_name.
                dictionary.Add(string.Format("room_zone_{0}", groupType.Id),
                    string.Format("zone_room_map_{0}_zone_id_name", groupType.Id));
            }

            var fieldCachList = ProjectBase.CurrentInstance.Cache.Items<RoomMeasurementField>();
            foreach (var field in fieldCachList)
            {
                dictionary.Add(string.Format("measurement{0}", field.Id), string.Format("room_measurement_{0}", field.Id));
            }

            var equipmentTypes = ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>();
            foreach (var equipment in equipmentTypes)
            {
                dictionary.Add(string.Format("room_equipment_type_short_{0}", equipment.Id), string.Format("equipment_status_short_{0}", equipment.Id));
            }

            // The rfp ids map onto the RdsStatus mapper id, the short variant appending _short to
            // it.
            dictionary.Add("room_rfp_type", RoomPropertyMapperIds.RdsStatus);
            dictionary.Add("room_rfp_type_short", RoomPropertyMapperIds.RdsStatus + "_short");

            dictionary.Add("last_changed_rfp", "last_changed_rds");
            dictionary.Add("last_changed_rfp_date", "last_changed_rds_date");
            

            return dictionary;
        }
    }
}
