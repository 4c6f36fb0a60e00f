using System;
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Domain
{
    /// <summary>
    /// A technical system in one project. Its members are occurrences linked through
    /// system_occurrence_map, and its documents are linked through system_file_map.
    /// </summary>
    public class System : DbParametricItem, ISupportFile<SystemFile>, IPermissionCheck
    {
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// This property gets the number without the run-number. Let's say the number was 123456-02, then the number
        /// property has the value 123456.
        /// </summary>
        public string Number { get; set; }

        public string RunNo { get; set; }
        public string Description { get; set; }
        public string Guid { get; set; }

        public Occurrence SystemComponent { get; set; }

        public IList<File> Files { get; set; }
        public string ProjectId { get; set; }
        public string NumberAndName => Number + " - " + Name;
        public int MembersCount { get; set; }

        public PermissionLevel SystemComponentArticleUserPermission { get; set; }

        /// <summary>
        /// Matches occurrences whose id is among this system's mapped occurrence ids. Id is passed
        /// as the bound parameter system_id.
        /// </summary>
        public DbFilter OccurrencesFilter
        {
            get
            {
                return DbFilter.For<Occurrence>(f => f
                    .Where(o => o.Id)
                    .IsEqualToSubQuery(
                        "ANY(ARRAY(SELECT occurrence_id FROM system_occurrence_map WHERE system_id = :system_id))",
                        new KeyValuePair<string, object>("system_id", Id)));
            }
        }

        /// <summary>
        /// Matches occurrence rows not yet mapped to this system. The SQL names the occurrence
        /// table directly, so the query it joins must use that table name unqualified.
        /// </summary>
        public DbFilter NotAlreadyAMemberFilter
        {
            get
            {
                const string query =
                    "occurrence.occurrence_id not IN (select som.occurrence_id from system_occurrence_map som where som.system_id = :systemId)";
                return new DbFilter(query, new ParamDictionary { { "systemId", Id } });
            }
        }

        /// <summary>
        /// Matches file rows linked to this system through system_file_map by fileid.
        /// </summary>
        public DbFilter FilesFilter
        {
            get
            {
                string query =
                    "fileid IN (SELECT fileid from system_file_map WHERE system_id = :id)";
                return new DbFilter(query, new ParamDictionary { { "id", Id } });
            }
        }

        protected override object ObjectId => Id;

        /// <summary>
        /// A higher PermissionLevel value means fewer rights, so ReadOnly or anything above it makes the
        /// system read-only. With a system component, its related-data lock also makes the system
        /// read-only.
        /// </summary>
        public bool IsReadOnly(IUserPermission user)
        {
            if (SystemComponent == null) return user.SystemRights >= PermissionLevel.ReadOnly;
            return SystemComponent.IsRelatedDataReadOnly || user.SystemRights >= PermissionLevel.ReadOnly;
        }
    }
}
