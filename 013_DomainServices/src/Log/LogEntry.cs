/*
 * Log entry produced from a versioned row. Time, user, note and change list are read from the
 * wrapped VersionInfo each time they are accessed, while the row analyzers set action, field and
 * values.
 */
using System;
namespace Domain.Services.Log {

    public class LogEntry : ILogEntry {
        private readonly VersionInfo versionInfo;

        public LogEntry(VersionInfo versionInfo, int entityIdInLog) {
            this.versionInfo = versionInfo;
            this.EntityIdInLog = entityIdInLog;
        }

        public int EntityIdInLog { get; private set; }

        public int VersionId => this.versionInfo.VersionId;

        /// <summary>
        /// The entry's time is when the version started.
        /// </summary>
        public DateTime Time => this.versionInfo.VersionStart;

        public string Action { get; set; }

        public string Field { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }

        public string UserInfo => this.versionInfo.Username;

        public string ChangeNote => this.versionInfo.ChangeNote;

        public string ChangeList => this.versionInfo.ChangeListName;

        /// <summary>
        /// Unlike LegacyLogEntry, a missing action, field or value prints as &lt;null&gt;.
        /// </summary>
        public override string ToString() {
            return
                string.Format("({0}) {1,-15}: {2,-15}. Old: {3,-25}, New: {4,-25}. By: {5} @ {6}", this.EntityIdInLog,
                    this.Action ?? "<null>", this.Field ?? "<null>", this.OldValue ?? "<null>",
                    this.NewValue ?? "<null>", this.UserInfo, this.Time);
        }
    }
}
