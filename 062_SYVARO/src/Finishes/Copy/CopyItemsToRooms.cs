/*
 * Checks and then copies one equipment list type's equipment from a Room to several Rooms.
 * CanCopyItems turns the targets into a list once. It throws when the source is not exactly a
 * Room, when the targets are null, empty or include a non-Room, or when the type id is not
 * positive. It returns false with a localized reason when a target has the source's id. CopyItems
 * runs copy_equipment for each target in turn and returns false at the first failure.
 * ContainsOccurrences throws NotImplementedException.
 */
namespace SYVARO.Finishes.Copy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Torvoza.Galtenix.Library;

    public class CopyItemsToRooms : ICopyItemsTo
    {
        public bool CanCopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId, out string reason)
        {
            if (fromRoom == null)
            {
                throw new NullReferenceException("The room to copy from is null.");
            }

            if (fromRoom.GetType() != typeof(Room))
            {
                throw new NullReferenceException(string.Concat("The room to copy from is not a Room: ", fromRoom.GetType()));
            }

            if (toRooms == null)
            {
                throw new NullReferenceException("The list of rooms to copy to is null.");
            }

            // The list is built once, so the checks below do not enumerate toRooms again.
            var listOfToRooms = toRooms.ToList();
            if (!listOfToRooms.Any())
            {
                throw new NullReferenceException("The list of rooms to copy to is empty.");
            }

            var first = listOfToRooms.FirstOrDefault(r => r.GetType() != typeof(Room));
            if (first != null)
            {
                throw new NullReferenceException(string.Concat("One or more rooms to copy to are not Room: ", first.GetType()));
            }

            if (equipmentListTypeId <= 0)
            {
                throw new NullReferenceException("EquipmentListType is invalid.");
            }

            // A single matching id among the targets refuses the whole request; for example,
            // source 7 with targets 5, 7 and 8 returns false.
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
            // None of CanCopyItems's checks run here, so inputs should already have passed it;
            // targets copied before a failing call stay copied.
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
            throw new NotImplementedException("CopyItemsToRooms does not implement this method");
        }
    }
}
