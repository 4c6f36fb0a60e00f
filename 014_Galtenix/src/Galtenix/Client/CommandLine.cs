using System;
using System.Linq;

namespace Galtenix.Client
{
    /// <summary>
    /// Simple static utility class for command line functionality. 
    /// </summary>
    static class CommandLine
    {
        internal const string Debug = "-debug";

        /// <summary>
        /// If true, try to launch the application even if there is another application supporting URIs
        /// </summary>
        internal const string IgnoreUriOtherRunningApplications = "-ignore-other-apps";

        internal static bool CommandLineHasParameter(string key)
        {
            // Whole-argument match ignoring case: "-DEBUG" matches, "-debug=1" does not. The
            // executable path is included in the list.
            return Environment.GetCommandLineArgs().Any(i => StringComparer.OrdinalIgnoreCase.Equals(i, key));
        }

    }
}
