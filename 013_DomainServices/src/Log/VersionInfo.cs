/*
 * Immutable description of one row version: its place in the version chain, its validity period,
 * and who changed it with which note and change list.
 */
using System;
namespace Domain.Services.Log {

    public class VersionInfo {
        public VersionInfo(int versionId, int? nextId, int? previousId,
            DateTime versionStart, DateTime versionEnd,
            string username, string changeNote, string changeListName) {
            this.VersionId = versionId;
            this.NextId = nextId;
            this.PreviousId = previousId;
            this.VersionStart = versionStart;
            this.VersionEnd = versionEnd;
            this.Username = username;
            this.ChangeNote = changeNote;
            this.ChangeListName = changeListName;
        }

        public int VersionId { get; private set; }

        /// <summary>
        /// A null NextId marks the last version and a null PreviousId the first;
        /// DomainVersionAnalyzer reads these to tell new, deleted and updated versions apart.
        /// </summary>
        public int? NextId { get; private set; }

        public int? PreviousId { get; private set; }

        public DateTime VersionStart { get; private set; }

        public DateTime VersionEnd { get; private set; }

        public string Username { get; private set; }

        public string ChangeNote { get; private set; }

        public string ChangeListName { get; private set; }
    }
}
