/*
 * Configures the Ninject container for the desktop client by mapping service interfaces to
 * implementations, factory methods or values read from the running application. Many bindings
 * resolve at request time from the current project or main window, so each injection sees whatever
 * is current at that moment. Several services are chosen by the shape of the request. Conditions
 * such as target attributes, the exact receiving type, the active perspective, the outermost
 * requesting service or an import ancestor decide between candidates. Singletons are declared only
 * where InSingletonScope is written, and all other bindings give a new instance or a fresh lookup
 * per resolution.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Windows;
using Desktop.Articles.Navigation;
using Desktop.Articles.ViewModels;
using Desktop.Common;
using Desktop.Common.Configuration;
using Desktop.Common.Images.Services;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Panes;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.PaneStatus;
using Desktop.Common.Registry;
using Desktop.Common.Toolbar.Controls;
using Desktop.Ifc.AttributeConfigurations;
using Desktop.Systems.Navigation;
using Desktop.Systems.Lists;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Domain.Services.Filter;
using Domain.Services.FilterConditions.Providers;
using Galtenix.Client.Bim;
using Galtenix.Client.MainViews;
using Galtenix.Client.MainViews.Articles;
using Galtenix.Client.MainViews.Firms;
using Galtenix.Client.MainViews.Rooms;
using Galtenix.Client.MainViews.RoomTemplates;
using Galtenix.Client.MainViews.Systems;
using Galtenix.Client.Shell;
using Galtenix.Client.Shell.Perspectives;
using Galtenix.Client.Status;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Import;
using Integration.Ifc;
using Integration.Ifc.Articles;
using Integration.Ifc.Occurrences;
using Integration.Ifc.Room;
using Integration.Ifc.Systems;
using Ifc.Base;
using Infrastructure.Data;
using Infrastructure.Units;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.TypeDiscovery;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Library;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Syntax;

namespace Galtenix.Client.Configuration
{
    /// <summary>
    /// Ninject module whose Load registers every binding. Its private helpers are the factory
    /// methods those bindings call during resolution.
    /// </summary>
    class GaltenixClientNinjectModule : NinjectModule
    {
        public override void Load()
        {
            // Ninject prefers a matching conditional binding over an unconditional one. Targets
            // marked with PerspectiveContextAttribute therefore always get the factory's
            // perspective mediator, never the dialog mediator from the fallback below.
            Bind<Mediator>().ToMethod(context => MediatorFactory.GetOrCreateMediator(context)).WhenTargetHas<PerspectiveContextAttribute>();
            // Used for every other target. GetOrCreateMediator returns the current dialog mediator
            // when one exists and otherwise falls back to the factory.
            Bind<Mediator>().ToMethod(GetOrCreateMediator);

            // Every request gets the same shared manager instance rather than a new provider.
            Bind<IDisplayablePropertiesProviderFactory>().ToMethod(context => DbParametricItemDisplayablePropertiesProviderManager.Instance);

            Bind<ILayoutMenuProvider>().To<LayoutMenuProvider>();

            Bind<IPaneFactory>().To<PaneFactory>();
            // PanesViewModel (ContentFactory's perspective content) takes the view of its panes and views menu.
            Bind<IPaneAndToolbarView>().To<PaneAndToolbarView>();
            // ProjectBase.CurrentInstance is read and cast to Project on each resolution, so the
            // manager is tied to whichever project is open then. The cast throws if the current
            // instance is not a Project.
            Bind<IRoomTemplateRdsFieldDataManager>().ToConstructor(context => new StdRFPFieldDataManager((Project)ProjectBase.CurrentInstance));
            Bind<IRoomGroupRdsFieldDataManager>().ToConstructor(context => new RfpZoneFieldDataManager((Project)ProjectBase.CurrentInstance));
            Bind<IArticleFieldDataManager>().ToMethod(context => new ArticleFieldDataManager((Project)ProjectBase.CurrentInstance));
            Bind<IProductFieldDataManager>().ToMethod(context => new ProductFieldDataManager((Project)ProjectBase.CurrentInstance));
            Bind<IExistingEquipmentFieldDataManager>().ToMethod(context => new ExistingArticleFieldDataManager((Project)ProjectBase.CurrentInstance));
            Bind<IRoomRdsFieldHistoryDataManager>().ToConstructor(context => new RFPFieldHistoryDataManager((Project)ProjectBase.CurrentInstance));

            // Registered as a singleton, so every consumer shares one resolver for the lifetime of
            // the kernel.
            Bind<IImageUploadServiceResolver>().To<ImageUploadServiceResolver>().InSingletonScope();
            BindLayoutsToRespectivePerspectives();
            
            // Each of these three bindings asks the kernel for the current EquipmentListType and
            // picks the finishes or the regular toolbar group accordingly.
            Bind<IEquipmentListToolbarGroup>().ToMethod(CreateToolbarGroup);
            Bind<IRoomEquipmentListToolbarGroup>().ToMethod(CreateToolbarGroupForRooms);
            Bind<IRoomTemplateEquipmentListToolbarGroup>().ToMethod(CreateToolbarGroupForRoomTemplates);
            
            Bind<IViewsMenuProvider>().ToMethod(CreateViewsMenuProvider);

            // These Systems bindings apply only when the request happens inside the Systems
            // perspective. No other binding for these interfaces is registered in this module.
            Bind<INavigationFilterProvider>().To<SystemNavigationFilterProvider>().WhenInPerspective(ModuleType.Systems);
            Bind<INavigationPaneViewModelProvider>().To<SystemNavigationPaneViewModelProvider>().WhenInPerspective(ModuleType.Systems);
            Bind<IPerspectiveFilterGroupProvider>().To<SystemPerspectiveArticleFilterGroupProvider>().WhenInPerspective(ModuleType.Systems);
            Bind<IPerspectiveNinjectHelper>().To<PerspectiveNinjectHelper>();

            Bind<IIfcFileOperations>().To<IfcFileOperations>();
            // The result can be null when no IFC data source is current.
            Bind<IIfcObjectStore>().ToMethod(GetObjectStore);
            // Consumers get a delegate instead of a value, so each call re-reads the registry and
            // sees the data source current at that moment.
            Bind<Func<IIfcObjectStore>>().ToMethod(GetObjectStoreFunc);
            Bind<IExternalDataSourceRegistry>().To<ExternalDataSourceRegistry>().InSingletonScope();
            Bind<IIfcExceptionHandler>().To<IfcExceptionHandler>();
            Bind<IMidafenImportViewModelWrapper>().To<MidafenImportViewModelWrapper>();
            // The article configuration is not bound directly. Each resolution asks the
            // configuration provider for it.
            Bind<IHaveArticleConfiguration>().ToMethod(context => context.Kernel.Get<IIfcConfigurationProvider>().GetArticleConfiguration());
            Bind<IArticleIfcConfigurationProvider>().To<ArticleIfcConfigurationProvider>().InSingletonScope();
            Bind<IRoomIfcConfigurationManager>().To<RoomIfcConfigurationManager>().InSingletonScope();
            Bind<IOccurrenceIfcConfigurationManager>().To<OccurrenceIfcConfigurationManager>().InSingletonScope();
            Bind<ISystemIfcConfigurationManager>().To<SystemIfcConfigurationManager>().InSingletonScope();
            Bind<IOpenIfcConfigurationDialog>().To<OpenIfcConfigurationDialog>();
            // IfcExceptionHandler serves both interfaces without a singleton scope, so each
            // interface resolution creates its own handler.
            Bind<IExternalDataSourceExceptionHandler>().To<IfcExceptionHandler>();
            Bind<ILinkedItemAttributeConfigurationProvider>().To<LinkedItemAttributeConfigurationProvider>();
            Bind<IIfcFileStatus>().To<IfcFileStatus>().InSingletonScope();

            // Each call of the injected Func resolves a new configuration from the kernel rather
            // than reusing one captured at injection time.
            Bind<Func<ArticlePerspectiveToolbarConfiguration>>().ToMethod(context => () => context.Kernel.Get<ArticlePerspectiveToolbarConfiguration>());
            Bind<Func<FirmsPerspectiveToolbarConfiguration>>().ToMethod(context => () => context.Kernel.Get<FirmsPerspectiveToolbarConfiguration>());
            Bind<Func<SystemPerspectiveToolbarConfiguration>>().ToMethod(context => () => context.Kernel.Get<SystemPerspectiveToolbarConfiguration>());            
            // This perspective module binding matches only when the receiving type is exactly
            // FunctionProgramViewModel.
            Bind<IPerspectiveModule>().To<MainViews.FunctionProgram.FunctionProgramPerspectiveView>().WhenInjectedExactlyInto<Shell.FunctionProgram.FunctionProgramViewModel>();

            Bind<ParametricItemListConfiguration>().ToMethod(ConfigureList);

            // The delegate defers reading MainWindow until it is invoked, unlike the Window
            // binding below, which reads it during resolution.
            Bind<GetMainWindow>().ToMethod(context => new GetMainWindow(() => GaltenixClient.Current.MainWindow));
            Bind<ISidebarButtonProvider>().To<SidebarButtonProvider>().InSingletonScope();
            Bind<IUnitTypeInfoLoader>().To<UnitTypeInfoLoader>();
            Bind<IUnitTypeManager>().To<UnitTypeManager>().InSingletonScope();
            // Binds to the AppData of the project that is current at resolution time.
            Bind<IWindowCacheProvider>().ToMethod(c => ProjectBase.CurrentInstance.AppData); ;
            Bind<IPaneStatusManager>().To<PaneStatusManager>().InSingletonScope();
            Bind<ISearchFactory>().To<SearchFactory>().InSingletonScope();
            Bind<ISqlExecuter>().ToMethod(GetSqlExecuter);
            // Resolving Window goes through GetMainWindow, so it fails with an exception on any
            // thread other than the application dispatcher's.
            Bind(typeof(Window)).ToMethod<Window>(context => GetMainWindow());
            // These four bindings read ProjectBase.CurrentInstance at each resolution, so
            // consumers get the current project and connection rather than values captured at
            // startup.
            Bind<ProjectBase>().ToMethod(_ => GetProjectBase());
            Bind<Project>().ToMethod(_ => (Project)GetProjectBase());
            Bind<ISqlConnection>().ToMethod(_ => GetSqlConnection());
            Bind<ISqlServerInfo>().ToMethod(_ => GetSqlServerInfo());
            Bind<IProcurementIconProvider>().To<ProcurementIconProvider>();
        }

        /// <summary>
        /// Dispatcher.CheckAccess is false off the UI thread. The guard turns such an access into
        /// an immediate InvalidOperationException that points callers to Lazy&lt;Window&gt;.
        /// </summary>
        private static Window GetMainWindow()
        {
            if(!GaltenixClient.Current.Dispatcher.CheckAccess())
	            throw new InvalidOperationException("Trying to get MainWindow from background thread. Verify call, and use Lazy<Window> for deferred access");
			return GaltenixClient.Current.MainWindow;
        }

        private static ProjectBase GetProjectBase()
        {
            return ProjectBase.CurrentInstance;
        }

        private static ISqlConnection GetSqlConnection()
        {
            return ProjectBase.CurrentInstance.Connection;
        }

        /// <summary>
        /// The same Connection object serves as ISqlServerInfo, so one connection instance answers
        /// both interfaces.
        /// </summary>
        private static ISqlServerInfo GetSqlServerInfo()
        {
            return ProjectBase.CurrentInstance.Connection;
        }
        
        /// <summary>
        /// Each resolution builds a new configuration whose three values are derived from the
        /// request context by the helpers below.
        /// </summary>
        private static ParametricItemListConfiguration ConfigureList(IContext context) => new ParametricItemListConfiguration
        {
            CanClose = DecideIfCanClose(context),
            DefaultPageSize = DecideDefaultPageSize(context),
            SortByColumnId = SortByStringId(context)
        };

        /// <summary>
        /// Lists requested under ComponentsViewModel or ComponentsListViewModel sort by the
        /// StringId of the occurrence ClassificationNumber property. Every other list gets an empty
        /// string.
        /// </summary>
        private static string SortByStringId(IContext context)
        {
            Type outermostParent = context.GetOuterMostParentRequestService();
            return (outermostParent == typeof(ComponentsViewModel) || outermostParent == typeof(ComponentsListViewModel))
                ? context.Kernel.Get<OccurrencePropertyMapper>().GetProperty<string>(o => o.ClassificationNumber).StringId 
                : string.Empty;
        }

        /// <summary>
        /// The page size is read from the registry on every resolution, so a changed setting
        /// affects lists created afterwards.
        /// </summary>
        private static int DecideDefaultPageSize(IContext context)
        {
            var registryProvider = context.Kernel.Get<IRegistryProvider>();
            return new DefaultPageSizeReader(registryProvider).ReadListSize();
        }

        /// <summary>
        /// CanClose is false only when both conditions hold: the outermost request is
        /// ArticleListViewModel and the perspective is Articles. For example, an
        /// ArticleListViewModel in the Rooms perspective gives true, so that list can be closed.
        /// </summary>
        private static bool DecideIfCanClose(IContext context)
        {
            var perspective = context.Kernel.Get<IPerspectiveNinjectHelper>().GetPerspectiveFromContext(context);
            return context.GetOuterMostParentRequestService() != typeof(ArticleListViewModel) || perspective != ModuleType.Articles;
        }
        
        /// <summary>
        /// Picks the one non-default provider that can serve the current perspective module's type,
        /// else the default provider. SingleOrDefault throws if two specific providers match, and
        /// Single throws unless exactly one default exists. IPerspectiveModule is resolved anew for
        /// each provider tested.
        /// </summary>
        private static IViewsMenuProvider CreateViewsMenuProvider(IContext context)
        {
            var menuProviders = context.Kernel.Get<IInstancesOf<IViewsMenuProvider>>();
            var specificMenuProvider = menuProviders.Where(p => p.IsDefault == false).SingleOrDefault(provider => provider.CanProvideFor(context.Kernel.Get<IPerspectiveModule>().ModuleType));

            var menuProvider = specificMenuProvider ?? menuProviders.Single(vp => vp.IsDefault);

            return menuProvider;
        }

        private static IEquipmentListToolbarGroup CreateToolbarGroup(IContext context)
        {
            return context.Kernel.Get<EquipmentListType>().IsFinishesType 
                ? (IEquipmentListToolbarGroup) context.Kernel.Get<FinishesEquipmentListToolbarGroup>() 
                : context.Kernel.Get<EquipmentListToolbarGroup>();
        }

        private static IRoomEquipmentListToolbarGroup CreateToolbarGroupForRooms(IContext context)
        {
            return context.Kernel.Get<EquipmentListType>().IsFinishesType 
                ? (IRoomEquipmentListToolbarGroup)context.Kernel.Get<RoomFinishesEquipmentListToolbarGroup>() 
                : context.Kernel.Get<RoomEquipmentListToolbarGroup>();
        }

        private static IRoomTemplateEquipmentListToolbarGroup CreateToolbarGroupForRoomTemplates(IContext context)
        {
            return context.Kernel.Get<EquipmentListType>().IsFinishesType 
                ? (IRoomTemplateEquipmentListToolbarGroup)context.Kernel.Get<RoomTemplateFinishesEquipmentListToolbarGroup>()
                : context.Kernel.Get<RoomTemplateEquipmentListToolbarGroup>();
        }

        /// <summary>
        /// The returned delegate goes through the global container and filters the layouts each
        /// time it runs. Layouts added after injection still appear when it is invoked.
        /// </summary>
        private static Func<IEnumerable<Layout>> GetLayoutsForPerspective(ModuleType perspectiveType)
        {
            return () => Frontend.Infrastructure.DI.Container.Instance.Get<LayoutHandler>().Layouts.Where(layout => layout.ForPerspective == perspectiveType);
        }

        /// <summary>
        /// An open dialog's mediator takes precedence. The null-coalescing fallback creates or
        /// reuses the factory mediator when no dialog mediator is returned.
        /// </summary>
        private static Mediator GetOrCreateMediator(IContext context) => DialogStatus.GetDialogMediator() ?? MediatorFactory.GetOrCreateMediator(context);

        /// <summary>
        /// The "as" cast gives null when the current source is not an IIfcDataSource, and "?." then
        /// returns null instead of throwing.
        /// </summary>
        private IIfcObjectStore GetObjectStore(IContext arg)
        {
            return (arg.Kernel.Get<IExternalDataSourceRegistry>().GetCurrent() as IIfcDataSource)?.ObjectStore;
        }

        private Func<IIfcObjectStore> GetObjectStoreFunc(IContext arg)
        {
            return () => GetObjectStore(arg);
        }

        /// <summary>
        /// Each perspective configuration type receives its own layout delegate filtered to its
        /// ModuleType. WhenInjectedExactlyInto keeps the six otherwise identical Func bindings from
        /// colliding.
        /// </summary>
        private void BindLayoutsToRespectivePerspectives()
        {
            Bind<Func<IEnumerable<Layout>>>().ToMethod(c => GetLayoutsForPerspective(ModuleType.Systems)).WhenInjectedExactlyInto<MainViews.Systems.SystemPerspectiveConfiguration>();
            Bind<Func<IEnumerable<Layout>>>().ToMethod(c => GetLayoutsForPerspective(ModuleType.Articles)).WhenInjectedExactlyInto<MainViews.Articles.ArticlePerspectiveConfiguration>();
            Bind<Func<IEnumerable<Layout>>>().ToMethod(c => GetLayoutsForPerspective(ModuleType.Docs)).WhenInjectedExactlyInto<MainViews.Documents.DocumentPerspectiveConfiguration>();
            Bind<Func<IEnumerable<Layout>>>().ToMethod(c => GetLayoutsForPerspective(ModuleType.Company)).WhenInjectedExactlyInto<MainViews.Firms.FirmsPerspectiveConfiguration>();
            Bind<Func<IEnumerable<Layout>>>().ToMethod(c => GetLayoutsForPerspective(ModuleType.RoomTemplates)).WhenInjectedExactlyInto<MainViews.RoomTemplates.RoomTemplatePerspectiveConfiguration>();
            Bind<Func<IEnumerable<Layout>>>().ToMethod(c => GetLayoutsForPerspective(ModuleType.Rooms)).WhenInjectedExactlyInto<MainViews.Rooms.RoomPerspectiveConfiguration>();
        }

        /// <summary>
        /// A new SqlExecuter is created on every resolution. Its error mode depends only on the
        /// ancestors of the current request.
        /// </summary>
        private ISqlExecuter GetSqlExecuter(IContext context)
        {
            // Writes under any ImportPersister<> ancestor, or under the Excel occurrence import
            // view model, get strict error handling (errors are thrown to the import); every other
            // request gets the error window (UI). The open generic type matches a persister for any
            // item type.
            return context.HasAncestorOfType(typeof(ImportPersister<>))
                ? new SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.Throw) 
                    : context.HasAncestorOfType<Desktop.Common.Occurrences.Import.ImportOccurrenceFromExcelByClassificationNumberViewModel>()
                        ? new SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.Throw)
                        : new SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.UI);
        }
    }
}
