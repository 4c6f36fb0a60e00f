/*
 * Represents a file attached to projects through project_file_map, with access derived from the
 * user's room, default equipment and system rights rather than from the linked projects.
 */
using System;
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;
// ReSharper disable RedundantLambdaParameterType

#pragma warning disable 693 //Type parameter has the same name as tyhe type parameter from outer type

namespace Domain
{
    public class ProjectFile : File, ISupportFileFor<ProjectFile, ProjectEntity>
    {
        public ProjectFile()
        {
            Projects = new List<ProjectEntity>();
        }

        public IList<ProjectEntity> Projects { get; set; }

        public override bool CanBeRead(IUserPermission user)
        {
            return user.RoomRights.HasReadPermission()
                || user.DefaultEquipmentRights.HasReadPermission()
                || user.SystemRights.HasReadPermission();
        }

        protected override bool OnIsReadOnly(IUserPermission user)
        {
            // The file is editable when room or default equipment rights reach limited level or
            // system rights reach write level; a user with only system read rights can open the
            // file, yet it stays read-only.
            return !user.RoomRights.HasLimitedPermission()
                && !user.DefaultEquipmentRights.HasLimitedPermission()
                && !user.SystemRights.HasWritePermission();
        }
    }

    public class ProjectFileMapper : FileMapper<ProjectFile>
    {
        public ProjectFileMapper() : base("project_file")
        {
            HasMany(x => x.Classifications).Through("project_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
            HasMany(x => x.Projects).Through("project_file_map").ParentKey("fileid").ChildKey("project_id");
        }
    }
}
