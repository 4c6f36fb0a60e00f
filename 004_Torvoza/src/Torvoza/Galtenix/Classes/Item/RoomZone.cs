/*
 * Maps room zone items to zone_room_map and allows edits only with room write rights. On save it
 * registers a zone name that is not yet known. Save finds the attribute whose definition is a
 * ZoneValueAttributeDefinition. If that definition's zone list lacks the attribute's value, it
 * inserts the value into the zone table and adds it to the list, then hands over to the base save.
 */
using System.Linq;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;

#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes.Item
{
    public class RoomZone : DbItem
    {
        /// <summary>
        ///     Returns if the item is editable
        /// </summary>
        public override bool IsEditable
        {
            get { return ProjectBase.CurrentInstance.CurrentUser.RoomRights == AccessRights.Write; }
        }

        #region DbItem overrides

        protected override string DbRelationName
        {
            get { return "zone_room_map"; }
        }

        public override bool Save()
        {
            // Deleted items skip the zone check and go straight to the base save.
            if (!IsDeleted)
            {
                //Get zone attribute to validate
                var zoneAttrib = Attributes.First(a => a.Definition is ZoneValueAttributeDefinition);
                var zones = ((ZoneValueAttributeDefinition) zoneAttrib.Definition).Zones;
                if (!zones.Contains(zoneAttrib.StrValue))
                {
                    // The stored zone_type is the definition's Label, and insert errors are
                    // reported through UI error handling.
                    CSQLQuery.ExecuteNoneQuery("INSERT INTO zone (zone_type, name) VALUES (:type, :name)",
                        new System.Collections.Generic.Dictionary<string, object>
                        {
                            {"type", ((ZoneValueAttributeDefinition) zoneAttrib.Definition).Label},
                            {"name", zoneAttrib.StrValue}
                        }, ErrorHandling.UI);

                    // Adding the name to the list means later saves with the same definition find
                    // it, so a new zone "B" saved for two rooms is inserted once.
                    zones.Add(zoneAttrib.StrValue);
                }
            }

            return base.Save();
        }
        #endregion
    }
}
