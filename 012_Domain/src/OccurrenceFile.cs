/*
 * Represents a file attached to occurrences, whose access rights come from the database rather
 * than from the passed user. The mapper binds the relation occurrence_file and fills
 * UserPermission and HiddenOccurrenceCount from two fields of get_occurrence_file_user_permission
 * for the row's fileid, then links classifications and occurrences through their map tables.
 * CanBeRead and OnIsReadOnly read only those two loaded values, so they reflect the row as it was
 * loaded.
 */
using System;
using System.Collections.Generic;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
// ReSharper disable RedundantLambdaParameterType
#pragma warning disable 693 //Type parameter has the same name as tyhe type parameter from outer type

namespace Domain
{
    public class OccurrenceFile : File, ISupportFileFor<OccurrenceFile, Occurrence>
    {
        public OccurrenceFile()
        {
            Occurrences = new List<Occurrence>();
        }

        public IList<Occurrence> Occurrences { get; set; } 

        public PermissionLevel UserPermission { get; set; }
        public int HiddenOccurrenceCount { get; set; }

        public override bool CanBeRead(IUserPermission user)
        {
            return UserPermission.HasReadPermission();
        }

        protected override bool OnIsReadOnly(IUserPermission user)
        {
            // A count of one or more makes the file read-only even when the permission level on
            // its own would allow changes.
            return HiddenOccurrenceCount > 0 || UserPermission.IsReadOnly();
        }
    }

    public class OccurrenceFileMapper : FileMapper<OccurrenceFile>
    {
        public OccurrenceFileMapper() : base("occurrence_file")
        {
            SelectAttribute("user_permission", f => $"(get_occurrence_file_user_permission({f}.fileid)).max_permission")
                .BindTo(f => f.UserPermission);
            SelectAttribute("hidden_occurrence_count", f => $"(get_occurrence_file_user_permission({f}.fileid)).count_hidden")
                .BindTo(f => f.HiddenOccurrenceCount);

            HasMany(x => x.Classifications).Through("occurrence_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
            HasMany(x => x.Occurrences).Through("occurrence_file_map").ParentKey("fileid").ChildKey("occurrence_id");
        }
    }
}
