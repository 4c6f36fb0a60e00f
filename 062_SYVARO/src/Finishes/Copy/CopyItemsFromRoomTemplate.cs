/*
 * Checks and then copies the equipment of one equipment list type into a RoomTemplate, from either
 * a Room or another RoomTemplate. It also reports whether a template already has entries of that
 * type. CanCopyItems throws on null or wrongly typed rooms or on a non-positive type id. It
 * returns false with a localized reason when the source and target ids match. CopyItems runs
 * copy_equipment with the source id, target id and type id. ContainsOccurrences counts the rows in
 * article_std_room_quantity for that template and type.
 */
using Torvoza.Galtenix.Library;

namespace SYVARO.Finishes.Copy
{
    using System;

    public class CopyItemsFromRoomTemplate : ICopyItemsFrom
    {
        public bool CanCopyItems(Domain.AbstractRoom fromRoom, Domain.AbstractRoom toRoom, int equipmentListTypeId, out string reason)
        {
            if (fromRoom == null)
            {
                throw new NullReferenceException("The room to copy from is null.");
            }

            // The source may be exactly Room or exactly RoomTemplate, but the target below must be
            // exactly RoomTemplate.
            if (fromRoom.GetType() != typeof(Domain.Room) && fromRoom.GetType() != typeof(Domain.RoomTemplate))
            {
                throw new NullReferenceException(string.Concat("The room to copy from is neither a Room nore a RoomTemplate: ", fromRoom.GetType()));
            }

            if (toRoom == null)
            {
                throw new NullReferenceException("The room to copy to is null.");
            }

            if (toRoom.GetType() != typeof(Domain.RoomTemplate))
            {
                throw new NullReferenceException(string.Concat("The room to copy to is not a RoomTemplate: ", toRoom.GetType()));
            }

            if (equipmentListTypeId <= 0)
            {
                throw new NullReferenceException("EquipmentListType is invalid.");
            }

            if (fromRoom.Id == toRoom.Id)
            {
                reason = Torvoza.Galtenix.Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF");
                return false;
            }

            reason = null;
            return true;
        }

        public bool CopyItems(Domain.AbstractRoom fromRoom, Domain.AbstractRoom toRoom, int equipmentListTypeId)
        {
            return CSQLQuery.ExecuteNoneQuery("SELECT copy_equipment(?, ?, ?)", new object[] { fromRoom.Id, toRoom.Id, equipmentListTypeId });
        }

        public bool ContainsOccurrences(int roomTemplateId, int equipmentListTypeId)
        {
            var sql = string.Format("SELECT count(*) FROM article_std_room_quantity WHERE equipment_list_type_id = {0} AND room_id = {1}", equipmentListTypeId, roomTemplateId);
            var csqlQuery = CSQLQuery.ExecuteQuery(sql);
            // An empty or unsuccessful query result returns true, the same answer as when matching
            // rows exist.
            if (csqlQuery.EOF || !csqlQuery.Success)
            {
                return true;
            }

            // Reads the count(*) value through the column name count; a count of 3 returns true
            // and a count of 0 returns false.
            var count = csqlQuery.FieldGetIntByName("count");
            csqlQuery.Close();
            return (count > 0);
        }
    }
}
