/*
 * Decides whether the installed application may update itself, and supplies a default update
 * server chosen by build configuration. ShouldAutoUpdate runs a fixed sequence of checks and stops
 * at the first one that decides; every refusal fills disableReason. The order is command line and
 * build type first, then a caller-supplied disable flag, then where the executable lives. The
 * executable path is resolved next to the entry assembly and shared by both install-type checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Languages;
using Infrastructure;

namespace Desktop.Common.Updates
{
    public abstract class AppUpdaterBase : IAppUpdater
    {
        protected AppUpdaterBase(string[] commandLineArgs)
        {
            CommandLineArgs = commandLineArgs;
            // Computed once, at construction; it is null when the build configuration matches none
            // of the listed cases.
            DefaultUpdateServer = GetDefaultUpdateUrl();
        }

        public string DefaultUpdateServer
        {
            get;
        }

        public string[] CommandLineArgs { get; }

        public static string GetDefaultUpdateUrl()
        {
            switch (GaltenixInfo.BuildConfig())
            {
                case BuildConfigNames.Alpha:
                    return "https://deploy.example/alpha/";
                case BuildConfigNames.Beta:
                    return "https://deploy.example/beta/";
                case BuildConfigNames.Debug:
                    return "http://devbuilds.example/deploy_debug/";
                case BuildConfigNames.Dev:
                case BuildConfigNames.Test:
                    return "http://devbuilds.example/deploy_debug/";
                case BuildConfigNames.Stable:
                    return "https://deploy.example/stable/";
            }

            return null;
        }

        public bool ShouldAutoUpdate(string disableUpdate, out string disableReason)
        {
            disableReason = string.Empty;

            // The -autoupdate switch, matched case-insensitively, wins over every later check,
            // including debug and test builds.
            if (CommandLineArgs.Contains("-autoupdate", StringComparer.OrdinalIgnoreCase))
            {
                disableReason = string.Empty;
                return true;
            }

            if (GaltenixInfo.DebugBuild())
            {
                disableReason = "Debug build";
                return false;
            }

            if (GaltenixInfo.BuildConfig() == BuildConfigNames.Test)
            {
                disableReason = "Test build";
                return false;
            }

            if (CommandLineArgs.Contains("-standalone", StringComparer.OrdinalIgnoreCase))
            {
                disableReason = "Disabled with command line option '-standalone'";
                return false;
            }

            // Only a value that parses as true disables updates. For example, "True" or "1"
            // disable, while "0", "false", empty text or unparseable text such as "yes" fall
            // through.
            if (ParseBool(disableUpdate) == true)
            {
                disableReason = Language.GetLang("LANG_UPDATE_DISABLED_IN_REGISTRY");
                return false;
            }

            // This throws InvalidOperationException when galteNix.exe is missing from the entry
            // assembly's folder.
            var galtenixExePath = GetGaltenixExeLocation();
            // The administrator-controlled check runs before the self-updating one, so an
            // executable in such a location gets that reason even if an updater is also present.
            if (IsMsiInstalled(galtenixExePath))
            {
                disableReason = Language.GetLang("LANG_UPDATE_DISABLED_ADMINISTRATOR_CONTROLLED");
                return false;
            }

            if (!IsSquirrelInstallation(galtenixExePath))
            {
                disableReason = Language.GetLang("LANG_UPDATE_DISABLED_NOT_SELF_UPDATING");
                return false;
            }

            return true;
        }

        protected string GetGaltenixExeLocation()
        {
            // Falls back to this type's assembly when there is no entry assembly. If the location
            // has no directory part it uses an empty folder, which yields a relative path.
            var galtenixExePath = Path.Combine(Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? GetType().Assembly).Location) ?? string.Empty, "galteNix.exe");
            if (File.Exists(galtenixExePath))
            {
                return galtenixExePath;
            }

            throw new InvalidOperationException("galtenix.exe not found");
        }
        
        private bool? ParseBool(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            bool valAsBool;
            // bool.TryParse ignores case and surrounding spaces. After that any integer is
            // accepted, with nonzero meaning true, so "2" gives true.
            if (bool.TryParse(value, out valAsBool))
            {
                return valAsBool;
            }

            int valAsInt;
            if (int.TryParse(value, out valAsInt))
            {
                return valAsInt != 0;
            }

            return null;
        }

        private bool IsSquirrelInstallation(string galtenixExePath)
        {
            // Looks one folder above the executable's folder. For X\sub\galteNix.exe it tests
            // X\sub\..\Update.exe, which File.Exists resolves to X\Update.exe.
            var updateExePath = Path.Combine(Path.GetDirectoryName(galtenixExePath), "..\\Update.exe");
            return File.Exists(updateExePath);
        }

        private bool IsMsiInstalled(string galtenixExePath)
        {
            var msiInstallLocations = new List<string>
            {
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "App-V"),
                @"C:\ProgramData\App-V\"
            };

            // Does a case-insensitive textual prefix match of the executable path against the
            // 32-bit program files folder and the application-data locations listed above.
            return msiInstallLocations.Any(location => galtenixExePath.StartsWith(location, true, CultureInfo.InstalledUICulture));
        }
    }
}
