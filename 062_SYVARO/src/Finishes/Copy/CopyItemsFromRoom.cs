/*
 * Checks and then copies the equipment of one equipment list type from one Room to another Room.
 * CanCopyItems is meant to run first. It throws for a null room, for a room whose runtime type is
 * not exactly Room, or for a non-positive type id. It returns false with a localized reason when
 * both rooms have the same Id. CopyItems runs the database function copy_equipment and returns the
 * result of ExecuteNoneQuery. ContainsOccurrences always throws NotImplementedException.
 */
namespace SYVARO.Finishes.Copy
{
    using System;
    using Domain;
    using Torvoza.Galtenix.Library;

    public class CopyItemsFromRoom : ICopyItemsFrom
    {
        public bool CanCopyItems(AbstractRoom fromRoom, AbstractRoom toRoom, int equipmentListTypeId, out string reason)
        {
            if (fromRoom == null)
            {
                throw new NullReferenceException("The room to copy from is null.");
            }

            // The check compares exact runtime types, so a subclass of Room is rejected here as
            // well.
            if (fromRoom.GetType() != typeof(Room))
            {
                throw new NullReferenceException(string.Concat("The room to copy from is not a Room: ", fromRoom.GetType()));
            }

            if (toRoom == null)
            {
                throw new NullReferenceException("The room to copy to is null.");
            }

            if (toRoom.GetType() != typeof(Room))
            {
                throw new NullReferenceException(string.Concat("The room to copy to is not a Room: ", toRoom.GetType()));
            }

            if (equipmentListTypeId <= 0)
            {
                throw new NullReferenceException("EquipmentListType is invalid.");
            }

            // Equal ids are the only case reported through reason instead of an exception; on
            // success reason is null.
            if (fromRoom.Id == toRoom.Id)
            {
                reason = Torvoza.Galtenix.Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF");
                return false;
            }

            reason = null;
            return true;
        }

        public bool CopyItems(AbstractRoom fromRoom, AbstractRoom toRoom, int equipmentListTypeId)
        {
            // The array gives the three ? values in this order: source room id, target room id,
            // equipment list type id.
            return CSQLQuery.ExecuteNoneQuery("SELECT copy_equipment(?, ?, ?)", new object[] { fromRoom.Id, toRoom.Id, equipmentListTypeId });
        }

        public bool ContainsOccurrences(int roomTemplateId, int equipmentListTypeId)
        {
            throw new NotImplementedException("CopyItemsFromRoom does not implement this method");
        }
    }
}
