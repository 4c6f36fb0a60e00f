/*
 * Checks and then copies one equipment list type's equipment from a RoomTemplate to several
 * RoomTemplates. CanCopyItems turns the targets into a list once. It throws if they are null or
 * empty, if any item is not exactly RoomTemplate, or if the type id is not positive. It returns
 * false with a localized reason when any target has the source's id. CopyItems calls
 * copy_equipment once per target and stops at the first failure. ContainsOccurrences counts the
 * rows of article_std_room_quantity for the type across all the given template ids.
 */
namespace SYVARO.Finishes.Copy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Torvoza.Galtenix.Library;

    public class CopyItemsToRoomTemplates : ICopyItemsTo
    {
        public bool CanCopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId, out string reason)
        {
            if (fromRoom == null)
            {
                throw new NullReferenceException("The room to copy from is null.");
            }

            if (fromRoom.GetType() != typeof(RoomTemplate))
            {
                throw new NullReferenceException(string.Concat("The room to copy from is not a RoomTemplate: ", fromRoom.GetType()));
            }

            if (toRooms == null)
            {
                throw new NullReferenceException("The list of room templates to copy to is null.");
            }

            // ToList enumerates toRooms once, so the emptiness, type and id checks all see the
            // same items.
            var listOfToRooms = toRooms.ToList();
            if (!listOfToRooms.Any())
            {
                throw new NullReferenceException("The list of room templates to copy to is empty.");
            }

            // Only the type of the first item that is not a RoomTemplate appears in the message.
            var first = listOfToRooms.FirstOrDefault(r => r.GetType() != typeof(RoomTemplate));
            if (first != null)
            {
                throw new NullReferenceException(string.Concat("One or more rooms to copy to are not RoomTemplate: ", first.GetType()));
            }

            if (equipmentListTypeId <= 0)
            {
                throw new NullReferenceException("EquipmentListType is invalid.");
            }

            if (listOfToRooms.Any(toRoom => toRoom.Id == fromRoom.Id))
            {
                reason = Torvoza.Galtenix.Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF");
                return false;
            }

            reason = null;
            return true;
        }

        public bool CopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId)
        {
            // Targets are handled in enumeration order, and the loop returns false at the first
            // failed call, so later targets are not copied; an empty sequence returns true.
            foreach (var toRoom in toRooms)
            {
                if (!CSQLQuery.ExecuteNoneQuery("SELECT copy_equipment(?, ?, ?)", new object[] { fromRoom.Id, toRoom.Id, equipmentListTypeId }))
                {
                    return false;
                }
            }

            return true;
        }

        public bool ContainsOccurrences(IEnumerable<RoomTemplate> roomTemplates, int equipmentListTypeId)
        {
            // Builds the comma-separated id list for the IN clause; for example, ids 4 and 9 give
            // "4, 9".
            var rids = string.Join(", ", roomTemplates.Select(x => x.Id));
            var sql = string.Format("SELECT count(*) FROM article_std_room_quantity WHERE equipment_list_type_id = {0} AND room_id IN ({1})", equipmentListTypeId, rids);
            var csqlQuery = CSQLQuery.ExecuteQuery(sql);
            // An empty or failed result returns true, as it does when at least one row matches.
            if (csqlQuery.EOF || !csqlQuery.Success)
            {
                return true;
            }

            var count = csqlQuery.FieldGetIntByName("count");
            csqlQuery.Close();
            return (count > 0);
        }
    }
}
