/*
 * Specialises the shared IfcConfigurationManager for rooms by passing it the room builder and a
 * factory for the room external attribute manager.
 */
using System;
using Integration.Ifc.Room;

namespace Galtenix.Client.Bim
{
    public class RoomIfcConfigurationManager : IfcConfigurationManager, IRoomIfcConfigurationManager
    {
        public RoomIfcConfigurationManager(
            RoomAttributeConfigurationBuilder configurationBuilder, 
            Func<IfcExternalRoomAttributeManager> getExternalAttributeManager) : base(configurationBuilder, getExternalAttributeManager)
        {
        }
    }
}
