/*
 * Declares listing the elements in a room, each with the named key attribute, through a native
 * delegate that takes the room's GUID.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanGetObjectsInRoom
    {
        IEnumerable<ACElementInfo> GetObjectsInRoom(Classes.ACExternalItem room, string keyAttributeName);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool GetObjectsInRoomDelegate(string guid, string keyParamName, out IList<ACElementInfo> objectsInRoom, out ErrorDescription errDesc);
}
