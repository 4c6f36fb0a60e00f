using System;
using Infrastructure.ORM;

namespace Domain.Services.Logs
{
    /// <summary>
    /// Model for a Log Entry
    /// </summary>
    public class LegacyLogEntry : ILogEntry
    {
        /// <summary>
        /// PI primary key
        /// </summary>
        public int LogEntryId { get; set; }

        /// <summary>
        /// Absolute primary key in the log entry. Same entity will have same entityId in Log entry
        /// </summary>
        public int EntityIdInLog { get; set; }

        /// <summary>
        /// Time the log entry was created
        /// </summary>
        public DateTime Time { get; set; }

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
        public string UserInfo { get; set; }

        /// <summary>
        /// Change note
        /// </summary>
        public string ChangeNote { get; set; }

        /// <summary>
        /// Change list name
        /// </summary>
        public string ChangeList { get; set; }

        /// <summary>
        /// Returns a string with all properties + the usre + time formatted in a string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            // Null properties are formatted as empty text; the alignment pads Action and Field to
            // 15 characters and the values to 25.
            return string.Format("({0}) {1,-15}: {2,-15}. Old: {3,-25}, New: {4,-25}. By: {5} @ {6}"
                , this.EntityIdInLog
                , this.Action
                , this.Field
                , this.OldValue
                , this.NewValue
                , this.UserInfo
                , this.Time);
        }
    }
}
