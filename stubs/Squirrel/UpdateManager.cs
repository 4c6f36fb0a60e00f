// Stand-in for Squirrel.Windows (the app's self-updater), which NuGet does not serve here: a small
// working replacement for its update check. A check reads the RELEASES list of the update location (a
// folder or an http address) and offers the releases newer than the installed one (the highest in the
// install folder's packages\RELEASES; none there: every release is newer). It downloads and installs
// nothing, and the install/uninstall hooks and shortcuts do nothing. Its logging is Splat's (served).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Win32;
using Splat;

namespace Squirrel
{
	public interface IUpdateManager : IDisposable, IEnableLogger
	{
		Task<UpdateInfo> CheckForUpdate(bool ignoreDeltaUpdates = false, Action<int> progress = null);
		Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload, Action<int> progress = null);
		Task<string> ApplyReleases(UpdateInfo updateInfo, Action<int> progress = null);
		Task<RegistryKey> CreateUninstallerRegistryEntry();
	}

	public class ReleaseEntry
	{
		public Version Version { get; set; }

		/// <summary>
		/// The releases of a RELEASES list, one "SHA1 file size" line each, the version taken from the
		/// package's name (e.g. galteNix-1.2.3-full.nupkg; a pre-release tag is dropped).
		/// </summary>
		public static IEnumerable<ReleaseEntry> ParseReleaseFile(string fileContents, bool withDeltas)
		{
			return Regex.Matches(fileContents, @"^\s*[0-9A-Fa-f]+\s+\S*?(\d+(?:\.\d+){1,3})(?:-[\w.]+)?-(full|delta)\.nupkg\s+\d+\s*$", RegexOptions.Multiline)
				.Cast<Match>().Where(m => withDeltas || m.Groups[2].Value == "full")
				.Select(m => new ReleaseEntry { Version = new Version(m.Groups[1].Value) });
		}
	}

	public class UpdateInfo
	{
		public List<ReleaseEntry> ReleasesToApply { get; } = new List<ReleaseEntry>();
	}

	public class UpdateManager : IUpdateManager
	{
		private readonly string updateUrlOrPath;

		public UpdateManager(string urlOrPath, string applicationName = null, string rootDirectory = null)
		{
			updateUrlOrPath = urlOrPath;
			string app = applicationName ?? Path.GetFileNameWithoutExtension((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
			RootAppDirectory = Path.Combine(rootDirectory ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), app);
		}

		/// <summary>The folder the app is installed under (root directory, then the app's name).</summary>
		public string RootAppDirectory { get; }

		public Task<UpdateInfo> CheckForUpdate(bool ignoreDeltaUpdates = false, Action<int> progress = null)
		{
			return Task.Run(() =>
			{
				var localReleases = Path.Combine(RootAppDirectory, "packages", "RELEASES");
				var installed = File.Exists(localReleases) ? ReleaseEntry.ParseReleaseFile(File.ReadAllText(localReleases), false).Max(r => r.Version) : null;
				var remoteReleases = Regex.IsMatch(updateUrlOrPath, "^https?://", RegexOptions.IgnoreCase)
					? new WebClient().DownloadString(updateUrlOrPath.TrimEnd('/') + "/RELEASES")
					: File.ReadAllText(Path.Combine(updateUrlOrPath, "RELEASES"));
				var info = new UpdateInfo();
				info.ReleasesToApply.AddRange(ReleaseEntry.ParseReleaseFile(remoteReleases, !ignoreDeltaUpdates).Where(r => installed == null || r.Version > installed));
				progress?.Invoke(100);
				return info;
			});
		}

		public Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload, Action<int> progress = null)
		{
			progress?.Invoke(100);
			return Task.FromResult(0);
		}

		public Task<string> ApplyReleases(UpdateInfo updateInfo, Action<int> progress = null)
		{
			progress?.Invoke(100);
			return Task.FromResult(RootAppDirectory);
		}

		public Task<RegistryKey> CreateUninstallerRegistryEntry() => Task.FromResult<RegistryKey>(null);

		/// <summary>Would start the app again once this process has ended; nothing was updated here.</summary>
		public static Task RestartAppWhenExited(string exeToStart = null, string arguments = null) => Task.FromResult(0);

		public void Dispose() { }
	}

	/// <summary>The hooks Setup.exe/Update.exe call an app with; none is ever called here.</summary>
	public static class SquirrelAwareApp
	{
		public static void HandleEvents(Action<Version> onInitialInstall = null, Action<Version> onAppUpdate = null,
			Action<Version> onAppObsoleted = null, Action<Version> onAppUninstall = null, Action onFirstRun = null, string[] arguments = null)
		{
		}
	}

	public static class EasyModeMixin
	{
		public static void CreateShortcutForThisExe(this IUpdateManager manager) { }
		public static void RemoveShortcutForThisExe(this IUpdateManager manager) { }
	}
}
