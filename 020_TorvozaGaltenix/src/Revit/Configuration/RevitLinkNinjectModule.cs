/*
 * Configures the Ninject kernel for the Revit add-in: each binding says how a service is built and
 * how long an instance lives. Project-wide services read `ProjectBase.CurrentInstance` or
 * `CurrentRevitCommandData` when they are resolved, not when `Load` runs. Loaders, repositories,
 * caches and id resolvers are scoped to `Scenarios.SelectionChangeScope`. They ask the kernel for
 * one another, passing on the request's parameters, so one scope shares one set of instances. The
 * private factory methods below build the delegates that turn ids into keys or external ids, the
 * mapping functions that turn containers into read models, and the context-dependent attribute
 * configurations.
 */
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Images.Services;
using Desktop.Common.MainViews;
using Desktop.Common.Property.Model;
using Domain;
using Domain.DynGui;
using Domain.Services;
using Galtenix.Components;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure;
using Infrastructure.Framework.Commands;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Units;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Grouping;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Integration.Components.Loading.Planned;
using Integration.Components.Matching;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using IExternalItem = Integration.Concepts.Model.IExternalItem;
using IProject = Domain.IProject;
using Occurrence = Domain.Occurrence;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.MVVM.Multithreading;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.Classes.InstanceImageImport;
using Torvoza.Galtenix.Revit.Components;
using Torvoza.Galtenix.Revit.Linking;
using Torvoza.Galtenix.Revit.PropertyPanel;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.SYVARO;
using System;
using System.Linq;
using DbItemMapperManager = Infrastructure.ORM.DbItemMapperManager;
using IAppSettings = Frontend.WPF.ClientConfiguration.IAppSettings;

namespace Torvoza.Galtenix.Revit.Configuration
{
    /// <summary>
    ///     Base module for Ninject.
    /// </summary>
    public class RevitLinkNinjectModule : NinjectModule
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Loads this module.
        /// </summary>
        public override void Load()
        {
            // Created once per `Load` call and captured by the closures for
            // `PlannedOccurrencesLoader` and `SystemMapperBuilder`, so every loader and mapper
            // built from this module shares this executer.
            var sqlExecuter = new SqlExecuter(ErrorHandling.PrintToMessageBox);
            // Bound below as the constant for `Mediator` requests; requests for `IMessenger` get
            // `Messenger.GlobalMessenger` instead, a separate binding.
            var messenger = new Mediator("Revit");

            // `ToConstant` takes the value of `CurrentInterface` once, when the module loads;
            // later changes to that static are not seen through this service, unlike the delegate
            // and `IRevitCommandData` bindings further down.
            Bind<ICurrentRevitCommandData>().ToConstant(CurrentRevitCommandData.CurrentInterface).InSingletonScope();
            Bind<IMessenger>().ToConstant(Messenger.GlobalMessenger).InSingletonScope();
            Bind<IPropertyPaneVisibilityNotifier>()
                .To<RevitPropertyPaneVisibilityNotifier>()
                .InSingletonScope();

            // The delegate is a singleton, but it reads `GaltenixClient.Current.MainWindow` each
            // time it is invoked, so callers get the window current at call time.
            Bind<GetMainWindow>()
                .ToMethod(x =>
                    new GetMainWindow(() => GaltenixClient.Current.MainWindow))
                .InSingletonScope();

            Bind<Mediator>().ToConstant(messenger).InSingletonScope();

            // No scope is given, so each request gets a new delegate; it reads
            // `CurrentRevitCommandData.Instance` only when invoked, letting long-lived holders
            // reach the command data of the current command.
            Bind<GetCurrentRevitCommandData>().ToMethod(x =>
                new GetCurrentRevitCommandData(() => CurrentRevitCommandData.Instance));

            // Transient: each request wraps whichever project is current at that moment in a new
            // `AppSettings`.
            Bind<IAppSettings>().ToMethod<AppSettings>(c => new AppSettings(ProjectBase.CurrentInstance));
            // These bindings have no scope and re-read `ProjectBase.CurrentInstance` on every
            // resolution, so a project switch is picked up by the next request; they need a
            // current project to exist when resolved.
            Bind<IProject>().ToMethod<ProjectBase>(c => ProjectBase.CurrentInstance);
            // The injected `Func` defers the lookup further: it reads the current project each
            // time it is called, not when it is injected.
            Bind<Func<IProject>>().ToMethod<Func<ProjectBase>>(c => () => ProjectBase.CurrentInstance);
            // Reads `Cache` from the current project at resolve time, so a null `CurrentInstance`
            // makes this resolution throw.
            Bind<IItemCache>().ToMethod(c => ProjectBase.CurrentInstance.Cache);
            Bind<ProjectBase>().ToMethod(c => ProjectBase.CurrentInstance);

            // Open-generic binding given as `Type` objects; each closed request is served by the
            // matching closed `RevitOccurrenceSyncer` type.
            Bind(typeof(IAddonOccurrenceSyncer<RevitInstance>)).To(typeof(RevitOccurrenceSyncer<RevitInstance>));
            // The same plugin object also serves `ILoginProvider` further down.
            Bind<IDefaultAttributeConfigurationProvider>().ToConstant(GaltenixRevitPlugin.Plugin);
            Bind<IOccurrenceCategoryAttributeConfigurationProvider>().To(typeof(OccurrenceCategoryAttributeConfigurationProvider));
            Bind<IItemCategoryAttributeConfigurationProvider>().To(typeof(ItemCategoryAttributeConfigurationProvider));
            Bind<IOccurrenceAttributeConfigurationRepository>().To(typeof(OccurrenceAttributeConfigurationRepository));
            Bind<IItemAttributeConfigurationRepository>().To(typeof(ItemAttributeConfigurationRepository));
            // Transient binding that reads `CurrentRevitCommandData.Instance` per request, unlike
            // the constant taken for `ICurrentRevitCommandData` above.
            Bind<IRevitCommandData>().ToMethod(context => CurrentRevitCommandData.Instance);
            // Ninject keeps one instance per scope object, so while
            // `Scenarios.SelectionChangeScope` returns the same object every request for a cache
            // type gets the same cache. A new scope object yields fresh caches.
            Bind(typeof(IModelledInstancesCache<>)).To(typeof(ModelledInstancesCache<>)).InScope(c => Scenarios.SelectionChangeScope);
            Bind(typeof(IPlannedOccurrencesCache<>)).To(typeof(PlannedOccurrencesCache<>)).InScope(c => Scenarios.SelectionChangeScope);
            Bind(typeof(IModelledArticlesCache<>)).To(typeof(ModelledArticlesCache<>)).InScope(c => Scenarios.SelectionChangeScope);
            Bind(typeof(IPlannedArticleCache<>)).To(typeof(PlannedArticlesCache<>)).InScope(c => Scenarios.SelectionChangeScope);

            // Load data from revit
            Bind<ModelledSystemLoader>()
                .ToMethod(c => new ModelledSystemLoader(CurrentRevitCommandData.UIDocument,
                    c.Kernel.Get<ISystemConfigProvider>(c.Parameters.ToArray())))
                .InScope(x => Scenarios.OpenDialogScope);

            // Whatever type argument is requested, the factory builds the same non-generic
            // `ModelledInstancesLoader` from the current document and the occurrence
            // configuration, one per selection-change scope.
            Bind(typeof(IModelledInstancesLoader<>)).ToMethod(
                    c =>
                        new ModelledInstancesLoader(CurrentRevitCommandData.Instance.Document,
                            SystemComponentsScenario.OccurrenceConfig))
                .InScope(c => Scenarios.SelectionChangeScope);

            Bind(typeof(IModelledArticlesLoader<>)).ToMethod(c =>
                    new ModelledArticlesLoader(CurrentRevitCommandData.Instance.Document,
                        SystemComponentsScenario.ArticleConfig))
                .InScope(c => Scenarios.SelectionChangeScope);
            // No scope of its own: it forwards to the `ModelledSystemLoader` binding, so the
            // instance lives in `Scenarios.OpenDialogScope`, not in the selection-change scope
            // used by its neighbours.
            Bind(typeof(IModelledSystemsLoader<>)).ToMethod(c =>
                c.Kernel.Get<ModelledSystemLoader>(c.Parameters.ToArray()));
            Bind<ICanCreateModelNameFilter>().ToMethod(c => new ModelNameFilterConstructor(SystemComponentsScenario.OccurrenceConfig,
                    CurrentRevitCommandData.Instance))
                .InScope(c => Scenarios.SelectionChangeScope);

            // The name filter comes from the kernel with the same parameters, so it is the
            // instance cached in the current selection-change scope; `sqlExecuter` is the one
            // built at the start of `Load`.
            Bind(typeof(IPlannedOccurrencesLoader<>))
                .ToMethod(c =>
                    new PlannedOccurrencesLoader(SystemComponentsScenario.OccurrenceConfig,
                        c.Kernel.Get<ICanCreateModelNameFilter>(c.Parameters.ToArray()), sqlExecuter,
                       ProjectBase.CurrentInstance))
                .InScope(c => Scenarios.SelectionChangeScope);
            Bind(typeof(IPlannedArticlesLoader<>))
                .ToMethod(c =>
                    new PlannedArticlesLoader(SystemComponentsScenario.ArticleConfig))
                .InScope(c => Scenarios.SelectionChangeScope);
            // Sync Manager occurrence
            Bind<ISyncDataManager<Occurrence>>()
                .ToMethod(ctx => new SyncManagerOccurrence(new DbItemPersister<Occurrence>(null), ProjectBase.CurrentInstance.CurrentUser,
                    SystemComponentsScenario.OccurrenceConfig))
                .InScope(c => Scenarios.SelectionChangeScope);
            // The concrete repository is cached per selection-change scope under the non-generic
            // interface.
            Bind<IPlannedOccurrencesRepository>().To<PlannedOccurrencesRepository<PlannedOccurrenceContainer>>().InScope(c => Scenarios.SelectionChangeScope);
            // The generic interface has no scope itself; it forwards to the non-generic binding,
            // so both interfaces return the single scoped repository. The same pattern repeats for
            // articles, instances, systems and rooms below.
            Bind(typeof(IPlannedOccurrencesRepository<PlannedOccurrenceContainer>)).ToMethod(c => c.Kernel.Get<IPlannedOccurrencesRepository>(c.Parameters.ToArray()));
            Bind<IPlannedArticlesRepository>().To<PlannedArticlesRepository<PlannedArticleContainer>>().InScope(c => Scenarios.SelectionChangeScope);
            Bind(typeof(IPlannedArticlesRepository<PlannedArticleContainer>)).ToMethod(c => c.Kernel.Get<IPlannedArticlesRepository>(c.Parameters.ToArray()));
            Bind<IModelledArticlesRepository>().To<ModelledArticlesRepository<ModelledArticleContainer>>().InScope(c => Scenarios.SelectionChangeScope);
            Bind<IModelledInstancesRepository>().To<ModelledInstancesRepository<ModelledInstanceContainer>>().InScope(c => Scenarios.SelectionChangeScope);
            Bind(typeof(IModelledInstancesRepository<ModelledInstanceContainer>)).ToMethod(c => c.Kernel.Get<IModelledInstancesRepository>(c.Parameters.ToArray()));

            // Systems follow the same layout: scoped repository, a forwarding binding for the
            // generic interface, and scoped cache and loader.
            Bind<IModelledSystemsRepository>().To<ModelledSystemsRepository<ModelledSystemContainer>>().InScope(x => Scenarios.SelectionChangeScope);
            Bind(typeof(IModelledSystemsRepository<ModelledSystemContainer>)).ToMethod(c => c.Kernel.Get<IModelledSystemsRepository>(c.Parameters.ToArray()));
            Bind<IModelledSystemsCache<ModelledSystemContainer>>().To<ModelledSystemsCache<ModelledSystemContainer>>().InScope(x => Scenarios.SelectionChangeScope);
            Bind<IPlannedSystemsRepository>().To<PlannedSystemsRepository<PlannedSystemContainer>>().InScope(x => Scenarios.SelectionChangeScope);
            Bind(typeof(IPlannedSystemsRepository<PlannedSystemContainer>)).ToMethod(c => c.Kernel.Get<IPlannedSystemsRepository>(c.Parameters.ToArray()));
            // `ISystemConfigProvider` is resolved from the kernel with the request's parameters,
            // so it is the scoped `SystemConfigProvider`. The mapper builder and property mapper
            // are created anew for each loader.
            Bind<IPlannedSystemsLoader<PlannedSystemContainer>>().ToMethod(c => new PlannedSystemsLoader(
                    c.Kernel.Get<ISystemConfigProvider>(c.Parameters.ToArray()),
                    new SystemMapperBuilder(DbItemMapperManager.GetInstance<global::Domain.System>(), sqlExecuter, ProjectBase.CurrentInstance),
                    ItemPropertyMapperFactory.Create<global::Domain.System>()))
                .InScope(x => Scenarios.SelectionChangeScope);
            Bind<IPlannedSystemsCache<PlannedSystemContainer>>().To<PlannedSystemsCache<PlannedSystemContainer>>().InScope(x => Scenarios.SelectionChangeScope);
            // spaces provider
            Bind<ISpacesProvider, IRoomsProvider>().ToMethod(c => new RevitElementContainmentProvider(CurrentRevitCommandData.Instance))
                .InScope(c => Scenarios.SelectionChangeScope);

            // `IRoomsProvider` and `ISpacesProvider` share one multi-service binding, so within a
            // selection-change scope the room and space loaders get the same
            // `RevitElementContainmentProvider`.
            Bind(typeof(IModelledRoomsLoader<>)).ToMethod(c =>
                new ModelledRoomsLoader(CurrentRevitCommandData.Instance, SystemComponentsScenario.RoomConfig,
                    c.Kernel.Get<IRoomsProvider>(c.Parameters.ToArray())))
                .InScope(x => Scenarios.SelectionChangeScope);
            // Room cache and repository share the selection-change scope with the room loader
            // above.
            Bind<IModelledRoomsCache<ModelledRoomContainer>>().To<ModelledRoomsCache<ModelledRoomContainer>>().InScope(x => Scenarios.SelectionChangeScope);
            Bind<IModelledRoomsRepository>().To<ModelledRoomsRepository<ModelledRoomContainer>>().InScope(x => Scenarios.SelectionChangeScope);

            // Same shape as the room loader, but it is built from the space configuration and
            // takes the provider through `ISpacesProvider`.
            Bind(typeof(IModelledSpacesLoader<>)).ToMethod(c =>
                    new ModelledSpacesLoader(CurrentRevitCommandData.Instance, SystemComponentsScenario.SpaceConfig,
                        c.Kernel.Get<ISpacesProvider>(c.Parameters.ToArray())))
                .InScope(x => Scenarios.SelectionChangeScope);
            Bind<IModelledSpacesCache<ModelledSpaceContainer>>().To<ModelledSpacesCache<ModelledSpaceContainer>>().InScope(x => Scenarios.SelectionChangeScope);
            Bind<IModelledSpacesRepository>().To<ModelledSpacesRepository<ModelledSpaceContainer>>().InScope(x => Scenarios.SelectionChangeScope);

            // Planned rooms use the forwarding pattern for the generic repository interface.
            Bind<IPlannedRoomsRepository>().To<PlannedRoomsRepository<PlannedRoomContainer>>().InScope(x => Scenarios.SelectionChangeScope);
            Bind(typeof(IPlannedRoomsRepository<PlannedRoomContainer>)).ToMethod(c => c.Kernel.Get<IPlannedRoomsRepository>(c.Parameters.ToArray()));
            Bind<IPlannedRoomsCache<PlannedRoomContainer>>().To<PlannedRoomsCache<PlannedRoomContainer>>().InScope(x => Scenarios.SelectionChangeScope);
            // The planned room loader receives both the room and the space configuration.
            Bind<IPlannedRoomsLoader<PlannedRoomContainer>>()
                .ToMethod(c => new PlannedRoomsLoader(SystemComponentsScenario.RoomConfig, SystemComponentsScenario.SpaceConfig))
                .InScope(x => Scenarios.SelectionChangeScope);
            // The factory method runs once per selection-change scope; it resolves the planned
            // systems cache once and returns its `ResolveToExtID` bound to that cache instance.
            Bind<Func<PlannedSystemId, PlannedSystemExtId>>()
                .ToMethod(ResolvePlannedExternalSystemIdFunc).InScope(x => Scenarios.SelectionChangeScope);
            // Same as above for modelled systems: the delegate stays tied to the cache instance
            // resolved when the scope first asks for it.
            Bind<Func<ModelledSystemId, ModelledSystemExtId>>()
                .ToMethod(ResolveModelledExternalSystemIdFunc).InScope(x => Scenarios.SelectionChangeScope);


            // helper
            Bind<ResolveToModelledItemExtId>().ToMethod(ctx => ctx.Kernel.Get<IModelledInstancesRepository>(ctx.Parameters.ToArray()).ResolveToExtID).InScope(x => Scenarios.SelectionChangeScope);

            // Data Mapping:
            Bind<Func<ModelledInstanceContainer, ModelledInstanceRead>>()
                .ToMethod((c) => MapModelledInstanceFunc());
            // The mapping delegates have no scope, so each request gets a new delegate; they hold
            // no state and only copy fields from the container's `Native` item.
            Bind<Func<PlannedOccurrenceContainer, PlannedOccurrenceRead>>()
                .ToMethod((c) => MapPlannedOccurrenceFunc());
            Bind<Func<PlannedArticleContainer, PlannedArticleRead>>()
                .ToMethod((c) => MapPlannedArticleFunc());
            Bind<Func<ModelledArticleContainer, ModelledArticleRead>>()
                .ToMethod((c) => MapModelledArticleFunc());
            // Modelled spaces are mapped to the room read model; `MapModelledRoomFunc` puts the
            // label into `Description`.
            Bind<Func<ModelledSpaceContainer, ModelledRoomRead>>()
                .ToMethod((c) => MapModelledRoomFunc());
            Bind<Func<PlannedRoomContainer, PlannedRoomRead>>()
                .ToMethod((c) => MapPlannedRoomFunc());
            Bind<Func<PlannedSystemContainer, PlannedSystemRead>>()
                .ToMethod((c) => MapPlannedSystemFunc());

            // Unlike the cache-based resolvers, this delegate resolves
            // `IModelledInstancesRepository` from the kernel on every call, so it uses whatever
            // instance the scope holds at call time.
            Bind<Func<ModelledInstanceId, ModelledInstanceKey>>()
                .ToMethod(ResolveModelledInstanceIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<PlannedOccurrenceId, PlannedOccurrenceKey>>()
                .ToMethod(ResolvePlannedOccurrenceIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<PlannedArticleId, PlannedArticleKey>>()
                .ToMethod(ResolvePlannedArticleIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);
            // The cache is resolved once when the delegate is built, and its `ResolveToExtID`
            // method is bound to that instance.
            Bind<ResolveToPlannedItemExtId>().ToMethod(context => context.Kernel.Get<IPlannedOccurrencesCache<PlannedOccurrenceContainer>>(context.Parameters.ToArray()).ResolveToExtID).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<ModelledArticleId, ModelledArticleKey>>()
                .ToMethod(ResolveModelledArticleIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<PlannedOccurrenceId, PlannedArticleExtId>>()
                .ToMethod(ResolvePlannedOccurrenceIdToArticleIdFunc).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<ModelledInstanceId, ModelledArticleExtId>>()
                .ToMethod(ResolveModelledInstanceIdToArticleIdFunc).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<ModelledSystemId, ModelledSystemKey>>()
                .ToMethod(ResolveModelledSystemIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<ModelledInstanceId, ModelledInstanceExtId>>()
                .ToMethod(ResolvModelledInstanceIdToExtIdFunc).InScope(x => Scenarios.SelectionChangeScope);

            // The lambda resolves the planned rooms cache on each invocation rather than once, so
            // the delegate follows the current scope's cache.
            Bind<ResolveToPlannedRoomKey>().ToMethod((c) =>
                new ResolveToPlannedRoomKey(id => c.Kernel.Get<IPlannedRoomsCache<PlannedRoomContainer>>(c.Parameters.ToArray()).ResolveToKey(id))).InScope(x => Scenarios.SelectionChangeScope);
            // These resolve their cache when the delegate is built and return its method bound to
            // that instance, as a delegate of the requested type.
            Bind<Func<PlannedOccurrenceId, PlannedRoomExtId>>().ToMethod(context => context.Kernel.Get<IPlannedRoomsCache<PlannedRoomContainer>>(context.Parameters.ToArray()).ResolveToOccurrenceExtId).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<ModelledRoomId, ModelledRoomKey>>().ToMethod(context => context.Kernel.Get<IModelledRoomsCache<ModelledRoomContainer>>(context.Parameters.ToArray()).ResolveToKey).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<ModelledSpaceId, ModelledRoomKey>>().ToMethod(context => context.Kernel.Get<IModelledSpacesCache<ModelledSpaceContainer>>(context.Parameters.ToArray()).ResolveToKey).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<ModelledInstanceId, ModelledSystemExtId>>().ToMethod(context => context.Kernel.Get<IModelledInstancesCache<ModelledInstanceContainer>>(context.Parameters.ToArray()).ResolveToSystemID).InScope(x => Scenarios.SelectionChangeScope);
            Bind<Func<PlannedOccurrenceId, PlannedSystemExtId>>().ToMethod(context => context.Kernel.Get<IPlannedOccurrencesCache<PlannedOccurrenceContainer>>(context.Parameters.ToArray()).ResolveToSystemID).InScope(x => Scenarios.SelectionChangeScope);
            // Like the planned room key resolver, this resolves the planned systems cache on each
            // call.
            Bind<ResolveToPlannedSystemKey>()
                .ToMethod((c) =>
                    new ResolveToPlannedSystemKey(id =>
                        c.Kernel.Get<IPlannedSystemsCache<PlannedSystemContainer>>(c.Parameters.ToArray()).ResolveToKey(id))).InScope(x => Scenarios.SelectionChangeScope);

            // The reader is built over the scoped modelled instances repository, with `x =>
            // x.Native` as the selector that takes the native item from each container.
            Bind<IInstancesInfoReader<IExternalItem>>()
                .ToMethod(c =>
                    InstancesInfoReader.Create(
                        c.Kernel.Get<IModelledInstancesRepository<ModelledInstanceContainer>>(c.Parameters.ToArray()),
                        x => x.Native)).InScope(x => Scenarios.SelectionChangeScope);
            // `ToSelf` binds the concrete link providers, one per selection-change scope.
            Bind<InstanceLinksProvider>().ToSelf().InScope(c => Scenarios.SelectionChangeScope);
            Bind<InstanceWithArticleLinksProvider>().ToSelf().InScope(c => Scenarios.SelectionChangeScope);
            Bind<InstanceWithRoomLinksProvider>().ToSelf().InScope(c => Scenarios.SelectionChangeScope);
            Bind<InstanceWithSystemLinksProvider>().ToSelf().InScope(c => Scenarios.SelectionChangeScope);
            Bind<ISystemModelledVsPlannedProvider<SystemModelledVsPlanned>>().To<SystemModelledVsPlannedProvider>().InScope(c => Scenarios.SelectionChangeScope);
            // One `SystemConfigProvider` per selection-change scope over the current command data;
            // the system loaders above obtain it through the kernel.
            Bind<ISystemConfigProvider>()
                .ToMethod(c => new SystemConfigProvider(CurrentRevitCommandData.Instance))
                .InScope(x => Scenarios.SelectionChangeScope);

            // Ninject prefers a binding whose condition matches. So a request from `SystemGrouper`
            // gets `ArticleGrouper`, one from `ArticleGrouper` gets `RoomGrouper`, one from
            // `RoomGrouper` gets `OccurrenceGrouper`, and any other `IGrouper` request gets
            // `SystemGrouper`.
            Bind<IGrouper>().To<OccurrenceGrouper>().WhenInjectedInto<RoomGrouper>().InSingletonScope();
            Bind<IGrouper>().To<RoomGrouper>().WhenInjectedInto<ArticleGrouper>().InSingletonScope();
            // This link of the chain has no singleton scope, so each `SystemGrouper` built gets a
            // new `ArticleGrouper`.
            Bind<IGrouper>().To<ArticleGrouper>().WhenInjectedInto<SystemGrouper>();
            Bind<IGrouper>().To<SystemGrouper>().InSingletonScope();
            Bind<ILinkedInstanceOccurrenceProvider<LinkedInstanceOccurrence>>().To<LinkedInstanceOccurrenceProvider>().InScope(x => Scenarios.SelectionChangeScope);
            // `Rebind` drops any binding already registered for the service before adding this
            // one.
            Rebind<ICommandContextFactory>().To<CommandContextFactory>().InSingletonScope();
            // Each request asks the command context manager for its current context, so the
            // injected context depends on when it is resolved.
            Rebind<ICommandContext>().ToMethod(context => context.Kernel.Get<ICommandContextManager>(context.Parameters.ToArray()).GetCurrent());
            // Every `ICommandHandlerManager` request gets the transactional manager, except the
            // one made by `TransactionalCommandHandlerManager` itself. That request matches the
            // exact-type condition below and gets the plain `CommandHandlerManager`, so the
            // transactional one wraps it.
            Bind<ICommandHandlerManager>().To<TransactionalCommandHandlerManager>().InSingletonScope();
            Bind<ICommandHandlerManager>().To<CommandHandlerManager>().WhenInjectedExactlyInto<TransactionalCommandHandlerManager>().InSingletonScope();
            // Command factory and async helper are transient, so each request gets a new instance.
            Bind<ICommandFactory>().To<CommandFactory>();
            Bind<IAsyncHelper>().To<AsyncController>();

            // arbeitspaket OE matching
            Bind<IArticleAttributeConfigurationBuilder>().ToMethod(context => ArticleAttributeConfigurationBuilder.GetBuilderWrite());
            // The perspective module, property saver and unit loader are transient bindings.
            Bind<IPerspectiveModule>().To<RevitPerspectiveModule>();
            Bind<ILinkedItemDisplayablePropertySaver>().To<RevitItemDisplayablePropertySaver>();
            Bind<ILoginProvider>().ToConstant(GaltenixRevitPlugin.Plugin);
            // Reads `AppData` of the project current at resolve time.
            Bind<IWindowCacheProvider>().ToMethod(c => ProjectBase.CurrentInstance.AppData);

            Bind<IUnitTypeInfoLoader>().To<UnitTypeInfoLoader>();

            // commands
            Bind<IDynElementGroupBuilder>().To<ElementGroupBuilder>();
            Bind<ILegacyDialog>().To<LegacyDialog>();
            Bind<IAttributeConfigurationDialogService>().To<AttributeConfigurationDialogService>();
            // Goes through the `IItemCache` binding, so it returns the current project's cache;
            // the cast requires that cache to be an `ItemsCache`, or resolution throws
            // `InvalidCastException`.
            Bind<INotThreadSafeItemCache>().ToMethod(context => (ItemsCache)context.Kernel.Get<IItemCache>());

            // The three conditional bindings choose the configuration by the provider found higher
            // up in the resolution chain. Room, room template and room level providers each get
            // their own factory method.
            Bind<IAttributeConfiguration>().ToMethod(GetCurrentRoomDefaultAttributeConfiguration).WhenHasAncestorOfType<IAttributeConfiguration, RevitRoomDisplayablePropertiesProvider>();
            Bind<IAttributeConfiguration>().ToMethod(GetCurrentRoomTemplateDefaultAttributeConfiguration).WhenHasAncestorOfType<IAttributeConfiguration, RevitRoomTemplateDisplayablePropertiesProvider>();
            Bind<IAttributeConfiguration>().ToMethod(GetCurrentRoomLevelDefaultAttributeConfiguration)
                .WhenHasAncestorOfType<IAttributeConfiguration, RevitRoomLevelDisplayablePropertiesProvider>();

            // export
            Bind<ISelectionBasedContentProvider>().To<SelectionBasedContentProvider>();
            Bind<ILinkInstanceCommand>().To<LinkInstanceCommand>();
            Bind<ILinkedItemAttributeConfigurationProvider>().To<RevitLinkedItemAttributeConfigurationProvider>();
            Bind<IExternalSelectionProvider>().To<RevitSelectionProvider>();
            // Scoped to `Scenarios.ActiveDocumentScope`, so the category cache follows a different
            // lifetime from the selection-based services.
            Bind<IDocumentCategoryCache>()
                .To<DocumentCategoryCache>()
                .InScope(c => Scenarios.ActiveDocumentScope);
            Bind<IShowArticlePropertyDialog>().To<ShowArticlePropertyDialog>();
            Bind<ILinkedItemDisplayablePropertiesProviders>().To<LinkedItemDisplayablePropertiesProviders>();

            // Applies only when some request in the resolution chain is for
            // `OccurrenceImageUploader`; other requests for `IImageUploadService` are not served
            // by this binding.
            Bind<IImageUploadService>()
                .ToMethod(CreateImageUploadService)
                .WhenAnyAncestorMatches(context => context.Request.Service == typeof(OccurrenceImageUploader));
        }

        /// <summary>
        /// Resolves the upload service resolver and the mapper builder factory from the kernel,
        /// then asks the resolver for the upload service registered for `Occurrence`.
        /// </summary>
        private static IImageUploadService CreateImageUploadService(IContext context)
        {
            var resolver = context.Kernel.Get<IImageUploadServiceResolver>();
            var mapperBuilder = context.Kernel.Get<IDbItemMapperBuilderFactory>();

            var uploadService = resolver.GetUploadServiceFor(typeof(Occurrence), mapperBuilder);

            return uploadService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resolves the default configuration provider (the plugin constant) and the command data
        /// delegate, and invokes the delegate so the room configuration is read for the current
        /// command data.
        /// </summary>
        private static IAttributeConfiguration GetCurrentRoomDefaultAttributeConfiguration(IContext context)
        {
            var plugin = context.Kernel.Get<IDefaultAttributeConfigurationProvider>();
            var currentUIDoc = context.Kernel.Get<GetCurrentRevitCommandData>();

            return plugin.GetCurrentRoomAttributeConfiguration(currentUIDoc.Invoke());
        }

        /// <summary>
        /// Same steps as the room variant, but the provider's area configuration is returned.
        /// </summary>
        private static IAttributeConfiguration GetCurrentRoomLevelDefaultAttributeConfiguration(IContext context)
        {
            var plugin = context.Kernel.Get<IDefaultAttributeConfigurationProvider>();
            var currentUIDoc = context.Kernel.Get<GetCurrentRevitCommandData>();

            return plugin.GetCurrentAreaAttributeConfiguration(currentUIDoc.Invoke());
        }
        /// <summary>
        /// Same steps, returning the provider's standard room configuration.
        /// </summary>
        private static IAttributeConfiguration GetCurrentRoomTemplateDefaultAttributeConfiguration(IContext context)
        {
            var plugin = context.Kernel.Get<IDefaultAttributeConfigurationProvider>();
            var currentUIDoc = context.Kernel.Get<GetCurrentRevitCommandData>();

            return plugin.GetCurrentStandardRoomAttributeConfiguration(currentUIDoc.Invoke());
        }

        #endregion

        /// <summary>
        /// The returned lambda resolves the repository on each call, passing on the parameters of
        /// the request that built the delegate.
        /// </summary>
        private Func<ModelledInstanceId, ModelledInstanceExtId> ResolvModelledInstanceIdToExtIdFunc(IContext context)
        {
            return x => context.Kernel.Get<IModelledInstancesRepository>(context.Parameters.ToArray()).ResolveToExtID(x);
        }

        /// <summary>
        /// Copies label and quantity from the planned item; `UniqueId` is converted with
        /// `Convert.ToString`, and `IsExisting` is always true.
        /// </summary>
        private Func<PlannedOccurrenceContainer, PlannedOccurrenceRead> MapPlannedOccurrenceFunc()
        {
            return (p) => new PlannedOccurrenceRead()
            {
                Label = p.Native.Label,
                UniqueId = Convert.ToString(p.Native.UniqueId),
                GrossQuantity = p.Native.Quantity,
                IsExisting = true
            };
        }

        /// <summary>
        /// Label and `UniqueId` are copied as they are; `IsExisting` is always true.
        /// </summary>
        private Func<ModelledInstanceContainer, ModelledInstanceRead> MapModelledInstanceFunc()
        {
            return (native) => new ModelledInstanceRead()
            {
                Label = native.Native.Label,
                UniqueId = native.Native.UniqueId,
                IsExisting = true
            };
        }

        /// <summary>
        /// The label is the article's number and name; the numeric `Id` becomes the `UniqueId`
        /// string.
        /// </summary>
        private Func<PlannedArticleContainer, PlannedArticleRead> MapPlannedArticleFunc()
        {
            return (x) => new PlannedArticleRead()
            {
                Label = x.Native.NumberAndName,
                UniqueId = Convert.ToString(x.Native.Id),
                IsExisting = true
            };
        }

        /// <summary>
        /// Only label and `UniqueId` are copied; `IsExisting` is not set here.
        /// </summary>
        private Func<ModelledArticleContainer, ModelledArticleRead> MapModelledArticleFunc()
        {
            return (x) => new ModelledArticleRead()
            {
                Label = x.Native.Label,
                UniqueId = x.Native.UniqueId
            };
        }

        /// <summary>
        /// The space's label goes into `Description`; the room read model gets no `Label`.
        /// </summary>
        private Func<ModelledSpaceContainer, ModelledRoomRead> MapModelledRoomFunc()
        {
            return (x) => new ModelledRoomRead()
            {
                UniqueId = x.Native.UniqueId,
                Description = x.Native.Label
            };
        }

        /// <summary>
        /// The label is the room's function number and name; `Id` is converted to the `UniqueId`
        /// string.
        /// </summary>
        private Func<PlannedRoomContainer, PlannedRoomRead> MapPlannedRoomFunc()
        {
            return (x) => new PlannedRoomRead()
            {
                UniqueId = Convert.ToString(x.Native.Id),
                Label = x.Native.FunctionNumberAndName,
                IsExisting = true
            };
        }

        /// <summary>
        /// The label is the system's number and name; `Id` is converted to `UniqueId`, and
        /// `IsExisting` is not set.
        /// </summary>
        private Func<PlannedSystemContainer, PlannedSystemRead> MapPlannedSystemFunc()
        {
            return (x) => new PlannedSystemRead()
            {
                UniqueId = Convert.ToString(x.Native.Id),
                Label = x.Native.NumberAndName
            };
        }

        /// <summary>
        /// The cache is resolved once, and the returned delegate is its `ResolveToExtID` bound to
        /// that instance.
        /// </summary>
        private Func<PlannedSystemId, PlannedSystemExtId> ResolvePlannedExternalSystemIdFunc(IContext context)
        {
            var cache = context.Kernel.Get<IPlannedSystemsCache<PlannedSystemContainer>>(context.Parameters.ToArray());
            return cache.ResolveToExtID;
        }

        /// <summary>
        /// Same as above for modelled systems.
        /// </summary>
        private Func<ModelledSystemId, ModelledSystemExtId> ResolveModelledExternalSystemIdFunc(IContext context)
        {
            var cache = context.Kernel.Get<IModelledSystemsCache<ModelledSystemContainer>>(context.Parameters.ToArray());
            return cache.ResolveToExtID;
        }

        /// <summary>
        /// The lambda resolves the planned occurrences repository on each invocation instead of
        /// holding one instance.
        /// </summary>
        private Func<PlannedOccurrenceId, PlannedOccurrenceKey> ResolvePlannedOccurrenceIdToKeyFunc(IContext c)
        {
            return (x) => c.Kernel.Get<IPlannedOccurrencesRepository>(c.Parameters.ToArray()).ResolveToKey(x);
        }

        private Func<ModelledInstanceId, ModelledInstanceKey> ResolveModelledInstanceIdToKeyFunc(IContext c)
        {
            return (x) => c.Kernel.Get<IModelledInstancesRepository>(c.Parameters.ToArray()).ResolveToKey(x);
        }

        /// <summary>
        /// Binds to the modelled articles cache resolved when the delegate is created.
        /// </summary>
        private Func<ModelledArticleId, ModelledArticleKey> ResolveModelledArticleIdToKeyFunc(IContext c)
        {
            var cache = c.Kernel.Get<IModelledArticlesCache<ModelledArticleContainer>>(c.Parameters.ToArray());
            return cache.ResolveToKey;
        }

        /// <summary>
        /// Same for planned articles, through `IPlannedArticleCache`.
        /// </summary>
        private Func<PlannedArticleId, PlannedArticleKey> ResolvePlannedArticleIdToKeyFunc(IContext c)
        {
            var cache = c.Kernel.Get<IPlannedArticleCache<PlannedArticleContainer>>(c.Parameters.ToArray());
            return cache.ResolveToKey;
        }

        /// <summary>
        /// Returns the planned occurrences cache's `ResolveToArticleExtId`, bound to the cache
        /// resolved now.
        /// </summary>
        private Func<PlannedOccurrenceId, PlannedArticleExtId> ResolvePlannedOccurrenceIdToArticleIdFunc(IContext c)
        {
            var cache = c.Kernel.Get<IPlannedOccurrencesCache<PlannedOccurrenceContainer>>(c.Parameters.ToArray());
            return cache.ResolveToArticleExtId;
        }

        /// <summary>
        /// Returns the modelled instances cache's `ResolveToArticleID`, bound to the cache resolved
        /// now.
        /// </summary>
        private Func<ModelledInstanceId, ModelledArticleExtId> ResolveModelledInstanceIdToArticleIdFunc(IContext c)
        {
            var cache = c.Kernel.Get<IModelledInstancesCache<ModelledInstanceContainer>>(c.Parameters.ToArray());
            return cache.ResolveToArticleID;
        }

        /// <summary>
        /// Returns the modelled systems cache's `ResolveToKey`, bound to the cache resolved now.
        /// </summary>
        private Func<ModelledSystemId, ModelledSystemKey> ResolveModelledSystemIdToKeyFunc(IContext c)
        {
            var cache = c.Kernel.Get<IModelledSystemsCache<ModelledSystemContainer>>(c.Parameters.ToArray());
            return cache.ResolveToKey;
        }
    }
}
