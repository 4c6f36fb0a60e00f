/*
 * Decides whether a release newer than a given version string exists. The updater's auto-update
 * setting gates the check, the parser lists the versions on the updater's default server, and the
 * highest of them is compared with the parsed current version.
 */
using Desktop.Common.Updates;
using System.Text.RegularExpressions;
using System;
using System.Linq;

namespace AddIns.Updates
{
    public class UpdateChecker : IUpdateChecker
    {
        private IReleaseParser parser;
        private IAppUpdater updater;


        public UpdateChecker(IReleaseParser parser, IAppUpdater updater)
        {
            this.parser = parser;
            this.updater = updater;
        }

        public bool NewVersionAvailable(string version)
        {
            var lastServer = string.Empty;
            // When auto-update is off, no server is contacted; lastServer is filled but not used.
            if (!updater.ShouldAutoUpdate(string.Empty, out lastServer))
            {
                return false;
            }
            
            var currentVersion = ParseVersion(version);
            // Max orders by CompareTo. An empty list, such as the one a failed download produces,
            // gives null.
            var maxVersion = parser.ParseReleases(updater.DefaultUpdateServer).Max();
            if (maxVersion == null)
            {
                return false;
            }

            return currentVersion.CompareTo(maxVersion) < 0;
        }

        private ReleaseVersion ParseVersion(string version)
        {
            var pattern = @"(?'major'\d+).(?'minor'\d+).(?'revision'\d+).(?'build'\d+)";
            Match versionMatch = Regex.Match(version, pattern);
            if (versionMatch.Success)
            {
                var vers = new ReleaseVersion()
                {
                    Major = Convert.ToInt32(versionMatch.Groups["major"].Value),
                    Minor = Convert.ToInt32(versionMatch.Groups["minor"].Value),
                    Revision = Convert.ToInt32(versionMatch.Groups["revision"].Value),
                    Build = Convert.ToInt32(versionMatch.Groups["build"].Value)
                };
                return vers;
            }
            else
            {
                return new ReleaseVersion()
                {
                    Major = 0,
                    Minor = 0,
                    Revision = 0,
                    Build = 0
                };
            }
        }
    }
}
