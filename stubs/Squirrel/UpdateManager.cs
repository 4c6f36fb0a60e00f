// Stand-in for Squirrel.Windows (the app's self-updater), which NuGet does not serve here: a plain
// stand-in. It reaches no update server and installs nothing: a check finds no release to apply,
// and the install/uninstall hooks and shortcuts do nothing. Its logging is Splat's (served).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
	}

	public class UpdateInfo
	{
		public List<ReleaseEntry> ReleasesToApply { get; } = new List<ReleaseEntry>();
	}

	public class UpdateManager : IUpdateManager
	{
		public UpdateManager(string urlOrPath, string applicationName = null, string rootDirectory = null)
		{
			string app = applicationName ?? Path.GetFileNameWithoutExtension((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
			RootAppDirectory = Path.Combine(rootDirectory ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), app);
		}

		/// <summary>The folder the app is installed under (root directory, then the app's name).</summary>
		public string RootAppDirectory { get; }

		public Task<UpdateInfo> CheckForUpdate(bool ignoreDeltaUpdates = false, Action<int> progress = null)
		{
			progress?.Invoke(100);
			return Task.FromResult(new UpdateInfo());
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
