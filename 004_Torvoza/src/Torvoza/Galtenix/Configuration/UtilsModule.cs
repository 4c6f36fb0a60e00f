/*
 * Binds the UI-thread marshaller, and binds user preferences to the current project's AppData.
 */
using Ninject;
using Ninject.Modules;
using Frontend.WPF.Utils;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Configuration
{
	public class UtilsModule : NinjectModule
	{
		public override void Load()
		{
			Bind<IUiThreadMarshaller>().To<UiThreadMarshaller>();
			Bind<IUserPreferenceService>().ToMethod(GetUserPreferenceService);
			
		}

		static IUserPreferenceService GetUserPreferenceService(Ninject.Activation.IContext context)
		{
			// Read at each resolution, so the preferences always belong to the project that is
			// current then.
			return ProjectBase.CurrentInstance.AppData;
		}
	}
}
