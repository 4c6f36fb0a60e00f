/*
 * Turns versions of one mapped item type into single log entries, using caller-supplied delegates
 * for the field label, the display value and the entity id. Every entry carries the same action
 * label. New versions fill only NewValue, deleted versions only OldValue, and updates fill both,
 * with the old value taken from the predecessor.
 */
using System;
using System.Collections.Generic;
namespace Domain.Services.Log {
    using Infrastructure.ORM;

    public class MemberVersionRowAnalyzer<T> : IDomainVersionRowAnalyzer where T : DbParametricItem {
        private readonly string actionLabel;
        private readonly Func<T, string> extractFieldLabelFunc;
        private readonly Func<T, string> extractValueLabelFunc;
        /// <summary>
        /// Maps an item to the id of the entity whose log shows the entry.
        /// </summary>
        private readonly Func<T, int> getEntityIdFunc;

        public MemberVersionRowAnalyzer(string actionLabel, Func<T, string> extractFieldLabelFunc,
            Func<T, string> extractValueLabelFunc, Func<T, int> getEntityIdFunc) {
            this.actionLabel = actionLabel;
            this.extractFieldLabelFunc = extractFieldLabelFunc;
            this.extractValueLabelFunc = extractValueLabelFunc;
            this.getEntityIdFunc = getEntityIdFunc;
        }

        public IEnumerable<LogEntry> AnalyzeNewVersion(IDbParametricItemVersion version) {
            // Each cast to T throws InvalidCastException when the item is of another type.
            yield return new LogEntry(version.Version, this.getEntityIdFunc((T) version.Item)) {
                Action = this.actionLabel,
                Field = this.extractFieldLabelFunc((T) version.Item),
                NewValue = this.extractValueLabelFunc((T) version.Item)
            };
        }

        public IEnumerable<LogEntry> AnalyzeDeletedVersion(IDbParametricItemVersion version) {
            yield return new LogEntry(version.Version, this.getEntityIdFunc((T) version.Item)) {
                Action = this.actionLabel,
                Field = this.extractFieldLabelFunc((T) version.Item),
                OldValue = this.extractValueLabelFunc((T) version.Item)
            };
        }

        /// <summary>
        /// The field label and entity id come from the current version; only OldValue reads the
        /// predecessor.
        /// </summary>
        public IEnumerable<LogEntry> AnalyzeUpdatedVersion(IDbParametricItemVersion version,
            IDbParametricItemVersion previousVersion) {
            yield return new LogEntry(version.Version, this.getEntityIdFunc((T) version.Item)) {
                Action = this.actionLabel,
                Field = this.extractFieldLabelFunc((T) version.Item),
                NewValue = this.extractValueLabelFunc((T) version.Item),
                OldValue = this.extractValueLabelFunc((T) previousVersion.Item)
            };
        }
    }
}
