/*
 * Holds one entry read from a legacy log table; every property is settable and is filled in by
 * LegacyLogRelationAnalyzer.
 */
using System;
namespace Domain.Services.Log {

    public class LegacyLogEntry : ILogEntry {
        public int LogEntryId { get; set; }

        public int EntityIdInLog { get; set; }

        public DateTime Time { get; set; }

        public string Action { get; set; }

        public string Field { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }

        public string UserInfo { get; set; }

        public string ChangeNote { get; set; }

        public string ChangeList { get; set; }

        /// <summary>
        /// Aligns action and field to 15 characters and values to 25; null properties print as
        /// empty text.
        /// </summary>
        public override string ToString() {
            return
                string.Format("({0}) {1,-15}: {2,-15}. Old: {3,-25}, New: {4,-25}. By: {5} @ {6}", this.EntityIdInLog,
                    this.Action, this.Field, this.OldValue, this.NewValue, this.UserInfo, this.Time);
        }
    }
}
