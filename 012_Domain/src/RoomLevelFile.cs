/*
 * Represents a file attached to room levels, stored in room_function_structure_file and linked to
 * levels through room_function_structure_file_map under level_id. Like room files, it grants
 * reading on room read rights and editing on limited room rights, without looking at which levels
 * it is linked to.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
#pragma warning disable 693 //Type parameter has the same name as tyhe type parameter from outer type

namespace Domain
{
    public class RoomLevelFile : File, ISupportFileFor<RoomLevelFile, RoomLevel>
    {
        public RoomLevelFile()
        {
            RoomLevels = new List<RoomLevel>();
        }

        public IList<RoomLevel> RoomLevels { get; set; }

        public override bool CanBeRead(IUserPermission user)
        {
            return user.RoomRights.HasReadPermission();
        }

        protected override bool OnIsReadOnly(IUserPermission user)
        {
            return !user.RoomRights.HasLimitedPermission();
        }
    }

    public class RoomLevelFileMapper : FileMapper<RoomLevelFile>
    {
        public RoomLevelFileMapper() : base("room_function_structure_file")
        {
            HasMany(x => x.Classifications).Through("room_function_structure_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
            HasMany(x => x.RoomLevels).Through("room_function_structure_file_map").ParentKey("fileid").ChildKey("level_id");
        }
    }
}
