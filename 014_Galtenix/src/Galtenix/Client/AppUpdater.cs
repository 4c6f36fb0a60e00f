/*
 * Decides at startup whether automatic updating may run, then runs Squirrel update checks on a
 * background task and reports their progress through the global messenger. The constructor reads
 * the DisableAutoUpdate registry value and subscribes to status queries.
 * HandleSquirrelEventsAndExit reacts to Squirrel's command-line events. BeginCheckForUpdates
 * claims a named system event, resolves the update location and starts DoUpdateAppAsync. Progress
 * stores each status in fields that QueryUpdateStatus later copies out, and any refusal sets
 * Enabled to false with a translated reason.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Desktop.Common.Updates;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Infrastructure.Extensions;
using Languages;
using Microsoft.Win32;
using Splat;

namespace Galtenix.Client
{
    internal sealed class AppUpdater : AppUpdaterBase, IDisposable
    {
        /// <summary>
        /// Stays null except in debug builds, where it is the temp folder; it is passed to Squirrel
        /// as its root directory.
        /// </summary>
        readonly string rootDir;

        /// <summary>
        /// Named event that marks a running check. It stays open after a check starts and is
        /// released only through RemoveUpdateBlocker, which runs from Dispose, from a later
        /// BeginCheckForUpdates call or when a check is refused.
        /// </summary>
        EventWaitHandle checkForUpdatesBlocker;
        Squirrel.UpdateManager updateManager;
        /// <summary>
        /// Set on the calling thread just before the task starts and cleared in DoUpdateAppAsync's
        /// finally block, so status queries see true for the whole run.
        /// </summary>
        bool updateInProgress;

        AppUpdaterProgress currentUpdateStatus;
        string currentUpdateStatusName;
        int currentUpdateProgress;
        string currentUpdateResult;

        /// <summary>
        /// Translated reason why Enabled is false, returned as UpdateResult to status queries.
        /// </summary>
        private string disableReason;
        public bool Enabled { get; private set; }

        public AppUpdater(string[] commandLineArgs)
            : base(commandLineArgs)
        {
            disableReason = string.Empty;
            // The subscription is made before the Enabled check, so queries are answered with the
            // Disabled status even when updating is off.
            Messenger.GlobalMessenger.SubscribeTo<AppUpdateQueryUpdateStatusEvent>(QueryUpdateStatus);

            // GetValue returns null for a missing key and the empty-string default for a missing
            // value name; a non-string value also becomes null through the as cast.
            var registryDisable = Registry.GetValue(@"HKEY_CURRENT_USER\Software\galtenix", "DisableAutoUpdate", string.Empty) as string;
            Enabled = ShouldAutoUpdate(registryDisable, out disableReason);

            if (!Enabled)
            {
                return;
            }

            rootDir = null;

            if (GaltenixInfo.DebugBuild())
            {
                rootDir = Path.GetTempPath();
                FileSystemHelper.ForceDirectory(Path.Combine(rootDir, "bin"));
            }
        }

        /// <summary>
        /// Hands the filtered command line to HandleEvents: the install and update callbacks create
        /// a shortcut for this exe, uninstall removes it, and the obsolete and first-run callbacks
        /// do nothing. The temporary manager is disposed afterwards and is separate from the
        /// updateManager field.
        /// </summary>
        public void HandleSquirrelEventsAndExit()
        {
            if (!Enabled)
            {
                return;
            }

            using (var tmpUpdateManager = new Squirrel.UpdateManager(DefaultUpdateServer ?? string.Empty, rootDirectory: rootDir))
            {
                Squirrel.SquirrelAwareApp.HandleEvents(
                    version =>
                    {
                        Squirrel.EasyModeMixin.CreateShortcutForThisExe(tmpUpdateManager);
                    },
                    version =>
                    {
                        Squirrel.EasyModeMixin.CreateShortcutForThisExe(tmpUpdateManager);
                    },
                    version => { },
                    version =>
                    {
                        Squirrel.EasyModeMixin.RemoveShortcutForThisExe(tmpUpdateManager);
                    },
                    () => { },
                    PatchCommandLineVersion(CommandLineArgs));
            }
        }

        /// <summary>
        /// The location falls back from the argument to the UpdateServer registry value and then to
        /// DefaultUpdateServer. The check is refused, with Enabled set to false and a reason
        /// stored, when the event name is already taken, no location remains, or the install folder
        /// is not writable. After such a refusal, every later call returns at once.
        /// </summary>
        public void BeginCheckForUpdates(string updatesLocation)
        {
            if (!Enabled)
            {
                return;
            }

            // Because the build configuration is part of the name, builds with different
            // configurations do not block each other.
            var blockerName = $@"galteNixUpdateBlocker_{GaltenixInfo.BuildConfig()}";
            bool createdNew;
            // Releases this object's own earlier handle first; otherwise a repeat call in the same
            // process would find the name open and treat itself as another instance.
            RemoveUpdateBlocker();
            checkForUpdatesBlocker = new EventWaitHandle(false, EventResetMode.AutoReset, blockerName, out createdNew);
            if (!createdNew && Enabled)
            {
                Enabled = false;
                disableReason = Language.GetLang("LANG_UPDATE_ALREADY_IN_PROGRESS");
                return;
            }

            if (string.IsNullOrEmpty(updatesLocation))
            {
                updatesLocation = Registry.GetValue(@"HKEY_CURRENT_USER\Software\galtenix", "UpdateServer", DefaultUpdateServer) as string;
            }

            updatesLocation = updatesLocation ?? DefaultUpdateServer;
            if (string.IsNullOrEmpty(updatesLocation))
            {
                Enabled = false;
                disableReason = Language.GetLang("LANG_UPDATE_NO_LOCATION");
                RemoveUpdateBlocker();
                return;
            }

            updateManager?.Dispose();
            updateManager = new Squirrel.UpdateManager(updatesLocation ?? DefaultUpdateServer, rootDirectory: rootDir);
            // RootAppDirectory is where Squirrel installs releases, so a folder without write
            // access turns updating off before any download starts.
            if (!Frontend.Infrastructure.ClientUtil.HasWritePermissionOnDir(updateManager.RootAppDirectory))
            {
                Enabled = false;
                disableReason = Language.GetLang("LANG_UPDATE_NO_INSTALL_FOLDER_ACCESS");
                updateManager?.Dispose();
                RemoveUpdateBlocker();
                return;
            }

            updateInProgress = true;

            // The caller does not wait for this task. Exceptions rethrown by InternalDoUpdateApp
            // arrive here and are published as an Error progress carrying their message.
            Task.Run(async () =>
            {
                try
                {
                    await DoUpdateAppAsync(updateManager);
                }
                catch (Exception exception)
                {
                    Progress(AppUpdaterProgress.Error, Language.GetLang("LANG_ERROR"), 100, exception.Message);
                }
            });
        }

        public void Dispose()
        {
            if (updateManager != null)
            {
                updateManager.Dispose();
                updateManager = null;
            }

            RemoveUpdateBlocker();
        }

        private void RemoveUpdateBlocker()
        {
            checkForUpdatesBlocker?.Dispose();
            checkForUpdatesBlocker = null;
        }

        /// <summary>
        /// The snapshot is stored before it is published, so a query that arrives later returns the
        /// same values as the last message.
        /// </summary>
        private void Progress(AppUpdaterProgress status, string statusName, int percentProgress, string additionalInfo = null)
        {
            currentUpdateStatus = status;
            currentUpdateResult = additionalInfo;
            currentUpdateStatusName = statusName;
            currentUpdateProgress = percentProgress;
            var message = new AppUpdaterProgressMessageEvent
            {
                Status = currentUpdateStatus,
                StatusName = currentUpdateStatusName,
                ProgressPercent = percentProgress,
                UpdateResult = currentUpdateResult
            };
            Messenger.GlobalMessenger.Publish(message);
        }

        async Task<Squirrel.ReleaseEntry> DoUpdateAppAsync(Squirrel.IUpdateManager updateManager)
        {
            Progress(AppUpdaterProgress.Checking, "LANG_LOOKINGFORNEWVERSION", 0);
            updateManager.Log().Info("Starting automatic update");

            try
            {
                return await InternalDoUpdateApp(updateManager);
            }
            finally
            {
                // Runs whether the update returned or threw, so updateInProgress does not stay
                // true after a failed run.
                updateInProgress = false;
            }
        }

        /// <summary>
        /// Each pass checks for updates, downloads, applies and writes the uninstaller entry. The
        /// first failure in any step retries the whole sequence once with delta packages ignored.
        /// On the second failure, the exact lock message returns null with no error published. Any
        /// other failure publishes an Error status; after that, a WebException returns null and
        /// anything else is rethrown.
        /// </summary>
        async Task<Squirrel.ReleaseEntry> InternalDoUpdateApp(Squirrel.IUpdateManager updateManager)
        {

            bool ignoreDeltaUpdates = false;

            while (true)
            {
                try
                {
                    if (GaltenixInfo.DebugBuild())
                    {
                        await Task.Delay(TimeSpan.FromSeconds(5));
                    }

                    // Each phase reports Squirrel's percentage under its own status, so the
                    // percentage starts again as the run moves from checking to downloading to
                    // installing.
                    var updateInfo = await updateManager.CheckForUpdate(ignoreDeltaUpdates, x => Progress(AppUpdaterProgress.Checking, "LANG_LOOKINGFORNEWVERSION", x));
                    await updateManager.DownloadReleases(updateInfo.ReleasesToApply, x => Progress(AppUpdaterProgress.Downloading, "LANG_DOWNLOADING", x));
                    await updateManager.ApplyReleases(updateInfo, x => Progress(AppUpdaterProgress.Installing, "LANG_INSTALLING", x));
                    await updateManager.CreateUninstallerRegistryEntry();

                    // Takes the highest version among the releases just applied: applying 1.4.0
                    // and 1.5.0 gives 1.5.0, and an empty list gives null, which means the app is
                    // already current.
                    var result = updateInfo.ReleasesToApply.Any() ? updateInfo.ReleasesToApply.MaxItem(x => x.Version) : null;

                    if (result == null)
                    {
                        Progress(AppUpdaterProgress.LatestVersion, "LANG_NO_NEW_VERSION_AVAILABLE", 100);
                    }
                    else
                    {
                        Progress(AppUpdaterProgress.NewVersionAvailable, "LANG_NEWVERSION_RESTART", 100, result.Version.ToString());
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    updateManager.Log().ErrorException("Error updating", ex);

                    if (!ignoreDeltaUpdates)
                    {
                        ignoreDeltaUpdates = true;
                        updateManager.Log().Info("Retry without using delta updates");
                        continue;
                    }

                    if (ex.Message == "Couldn't acquire lock, is another instance running")
                    {
                        return null;
                    }

                    Progress(AppUpdaterProgress.Error, "LANG_ERROR", 100, ex.Message);

                    if (ex is WebException)
                    {
                        return null;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the answer into the event object it receives. When updating is disabled it
        /// reports a fixed Disabled status at 0% with the reason. Otherwise it reports the last
        /// Progress snapshot plus updateInProgress; before the first Progress call, those fields
        /// still hold their defaults.
        /// </summary>
        private void QueryUpdateStatus(AppUpdateQueryUpdateStatusEvent appUpdateQueryUpdateStatusEvent)
        {
            if (!Enabled)
            {
                appUpdateQueryUpdateStatusEvent.Status = AppUpdaterProgress.Disabled;
                appUpdateQueryUpdateStatusEvent.StatusName = "LANG_AUTOUPDATE_DISABLED";
                appUpdateQueryUpdateStatusEvent.UpdateInProgress = false;
                appUpdateQueryUpdateStatusEvent.ProgressPercent = 0;
                appUpdateQueryUpdateStatusEvent.UpdateResult = disableReason;
            }
            else
            {
                appUpdateQueryUpdateStatusEvent.Status = currentUpdateStatus;
                appUpdateQueryUpdateStatusEvent.StatusName = currentUpdateStatusName;
                appUpdateQueryUpdateStatusEvent.UpdateInProgress = updateInProgress;
                appUpdateQueryUpdateStatusEvent.ProgressPercent = currentUpdateProgress;
                appUpdateQueryUpdateStatusEvent.UpdateResult = currentUpdateResult;
            }
        }

        /// <summary>
        /// The Conditional attribute drops calls to this method from builds without the DEBUG
        /// symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void MakeFakeUpdateExe()
        {
            var fakeUpdateExeLocation = Path.Combine(Path.GetDirectoryName(GetGaltenixExeLocation()), @"..\update.exe");
            if (!File.Exists(fakeUpdateExeLocation))
            {
                File.WriteAllText(fakeUpdateExeLocation, "Dummy exe");
            }
        }

        string[] PatchCommandLineVersion(string[] commandLine)
        {
            string[] patchedArgs = RemoveOtherOptions(commandLine);

            if (patchedArgs.Length != 2)
            {
                return commandLine;
            }

            var option = patchedArgs[0];
            switch (option)
            {
                case "--squirrel-install":
                case "--squirrel-updated":
                case "--squirrel-obsolete":
                case "--squirrel-uninstall":
                    {
                        patchedArgs[1] = FixSemanticVersion(patchedArgs[1]);
                        break;
                    }
            }

            return patchedArgs;
        }

        string[] RemoveOtherOptions(string[] commandLine)
        {
            return commandLine.Where(arg => arg.StartsWith("--squirrel") || char.IsDigit(arg[0])).ToArray();
        }

        /// <summary>
        /// A version that Version.TryParse accepts is returned in its formatted form. Otherwise, a
        /// three-part version is split at the dashes in its last part: 1.2.3-beta4 gives 1, 2, 3
        /// and a revision taken from the last dash piece, beta4, which becomes 4. Anything without
        /// exactly three dot parts is returned unchanged.
        /// </summary>
        string FixSemanticVersion(string semanticVersion)
        {
            Version version;
            if (Version.TryParse(semanticVersion, out version))
            {
                return version.ToString();
            }

            var parts = semanticVersion.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3)
            {
                return semanticVersion;
            }

            var patchRev = parts[2].Split(new[] { "-" }, StringSplitOptions.None);

            var major = parts[0];
            var minor = parts[1];
            var patch = patchRev[0];
            var rev = patchRev.Last();

            var versionMajor = VersionIntParse(major);
            var versionMinor = VersionIntParse(minor);
            var versionPatch = VersionIntParse(patch);
            var versionRev = VersionIntParse(rev);

            return new Version(versionMajor, versionMinor, versionPatch, versionRev).ToString();
        }

        /// <summary>
        /// Tries the whole part first, then its digits alone: beta4 gives 4, while beta gives 0
        /// because an empty string does not parse. Values too large for int also end as 0.
        /// </summary>
        int VersionIntParse(string versionPart)
        {
            int parsed;
            if (int.TryParse(versionPart, out parsed))
            {
                return parsed;
            }

            versionPart = new string(versionPart.Where(char.IsDigit).ToArray());
            if (int.TryParse(versionPart, out parsed))
            {
                return parsed;
            }

            return 0;
        }
    }
}
