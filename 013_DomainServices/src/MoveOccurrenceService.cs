/*
 * Moves occurrences to another room or to another equipment list within their rooms. Before an
 * occurrence's RoomEquipmentType is rewritten and saved, the move checks user permissions, the
 * status of the target room's equipment list, and the article's responsibility. The public checks
 * share the rule chain that the move methods apply, so a UI can ask before acting. Occurrences
 * whose Room is not loaded are reloaded with their room through the builder factory before any
 * room-based check reads it. Every move method validates all occurrences before changing any, so a
 * refusal leaves them untouched.
 */
using Domain.Services.EquipmentLists;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services
{
    internal sealed class MoveOccurrenceService : IMoveOccurrenceService
    {
        private readonly IDbItemPersister<Occurrence> persister;
        private readonly IUserPermission user;
        private readonly IRoomEquipmentTypes roomEquipmentTypes;
        private readonly IEquipmentListService equipmentListService;
        /// <summary>
        /// Used only to reload occurrences together with their Room.
        /// </summary>
        private readonly IDbItemBuilderFactory mapperBuilderFactory;

        /// <summary>
        /// Occurrences can only be written into room equipment lists that have one of these
        /// statuses: the room's own list, or one derived from its template (not one it takes from
        /// the template unchanged).
        /// </summary>
        private static readonly EquipmentStatus[] WritableStatuses = new[] { EquipmentStatus.Unique, EquipmentStatus.Derived };

        public MoveOccurrenceService(IDbItemPersister<Occurrence> persister, IUserPermission userPermission, IRoomEquipmentTypes roomEquipmentTypes, IEquipmentListService equipmentListService, IDbItemBuilderFactory mapperBuilderFactory)
        {
            this.persister = persister;
            this.user = userPermission;
            this.roomEquipmentTypes = roomEquipmentTypes;
            this.equipmentListService = equipmentListService;
            this.mapperBuilderFactory = mapperBuilderFactory;
        }

        public bool MoveOccurrenceToRoom(IEnumerable<Occurrence> occurrences, Room room, EquipmentListType equipmentListType)
        {
            // Materialised once so that the guards, the permission checks and the save all walk
            // the same occurrences.
            var occurrencesList = occurrences.AsList();
            occurrencesList.ThrowIfNullOrEmpty("occurrences");
            occurrencesList.ThrowIfAnyNulls("occurrences");
            room.ThrowIfNull("room");
            equipmentListType.ThrowIfNull("equipmentListType");

            // All occurrences are checked against the one target room before any is modified.
            if (!CanMoveOccurrencesToEquipmentListInRoom(occurrencesList, room.Id, equipmentListType))
                return false;

            foreach (var occurrence in occurrencesList)
                SetRoomEquipmentType(occurrence, room, equipmentListType);

            // The whole list is passed to the persister in a single Save call.
            return persister.Save(occurrencesList);
        }

        /// <summary>
        /// Needs every occurrence that is not a sub-occurrence to be writable by the user, and at
        /// least one that is not a sub-occurrence. An empty list passes the loop but makes All
        /// true, so it returns false. A list made only of sub-occurrences returns false as well.
        /// </summary>
        public bool CanOccurrencesBeMoved(IEnumerable<Occurrence> occurrences)
        {
            var occurrenceList = occurrences.AsList();
            occurrenceList.ThrowIfAnyNulls("occurrenceList");

            foreach (var occurrence in occurrenceList)
                if (!occurrence.IsSubOccurrence && occurrence.IsReadOnly(user))
                    return false;

            if (occurrenceList.All(o => o.IsSubOccurrence))
                return false;
            return true;
        }

        /// <summary>
        /// Gets valid equipment lists for moving occurrence based on:
        /// Responsibilities of article and roomEquipmentLists,
        /// User permissions, 
        /// </summary>
        public IEnumerable<EquipmentListType> GetEquipmentListsForMovingOccurrence(IEnumerable<Occurrence> occurrences)
        {
            // Reassigned to a list so that the repeated First, All and Select calls below
            // enumerate fixed data.
            occurrences = occurrences.AsList();
            occurrences.ThrowIfAnyNulls("occurrences");

            if (!CanChangeEquipmentList(occurrences))
                return Enumerable.Empty<EquipmentListType>();

            // First is reached only after CanChangeEquipmentList has returned true, which rules
            // out an empty list.
            var firstEquipmentListId = occurrences.First().EquipmentListTypeId;

            if (!occurrences.All(occurrence => occurrence.EquipmentListTypeId == firstEquipmentListId))
                return Enumerable.Empty<EquipmentListType>();

            // Offers every list the user can access except the current one, then keeps those
            // matching the occurrences' responsibilities.
            var equipmentListTypes = equipmentListService.GetAllForUser(user).Where(elt => elt.Id != firstEquipmentListId);
            var occurrenceResponsibilities = GetOccurrenceResponsibilities(occurrences);
            return equipmentListService.FilterApplicableEquipmentListTypes(equipmentListTypes, occurrenceResponsibilities).AsList();
        }

        public bool CanChangeEquipmentListTo(IEnumerable<Occurrence> occurrences, EquipmentListType equipmentListType)
        {
            occurrences = occurrences.AsList();
            occurrences.ThrowIfAnyNulls("occurrences");
            // Rooms must be loaded before occ.Room is read below.
            occurrences = EnsureRoomsLoaded(occurrences);

            if (!CanChangeEquipmentList(occurrences))
                return false;

            var firstEquipmentListId = occurrences.First().EquipmentListTypeId;

            if (!occurrences.All(occurrence => occurrence.EquipmentListTypeId == firstEquipmentListId))
                return false;

            // Moving to the list the occurrences already belong to is refused.
            if (occurrences.Any(occurrence => occurrence.EquipmentListTypeId == equipmentListType.Id))
                return false;

            // Each room is checked once for the target list, however many occurrences it holds.
            var occurrenceRooms = occurrences.Select(occ => occ.Room).Distinct().AsList();

            if (!AllRoomsHaveEditableEquipmentListType(occurrenceRooms, equipmentListType))
                return false;

            // True only if at least one of the rooms' matching list types survives the
            // responsibility filter.
            var roomEquipmentListTypes = GetRoomEquipmentLists(equipmentListType, occurrenceRooms);
            var occurrenceResponsibilities = GetOccurrenceResponsibilities(occurrences);
            return equipmentListService.FilterApplicableEquipmentListTypes(roomEquipmentListTypes, occurrenceResponsibilities).Any();
        }

        public bool MoveOccurrencesToEquipmentList(IEnumerable<Occurrence> occurrences, EquipmentListType equipmentListType)
        {
            occurrences = occurrences.AsList();
            occurrences.ThrowIfAnyNulls("occurrences");
            equipmentListType.ThrowIfNull("equipmentListType");

            // Checked up front; CanMoveOccurrencesToEquipmentListInRoom repeats the check for each
            // room group.
            if (!user.CanEditList(equipmentListType))
                return false;
            if (!CanChangeEquipmentListTo(occurrences, equipmentListType))
                return false;

            occurrences = EnsureRoomsLoaded(occurrences);

            // Grouping by RoomId lets each room's own equipment-list status be checked. A single
            // failing room aborts the move before any occurrence changes.
            foreach (var groupedByRoom in occurrences.GroupBy(occurrence => occurrence.RoomId, groupedByRoom => groupedByRoom))
                if (!CanMoveOccurrencesToEquipmentListInRoom(groupedByRoom, groupedByRoom.Key, equipmentListType))
                    return false;

            // Uses the Room loaded by EnsureRoomsLoaded, so each occurrence stays in its own room.
            foreach (var occurrence in occurrences)
                SetRoomEquipmentType(occurrence, occurrence.Room, equipmentListType);

            return persister.Save(occurrences);
        }

        public bool CanChangeEquipmentList(IEnumerable<Occurrence> occurrences)
        {
            // Returns false for an empty list and for any occurrence still without a Room, for
            // example one whose RoomId is 0 and so is never reloaded.
            occurrences = EnsureRoomsLoaded(occurrences).AsList();

            if (!occurrences.Any() || !occurrences.All(occ => occ.Room != null) || !CanOccurrencesBeMoved(occurrences))
                return false;

            return true;
        }

        /// <summary>
        /// The checks run in this order: list permission, presence of the list in the room, a
        /// writable status, matching responsibilities, and finally CanOccurrencesBeMoved.
        /// </summary>
        private bool CanMoveOccurrencesToEquipmentListInRoom(IEnumerable<Occurrence> occurrences,  int roomId, EquipmentListType equipmentListType)
        {
            if (!user.CanEditList(equipmentListType))
                return false;

            if (!this.roomEquipmentTypes.DoesRoomHaveGivenEquipmentList(roomId, equipmentListType.Id))
                return false;

            var roomEquipmentType = this.roomEquipmentTypes.GetForEquipmentListTypeAndRoom(equipmentListType.Id, roomId);

            // A room list whose status is neither Unique nor Derived is refused.
            if (!WritableStatuses.Contains(roomEquipmentType.EquipmentStatus))
                return false;

            // A list with no responsibilities accepts any article. Otherwise every occurrence
            // needs an article whose responsibility is in the list, and an occurrence without an
            // article fails.
            if (equipmentListType.Responsibilities.Any() && !occurrences.All(o =>
                {
                    if (o.Article == null)
                        return false;
                    var responsibilityOfOccurrence = o.Article.GetValueOfForeignKey(a => a.Responsibility);
                    return responsibilityOfOccurrence != null && equipmentListType.Responsibilities.Contains(responsibilityOfOccurrence);
                }))
                return false;

            return CanOccurrencesBeMoved(occurrences);
        }

        private IEnumerable<Occurrence> EnsureRoomsLoaded(IEnumerable<Occurrence> occurrences)
        {
            foreach (var occ in occurrences)
                if (occ.Room == null && occ.RoomId > 0)
                    mapperBuilderFactory.Get<Occurrence>().Including(o => o.Room).Reload(occ);

            return occurrences;
        }

        private bool IsEditableEquipmentList(RoomEquipmentType roomEquipmentListType)
        {
            return WritableStatuses.Contains(roomEquipmentListType.EquipmentStatus);
        }

        private bool AllRoomsHaveEditableEquipmentListType(IEnumerable<Room> rooms, EquipmentListType equipmentListType)
        {
            // Each room needs a RoomEquipmentType for this list id with a writable status. An
            // empty room list passes.
            return rooms.All(r => r.RoomEquipmentTypes.Any(roomEquipmentType => roomEquipmentType.EquipmentListType.Id == equipmentListType.Id && IsEditableEquipmentList(roomEquipmentType)));
        }

        private void SetRoomEquipmentType(Occurrence occurrence, Room room, EquipmentListType equipmentListType)
        {
            // Reset category if move to new equipment list
            occurrence.CategoryId = null;

            // A new RoomEquipmentType is built from the room and list here, rather than taken from
            // the room's existing ones.
            occurrence.RoomEquipmentType = new RoomEquipmentType(room, equipmentListType);
        }

        private IEnumerable<string> GetOccurrenceResponsibilities(IEnumerable<Occurrence> occurrences)
        {
            // Gives distinct responsibility strings, skipping occurrences without an article or
            // responsibility. For example, two articles with "X" and one without give just "X".
            return occurrences
                    .Select(occ => new { occurrence = occ, responsibility = occ.Article?.GetValueOfForeignKey(a => a.Responsibility) })
                    .Where(a => a.responsibility != null)
                    .Select(a => a.responsibility.ToString())
                    .Distinct();
        }

        private IEnumerable<EquipmentListType> GetRoomEquipmentLists(EquipmentListType equipmentListType, IList<Room> rooms)
        {
            // Yields the matching list type once per room that has it, so duplicates are possible
            // when there are several rooms.
            return rooms
                    .SelectMany(room => room.RoomEquipmentTypes, (room, ret) => new { room, ret })
                    .Where(a => a.ret.EquipmentListType.Id == equipmentListType.Id)
                    .Select(a => a.ret.EquipmentListType);
        }
    }
}
