using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Infrastructure
{
    public static class GaltenixInfo
    {
        /// <summary>
        /// Returns the version of this build (major, minor, build) only.
        /// Does NOT return the revision.
        /// </summary>
        /// <returns>System.String</returns>
        public static string GetVersion()
        {
            Version v = typeof(GaltenixInfo).Assembly.GetName().Version;
            return String.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Build);
        }

        /// <summary>
        /// Returns the full informational version of this build for display purpose.
        /// This is the full assembly version on stable builds, otherwise the product
        /// version of the assembly file.
        /// </summary>
        /// <returns>System.String</returns>
        public static string GetInformationalVersion()
        {
            if (BuildConfig() == BuildConfigNames.Stable)
                return GetFullVersion();

            return FileVersionInfo.GetVersionInfo(typeof(GaltenixInfo).Assembly.Location).ProductVersion;
        }

        public static string GetFullVersion()
        {
            return typeof(GaltenixInfo).Assembly.GetName().Version.ToString();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool DebugBuild()
        {
#if DEBUG
            return true;
#else
            return false;
#endif
        }

        /// <summary>
        /// Returns the application codename.
        /// </summary>
        public static string ApplicationName()
        {
            return "galteNix";
        }

        /// <summary>
        /// Returns the application name with build configuration appended (except stable and test builds).
        /// </summary>
        public static string ApplicationBuildName()
        {
            string appName = ApplicationName();
            BuildConfigNames buildConfig = BuildConfig();
            switch (buildConfig)
            {
                case BuildConfigNames.Stable:
                case BuildConfigNames.Test:
                    return appName;

                default:
                    return appName + buildConfig;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static BuildConfigNames BuildConfig()
        {
#if STABLE_BUILD
            return BuildConfigNames.Stable;
#elif TEST_BUILD
            return BuildConfigNames.Test;
#elif BETA_BUILD
            return BuildConfigNames.Beta;
#elif DEBUG
            return BuildConfigNames.Debug;
#else
            return BuildConfigNames.Other;
#endif
        }
    }
}
