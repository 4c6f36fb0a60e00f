using Infrastructure.Configuration;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Ninject;
using Integration.IFC.ModuleConfiguration;
using Torvoza.Galtenix.Configuration;
using Desktop.Common.Configuration;
using Ninject;

namespace SYVARO.Configuration
{
    /// <summary>
    /// Holds the single application kernel, which the static constructor builds once per AppDomain.
    /// The client's VO windows (FinishesWindow) read it; it is no ICanCreateContainer, as the client
    /// reflects SYVARO.dll beside its own creator and a start configures with one.
    /// </summary>
    public class ContainerCreator
    {
        public static IKernel Kernel;

        static ContainerCreator()
        {
            // Modules are loaded in this order; a type bound by two modules gets two bindings,
            // which causes ambiguity when resolved.
            Kernel = new StandardKernel(new DatabaseModule(),
                                        new SecurityModule(),
                                        new OrmModule(),
                                        new UtilsModule(),
                                        new InfrastructureModule(),
                                        new Midafen2CsLibraryModule(),
                                        new Midafen2Module(),
                                        new CsLibraryModule(),
                                        new Frontend.WPF.Configuration.FrontendWpfNinjectModule(),
                                        new SharedDesktopCommonNinjectModule(),
                                        new IfcModule()
                                        );
        }

        public IContainer CreateContainer()
        {
            // Every container wraps the same shared kernel, so all of them share its singletons.
            return new Container(Kernel);
        }
    }
}
