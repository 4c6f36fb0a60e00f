using System;

namespace Domain.Services.Logs
{
    /// <summary>
    /// Model for a Log Entry
    /// </summary>
    public class LogEntry : ILogEntry
    {
        /// <summary>
        /// Time, user, note and change list are all read from the version, so every entry of the
        /// same version shares them.
        /// </summary>
        private readonly VersionInfo versionInfo;
        /// <summary>
        /// Create new entry by given information available.
        /// </summary>
        internal LogEntry(VersionInfo versionInfo, int entityIdInLog)
        {
            this.versionInfo = versionInfo;
            this.EntityIdInLog = entityIdInLog;
        }
        /// <summary>
        /// Absolute primary key in the log entry. Same entity will have same entityId in Log entry
        /// </summary>
        public int EntityIdInLog { get; private set; }
        /// <summary>
        /// Identifier of the version
        /// </summary>
        public int VersionId => this.versionInfo.VersionId;
        /// <summary>
        /// Time the log entry was created
        /// </summary>
        public DateTime Time => this.versionInfo.VersionStart;
        /// <summary>
        /// See LAN_CHANGE
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// Attribute label
        /// </summary>
        public string Field { get; set; }
        /// <summary>
        /// Previous value
        /// </summary>
        public string OldValue { get; set; }
        /// <summary>
        /// New value
        /// </summary>
        public string NewValue { get; set; }
        /// <summary>
        /// Username + name as a string that the database should provide
        /// </summary>
        public string UserInfo => this.versionInfo.Username;
        /// <summary>
        /// Change note
        /// </summary>
        public string ChangeNote => this.versionInfo.ChangeNote;

        /// <summary>
        /// Change list name
        /// </summary>
        public string ChangeList => this.versionInfo.ChangeListName;

        /// <summary>
        /// Returns a string with all properties + the usre + time formatted in a string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            // Nulls are shown as "<null>", so a missing value can be told apart from an empty
            // string.
            return string.Format("({0}) {1,-15}: {2,-15}. Old: {3,-25}, New: {4,-25}. By: {5} @ {6}"
                , this.EntityIdInLog
                , this.Action ?? "<null>"
                , this.Field ?? "<null>"
                , this.OldValue ?? "<null>"
                , this.NewValue ?? "<null>"
                , this.UserInfo
                , this.Time);
        }
    }
}
