/*
 * Turns a batch of item versions into log entries, sending each version to the injected row
 * analyzer as new, deleted or updated. Nothing runs until the result is enumerated, and entries
 * come out in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.Log {

    public class DomainVersionAnalyzer {
        private readonly IDomainVersionRowAnalyzer rowAnalyzer;

        public DomainVersionAnalyzer(IDomainVersionRowAnalyzer rowAnalyzer) {
            this.rowAnalyzer = rowAnalyzer;
        }

        public IEnumerable<LogEntry> GetFrom(IEnumerable<IDbParametricItemVersion> versionsToAnalyze) {
            var versions = versionsToAnalyze as IList<IDbParametricItemVersion>
                           ?? versionsToAnalyze.ToList();

            // Predecessor lookup; a duplicate VersionId makes ToDictionary throw.
            var versionsDict = versions.ToDictionary(v => v.Version.VersionId);

            foreach (var version in versions) {
                if (version.Version.PreviousId == null) {
                    foreach (var item in this.rowAnalyzer.AnalyzeNewVersion(version)) {
                        yield return item;
                    }
                } else if (version.Version.NextId == null && version.Version.VersionEnd < DateTime.MaxValue) {
                    foreach (var item in this.rowAnalyzer.AnalyzeDeletedVersion(version)) {
                        yield return item;
                    }
                } else {
                    IDbParametricItemVersion previousVersion;
                    // An update whose predecessor is absent from the batch yields no entry.
                    if (versionsDict.TryGetValue(version.Version.PreviousId.Value, out previousVersion)) {
                        foreach (var item in this.rowAnalyzer.AnalyzeUpdatedVersion(version, previousVersion)) {
                            yield return item;
                        }
                    }
                }
            }
        }
    }
}
