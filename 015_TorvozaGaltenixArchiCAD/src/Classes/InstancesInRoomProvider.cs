using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    /// <summary>
    /// Lists the objects inside a zone (the occurrence sync's instances in a room), each read with
    /// the instance configuration's key attribute; objects without it are left out by the host call.
    /// </summary>
    public class InstancesInRoomProvider : IDependentModelItemsProvider<ACObjectItem, AcZoneItem>
    {
        private readonly ICanGetObjectsInRoom objectsInRoom;
        private readonly IExternalAttributeDefinition keyAttribute;

        public InstancesInRoomProvider(ICanGetObjectsInRoom objectsInRoom, IExternalAttributeDefinition keyAttribute)
        {
            this.objectsInRoom = objectsInRoom;
            this.keyAttribute = keyAttribute;
        }

        public IEnumerable<ACObjectItem> GetModelItems(AcZoneItem container)
        {
            return objectsInRoom.GetObjectsInRoom(container, keyAttribute.StringId).Select(info => new ACObjectItem(info)).ToList();
        }
    }
}
