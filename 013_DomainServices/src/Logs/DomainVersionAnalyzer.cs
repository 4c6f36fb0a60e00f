/*
 * Turns a set of stored item versions into log entries by classifying each version and passing it
 * to the injected row analyzer. A version with no predecessor counts as new. One with no successor
 * and an end time before DateTime.MaxValue counts as deleted. Any other version is an update and
 * is compared with its predecessor, which must be in the same input set. Results are produced
 * lazily, so no analysis runs until the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Logs
{
    /// <summary>
    ///     Analyzes versions and returns LogEntries with copies of ParametricItems
    /// </summary>
    internal class DomainVersionAnalyzer
    {
        private readonly IDomainVersionRowAnalyzer rowAnalyzer;
        /// <summary>
        ///     Instantiate with needed data for the Analysis
        /// </summary>
        public DomainVersionAnalyzer(IDomainVersionRowAnalyzer rowAnalyzer)
        {
            this.rowAnalyzer = rowAnalyzer;
        }
        /// <summary>
        ///     Returns LogEntries for the given versions. Does NOT return Publish & Validate actions.
        /// </summary>
        public IEnumerable<LogEntry> GetFrom(IEnumerable<IDbParametricItemVersion> versionsToAnalyze)
        {
            // Materializes the input once so that building the dictionary and running the loop do
            // not enumerate a lazy source twice; an input that is already a list is reused as is.
            var versions = versionsToAnalyze as IList<IDbParametricItemVersion> ?? versionsToAnalyze.ToList();
            // ToDictionary throws if two versions share a VersionId, so the input must hold each
            // version only once.
            var versionsDict = versions.ToDictionary(v => v.Version.VersionId);
            foreach (var currVersion in versions)
            {
                // This check comes first, so a version that both starts a chain and has ended is
                // logged as new, not deleted.
                if (currVersion.Version.PreviousId == null)
                {
                    foreach (var x in this.rowAnalyzer.AnalyzeNewVersion(currVersion))
                        yield return x;
                }
                else if (currVersion.Version.NextId == null && currVersion.Version.VersionEnd < DateTime.MaxValue)
                {
                    // A version with no successor whose VersionEnd equals DateTime.MaxValue is
                    // still open, so it skips this branch and falls through to the update case.
                    foreach (var x in this.rowAnalyzer.AnalyzeDeletedVersion(currVersion))
                        yield return x;
                }
                else
                {
                    IDbParametricItemVersion currPreviousVersion;
                    // An update whose predecessor is not in the input set yields no entries at
                    // all.
                    if (versionsDict.TryGetValue(currVersion.Version.PreviousId.Value, out currPreviousVersion))
                    {
                        foreach (var x in this.rowAnalyzer.AnalyzeUpdatedVersion(currVersion, currPreviousVersion))
                            yield return x;
                    }
                }
            }
        }
    }
  }
