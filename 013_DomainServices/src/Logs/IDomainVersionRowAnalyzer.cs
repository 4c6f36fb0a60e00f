/*
 * Internal analyzer that turns item versions into LogEntry sequences, with one method each for
 * new, deleted and updated versions; only the update case also receives the previous version.
 */
namespace Domain.Services.Logs
{
    using global::System.Collections.Generic;

    internal interface IDomainVersionRowAnalyzer
    {
        IEnumerable<LogEntry> AnalyzeNewVersion(IDbParametricItemVersion version);
        IEnumerable<LogEntry> AnalyzeDeletedVersion(IDbParametricItemVersion version);
        IEnumerable<LogEntry> AnalyzeUpdatedVersion(IDbParametricItemVersion version, IDbParametricItemVersion previousVersion);
    }
}
