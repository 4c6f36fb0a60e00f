/*
 * Builds one Ninject kernel from the listed modules and hands it to ContainerFactory to produce
 * the application's container. The kernel sits in a static field, so it is created once, when the
 * class is first used. Every CreateContainer call then reuses that same kernel. Two of the loaded
 * modules, DesktopCommonNinjectModule and IntegrationConceptsNinjectModule, are defined in this
 * folder.
 */
using Desktop.Articles.Configuration;
using Desktop.Common.Configuration;
using Desktop.Common.MainViews.Dialogs;
using Desktop.Common.Occurrences;
using Desktop.Common.Occurrences.Import;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Desktop.Ifc.Configuration;
using Desktop.Reports.Configuration;
using Desktop.Rooms.Configuration;
using Desktop.Systems.Configuration;
using Domain.Services;
using Frontend.Controls.WPF.Configuration;
using Frontend.WPF.Configuration;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Ninject;
using Integration.Components.Configuration;
using Integration.Ifc.Configuration;
using Ninject;
using Torvoza.Galtenix.Configuration;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Systems;

namespace Galtenix.Client.Configuration
{
    class ContainerCreator : ICanCreateContainer
    {
        /// <summary>
        /// Modules are loaded in the order given, and a later module's bindings are added next to
        /// earlier ones rather than replacing them. An exception thrown by any module's Load
        /// surfaces as a TypeInitializationException the first time this class is used.
        /// </summary>
        private static readonly IKernel Kernel = new StandardKernel(
            // Core framework
            new LegacyInfrastructureNinjectModule(),

            // Domain
            new DomainNinjectModule(),
            new ExternalConnectionsNinjectModule(),

            // Domain Services
            new DomainServicesNinjectModule(),

            // Database
            new DatabaseNinjectModule(),
            new SecurityNinjectModule(),
            new OrmNinjectModule(),
            new UtilsNinjectModule(),

            // Integration
            new IntegrationIfcNinjectModule(),
            new IntegrationConceptsNinjectModule(),

            // CsLibrary
            new Midafen2CsLibraryNinjectModule(),
            new CsLibraryNinjectModule(),
            new SharedCsLibraryModule(),

            // Frontend
            new FrontendWpfNinjectModule(),

            // Desktop
            new DesktopCommonNinjectModule(),
            new ArticleNinjectModule(),
            new RoomNinjectModule(),
            new SystemNinjectModule(),
            new ControlsNinjectModule(),
            new SharedDesktopCommonNinjectModule(),
            new ReportsNinjectConfiguration(),

            // Application
            new GaltenixClientNinjectModule()
        );

        /// <summary>
        /// Wraps the shared static kernel, so calling this twice does not rebuild any bindings.
        /// </summary>
        public IContainer CreateContainer()
        {
            return ContainerFactory.Create(Kernel);
        }
    }
}
