/*
 * Represents a file attached to room templates, stored in standard_room_file and linked through
 * standard_room_file_map, whose child key column is named room_id. Access follows room rights
 * only: read level to open the file, limited level to edit it.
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
    public class RoomTemplateFile : File, ISupportFileFor<RoomTemplateFile, RoomTemplate>
    {
        public RoomTemplateFile()
        {
            RoomTemplates = new List<RoomTemplate>();
        }

        public IList<RoomTemplate> RoomTemplates { get; set; } 

        public override bool CanBeRead(IUserPermission user)
        {
            return user.RoomRights.HasReadPermission();
        }

        protected override bool OnIsReadOnly(IUserPermission user)
        {
            return !user.RoomRights.HasLimitedPermission();
        }
    }

    public class RoomTemplateFileMapper : FileMapper<RoomTemplateFile>
    {
        public RoomTemplateFileMapper() : base("standard_room_file")
        {
            HasMany(x => x.Classifications).Through("standard_room_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
            HasMany(x => x.RoomTemplates).Through("standard_room_file_map").ParentKey("fileid").ChildKey("room_id");
        }
    }
}
