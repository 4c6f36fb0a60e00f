/*
 * Room level identity with a nullable Id, a number, a full number, a name and a virtual-node flag.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IVirtualRoomLevel
    {
        int? Id { get;  }
        string No { get;  }
        string Name { get;  }
        
        string FullNo { get;  }
        bool IsVirtualNode { get;  }
    }
}
