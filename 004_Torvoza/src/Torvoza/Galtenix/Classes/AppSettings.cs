using Frontend.WPF.ClientConfiguration;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The client's per-user settings location for a project: the project's registry keys.
	/// </summary>
	public class AppSettings : IAppSettings
	{
		private readonly ProjectBase project;

		public AppSettings(ProjectBase project)
		{
			this.project = project;
		}

		public string RelativeProjectRegistryKey => project.RelativeProjectRegistryKey;

		public string FullProjectRegistryKey => project.FullProjectRegistryKey;
	}
}
