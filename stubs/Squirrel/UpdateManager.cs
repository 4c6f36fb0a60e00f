// Stand-in for Squirrel.Windows (the app's self-updater), which NuGet does not serve here: a small
// working replacement for its update check, download and install. A check reads the RELEASES list of the
// update location (a folder or an http address) and offers the releases newer than the installed one (the
// highest in the install folder's packages\RELEASES; none there: every release is newer). A download copies
// the offered packages from there into the install folder's packages. An install unpacks the newest full
// package's lib\<framework> files into the install folder as app-<version> and adds its line to
// packages\RELEASES; delta packages are not applied. A restart starts the newest app-<version>'s program (the
// one running, or the one named) as this process exits. The install/uninstall hooks, shortcuts and
// uninstaller entry do nothing. Its logging is Splat's (served).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Diagnostics;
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
		internal string SHA1 { get; set; }
		internal string Filename { get; set; }
		internal long Filesize { get; set; }
		internal bool IsDelta { get; set; }

		/// <summary>
		/// The releases of a RELEASES list, one "SHA1 file size" line each, the version taken from the
		/// package's name (e.g. galteNix-1.2.3-full.nupkg; a pre-release tag is dropped).
		/// </summary>
		public static IEnumerable<ReleaseEntry> ParseReleaseFile(string fileContents, bool withDeltas)
		{
			return Regex.Matches(fileContents, @"^\s*([0-9A-Fa-f]+)\s+(\S*?(\d+(?:\.\d+){1,3})(?:-[\w.]+)?-(full|delta)\.nupkg)\s+(\d+)\s*$", RegexOptions.Multiline)
				.Cast<Match>().Where(m => withDeltas || m.Groups[4].Value == "full")
				.Select(m => new ReleaseEntry { Version = new Version(m.Groups[3].Value), SHA1 = m.Groups[1].Value, Filename = m.Groups[2].Value,
					Filesize = long.Parse(m.Groups[5].Value), IsDelta = m.Groups[4].Value == "delta" });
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
				var localReleases = Path.Combine(PackagesDirectory, "RELEASES");
				var installed = File.Exists(localReleases) ? ReleaseEntry.ParseReleaseFile(File.ReadAllText(localReleases), false).Max(r => r.Version) : null;
				var remoteReleases = IsHttp
					? new WebClient().DownloadString(updateUrlOrPath.TrimEnd('/') + "/RELEASES")
					: File.ReadAllText(Path.Combine(updateUrlOrPath, "RELEASES"));
				var info = new UpdateInfo();
				info.ReleasesToApply.AddRange(ReleaseEntry.ParseReleaseFile(remoteReleases, !ignoreDeltaUpdates).Where(r => installed == null || r.Version > installed));
				progress?.Invoke(100);
				return info;
			});
		}

		private bool IsHttp => Regex.IsMatch(updateUrlOrPath, "^https?://", RegexOptions.IgnoreCase);

		private string PackagesDirectory => Path.Combine(RootAppDirectory, "packages");

		/// <summary>Copies each release's package from the update location into the install folder's packages.</summary>
		public Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload, Action<int> progress = null)
		{
			return Task.Run(() =>
			{
				Directory.CreateDirectory(PackagesDirectory);
				var releases = releasesToDownload.ToList();
				for (int i = 0; i < releases.Count; i++)
				{
					var target = Path.Combine(PackagesDirectory, Path.GetFileName(releases[i].Filename));
					if (IsHttp)
						using (var client = new WebClient()) client.DownloadFile(updateUrlOrPath.TrimEnd('/') + "/" + releases[i].Filename, target);
					else
						File.Copy(Path.Combine(updateUrlOrPath, releases[i].Filename), target, true);
					progress?.Invoke((i + 1) * 100 / releases.Count);
				}
			});
		}

		/// <summary>
		/// Unpacks the newest full package of the update into the install folder as app-&lt;version&gt; and
		/// records it in packages\RELEASES; answers the new app folder (the install folder when nothing is newer).
		/// </summary>
		public Task<string> ApplyReleases(UpdateInfo updateInfo, Action<int> progress = null)
		{
			return Task.Run(() =>
			{
				if (!updateInfo.ReleasesToApply.Any())
				{
					progress?.Invoke(100);
					return RootAppDirectory;
				}
				var newest = updateInfo.ReleasesToApply.Max(r => r.Version);
				var release = updateInfo.ReleasesToApply.FirstOrDefault(r => r.Version == newest && !r.IsDelta)
					?? throw new InvalidOperationException("The newest release has no full package; delta packages are not applied here");

				var appDirectory = Path.Combine(RootAppDirectory, "app-" + release.Version);
				using (var package = ZipFile.OpenRead(Path.Combine(PackagesDirectory, Path.GetFileName(release.Filename))))
				{
					foreach (var entry in package.Entries)
					{
						var file = Regex.Match(entry.FullName.Replace('\\', '/'), "^lib/[^/]+/(.*[^/])$");
						if (!file.Success)
							continue;
						var target = Path.Combine(appDirectory, file.Groups[1].Value);
						Directory.CreateDirectory(Path.GetDirectoryName(target));
						entry.ExtractToFile(target, true);
					}
				}
				File.AppendAllText(Path.Combine(PackagesDirectory, "RELEASES"), $"{release.SHA1} {Path.GetFileName(release.Filename)} {release.Filesize}\n");
				progress?.Invoke(100);
				return appDirectory;
			});
		}

		public Task<RegistryKey> CreateUninstallerRegistryEntry() => Task.FromResult<RegistryKey>(null);

		/// <summary>
		/// Starts exeToStart (by default the running program's file) from the newest app-&lt;version&gt; folder
		/// beside the running one, with the arguments, as this process exits.
		/// </summary>
		public static Task RestartAppWhenExited(string exeToStart = null, string arguments = null)
		{
			var running = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
			var newest = new DirectoryInfo(Path.GetDirectoryName(Path.GetDirectoryName(running))).GetDirectories("app-*")
				.Select(d => new { Folder = d.FullName, Version = Version.TryParse(d.Name.Substring(4), out var v) ? v : null })
				.Where(d => d.Version != null).OrderBy(d => d.Version).LastOrDefault();
			var exe = Path.Combine(newest?.Folder ?? Path.GetDirectoryName(running), Path.GetFileName(exeToStart ?? running));
			if (!File.Exists(exe))
				throw new Win32Exception(2, "The program to restart was not found: " + exe);
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => Process.Start(new ProcessStartInfo(exe, arguments ?? string.Empty) { UseShellExecute = false });
			return Task.FromResult(0);
		}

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
