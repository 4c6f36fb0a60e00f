/*
 * Represents a file attached to rooms through room_file_map, with its own classification map
 * table. Access depends on room rights alone: read level lets the user open the file and limited
 * level makes it editable, and the linked rooms are not consulted.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
// ReSharper disable RedundantLambdaParameterType
#pragma warning disable 693 //Type parameter has the same name as tyhe type parameter from outer type

namespace Domain
{
    public class RoomFile : File, ISupportFileFor<RoomFile, Room>
    {
        public RoomFile()
        {
            Rooms = new List<Room>();
        }

        public IList<Room> Rooms { get; set; } 

        public override bool CanBeRead(IUserPermission user)
        {
            return user.RoomRights.HasReadPermission();
        }

        protected override bool OnIsReadOnly(IUserPermission user)
        {
            return !user.RoomRights.HasLimitedPermission();
        }
    }

    public class RoomFileMapper : FileMapper<RoomFile>
    {
        public RoomFileMapper() : base("room_file")
        {
            HasMany(x => x.Classifications).Through("room_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
            HasMany(x => x.Rooms).Through("room_file_map").ParentKey("fileid").ChildKey("room_id");
        }
    }
}
