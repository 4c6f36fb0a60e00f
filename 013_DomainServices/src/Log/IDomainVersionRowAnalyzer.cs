/*
 * Turns item versions into log entries for a creation, a deletion or an update. An update also
 * takes the previous version to compare against.
 */
using System.Collections.Generic;

namespace Domain.Services.Log
{
	public interface IDomainVersionRowAnalyzer
	{
		IEnumerable<LogEntry> AnalyzeNewVersion(IDbParametricItemVersion version);
		IEnumerable<LogEntry> AnalyzeDeletedVersion(IDbParametricItemVersion version);
		IEnumerable<LogEntry> AnalyzeUpdatedVersion(IDbParametricItemVersion version, IDbParametricItemVersion previousVersion);
	}
}
