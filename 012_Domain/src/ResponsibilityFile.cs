/*
 * Represents a file tied to at most one responsibility, stored in article_responsibility_file and
 * linked to classifications through its own map table. Both access checks use the user's rights on
 * the responsibility's code when one is set and fall back to the default equipment rights
 * otherwise.
 */
using System;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
#pragma warning disable 693 //Type parameter has the same name as tyhe type parameter from outer type

namespace Domain
{
    public class ResponsibilityFile : File, ISupportFileFor<ResponsibilityFile, Responsibility>
    {
        public Responsibility Responsibility { get; set; }

        public override bool CanBeRead(IUserPermission user)
        {
            if (Responsibility != null)
                return user.HasResponsibilityPermission(Responsibility.Code, PermissionLevel.Read);

            return user.DefaultEquipmentRights.HasReadPermission();
        }

        protected override bool OnIsReadOnly(IUserPermission user)
        {
            bool hasWritePermission;
            // Editing needs limited level on the responsibility's code; with no responsibility,
            // limited default equipment rights are enough. For example, a user with only read
            // level on the code can open the file through CanBeRead but gets read-only here.
            if (Responsibility != null)
                hasWritePermission = user.HasResponsibilityPermission(Responsibility.Code, PermissionLevel.Limited);
            else
                hasWritePermission = user.DefaultEquipmentRights.HasLimitedPermission();

            return !hasWritePermission;
        }
    }

    public class ResponsibilityFileMapper : FileMapper<ResponsibilityFile>
    {
        public ResponsibilityFileMapper() : base("article_responsibility_file")
        {
            // Loaded always, since both permission checks read Responsibility.Code. The key is the
            // responsibility's text code, as the item levels' responsibility key is typed.
            BelongsTo<Responsibility>("responsibility")
                .BindAlwaysTo(x => x.Responsibility)
                .ForeignKeyType(new AttributeType(AttributeDataType.String));
            HasMany(x => x.Classifications).Through("article_responsibility_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
        }
    }
}
