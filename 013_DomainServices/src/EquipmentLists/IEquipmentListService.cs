/*
 * Declares the operations for equipment lists attached to rooms. It can read the list types a user
 * may see, create lists per room as unique, standard, derived or copied, delete them, and narrow
 * types by responsibility names. Every create, copy and delete member returns a bool rather than
 * the changed lists.
 */
namespace Domain.Services.EquipmentLists
{
    using global::Domain;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IEquipmentListService
    {
        IEnumerable<EquipmentListType> GetAllForUser(IUserPermission user);
        bool RoomsHasAnyEquipmentLists(IEnumerable<Room> rooms);
        bool CreateUnique(IEnumerable<Room> room, EquipmentListType type);
        /// <summary>
        /// Unlike the overload below, this one takes an integer standard room id as well as the
        /// target rooms.
        /// </summary>
        bool CreateStandard(int stdRoomId, EquipmentListType type, IEnumerable<Room> targets);
        bool CreateStandard(EquipmentListType type, IEnumerable<Room> rooms);
        bool CreateDerived(int stdRoomId, EquipmentListType type, IEnumerable<Room> targets);
        bool CreateDerived(EquipmentListType type, IEnumerable<Room> roomsCreated);
        bool Copy(Room source, EquipmentListType type, IEnumerable<Room> targets);
        bool Delete(IEnumerable<Room> room, EquipmentListType type);
        bool DeleteIfExists(IEnumerable<Room> rooms, IEnumerable<EquipmentListType> types);
        IEnumerable<EquipmentListType> FilterApplicableEquipmentListTypes(IEnumerable<EquipmentListType> equipmentListTypes, IEnumerable<string> responsibilities);
        int GetFirstEquipmentListsContainingArticle(int roomId, int articleId);
    }
}
