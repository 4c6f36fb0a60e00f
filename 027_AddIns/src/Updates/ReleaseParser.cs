/*
 * Fetches a releases listing through the injected client and builds one version from each pattern
 * match found in the text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace AddIns.Updates
{
    public class ReleaseParser : IReleaseParser
    {
        private IReleaseClient releaseClient;


        public ReleaseParser(IReleaseClient releaseClient)
        {
            this.releaseClient = releaseClient;
        }

        public List<ReleaseVersion> ParseReleases(string url)
        {
            return Parse(releaseClient.GetReleases(url));
        }

        private List<ReleaseVersion> Parse(string input)
        {
            // Example: "ABC pkg-1.2.3-full-45.nupkg" yields 1.2.3.45. An empty string, which the
            // client returns on failure, yields an empty list.
            string pattern = @"\S+\s\S+-(?'major'\d+)\.(?'minor'\d+)\.(?'revision'\d+)-.+-(?'build'\d+).+";
            List<ReleaseVersion> versions = new List<ReleaseVersion>();
            foreach (Match match in Regex.Matches(input, pattern, RegexOptions.IgnoreCase))
            {
                // Each group is parsed with Convert.ToInt32, so a digit run too large for an int
                // throws OverflowException.
                var version = new ReleaseVersion()
                {
                    Build = Convert.ToInt32(match.Groups["build"].Value),
                    Major = Convert.ToInt32(match.Groups["major"].Value),
                    Minor = Convert.ToInt32(match.Groups["minor"].Value),
                    Revision = Convert.ToInt32(match.Groups["revision"].Value)
                };
                versions.Add(version);
            }
            return versions;
        }
    }
}
