/*
 * Loads a room by room id and equipment type id, saves rooms, and lists the copy options on offer.
 */
using System.Collections.Generic;
using Domain;
using SYVARO.Finishes.Copy;

namespace SYVARO.Finishes
{
    public interface IRooms
    {
        AbstractRoom GetById(int roomId, int equipmentTypeId);
        void Save(AbstractRoom room);
        IEnumerable<CopyTypes> CopyOptions();
    }
}
