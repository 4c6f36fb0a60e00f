/*
 * Contracts for update checks: fetching release text from a URL, parsing releases for an update
 * server, and detecting a newer version.
 */
using System.Collections.Generic;

namespace AddIns.Updates
{
    public interface IReleaseClient
    {
        string GetReleases(string url);
    }

    public interface IReleaseParser
    {
        List<ReleaseVersion> ParseReleases(string defaultUpdateServer);
    }

    public interface IUpdateChecker
    {
        bool NewVersionAvailable(string version);
    }
}
