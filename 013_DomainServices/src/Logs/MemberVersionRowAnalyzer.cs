using System;
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services.Logs
{
    /// <summary>
    /// Each version gives exactly one entry, with the field and value labels supplied by the
    /// caller's functions.
    /// </summary>
    internal class MemberVersionRowAnalyzer<T> : IDomainVersionRowAnalyzer where T : DbParametricItem
    {
        private readonly string actionLabel;
        private readonly Func<T, string> extractFieldLabelFunc;
        private readonly Func<T, string> extractValueLabelFunc;
        private readonly Func<T, int> getEntityIdFunc;

        /// <summary>
        /// Instantiate with needed data for the LogManger to retrieve data for log analyzing
        /// </summary>
        public MemberVersionRowAnalyzer(string actionLabel, Func<T, string> extractFieldLabelFunc, Func<T, string> extractValueLabelFunc, Func<T, int> getEntityIdFunc)
        {
            this.actionLabel = actionLabel;
            this.extractFieldLabelFunc = extractFieldLabelFunc;
            this.extractValueLabelFunc = extractValueLabelFunc;
            this.getEntityIdFunc = getEntityIdFunc;
        }
        /// <summary>
        /// Returns log for a new version 
        /// </summary>
        public IEnumerable<LogEntry> AnalyzeNewVersion(IDbParametricItemVersion version)
        {
            // version.Item must be a T; otherwise the cast throws InvalidCastException.
            yield return new LogEntry(version.Version, this.getEntityIdFunc((T) version.Item))
            {
                Action = this.actionLabel,
                Field = this.extractFieldLabelFunc((T)version.Item),
                NewValue = this.extractValueLabelFunc((T)version.Item)
            };
        }
        /// <summary>
        /// Returns log for a deleted version 
        /// </summary>
        public IEnumerable<LogEntry> AnalyzeDeletedVersion(IDbParametricItemVersion version)
        {
            yield return new LogEntry(version.Version, this.getEntityIdFunc((T) version.Item))
            {
                Action = this.actionLabel,
                Field = this.extractFieldLabelFunc((T)version.Item),
                OldValue = this.extractValueLabelFunc((T) version.Item)
            };
        }
        /// <summary>
        /// Returns log for an updated version by comparing it with its previous version showing both old and new values
        /// </summary>
        public IEnumerable<LogEntry> AnalyzeUpdatedVersion(IDbParametricItemVersion version, IDbParametricItemVersion previousVersion)
        {
            // The field label comes from the current version, so a renamed field shows its newest
            // label.
            yield return new LogEntry(version.Version, this.getEntityIdFunc((T) version.Item))
            {
                Action = this.actionLabel,
                Field = this.extractFieldLabelFunc((T)version.Item),
                NewValue = this.extractValueLabelFunc((T)version.Item),
                OldValue = this.extractValueLabelFunc((T)previousVersion.Item)
            };
        }
    }
}
