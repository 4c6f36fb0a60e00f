/*
 * Represents a file attached to systems, whose access checks read the UserPermission and
 * HiddenSystemCount held on the instance rather than the passed user; any hidden linked system
 * makes the file read-only.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class SystemFile : File, ISupportFileFor<SystemFile, System>
    {
        public SystemFile()
        {
            Systems = new List<System>();
        }

        public IList<System> Systems { get; set; }

        public PermissionLevel UserPermission { get; set; }
        public int HiddenSystemCount { get; set; }

        public override bool CanBeRead(IUserPermission user)
        {
            return UserPermission.HasReadPermission();
        }

        protected override bool OnIsReadOnly(IUserPermission user)
        {
            return HiddenSystemCount > 0 || UserPermission >= PermissionLevel.Limited;
        }
    }
}
