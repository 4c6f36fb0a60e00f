/*
 * Registers the Ninject services used by the Revit link dialogs: project and settings access,
 * caches, loaders and repositories for modelled and planned instances, articles, systems, rooms
 * and spaces, delegates that resolve ids, the grouper chain and command handling. Most
 * registrations are scoped to Scenarios.SelectionChangeScope, so one instance per scope object is
 * shared by everything resolved while that object is current. Scoped factories read static
 * scenario state, such as Components.SystemComponentsScenario.CommandData, when first activated in
 * a scope. IRevitCommandData is the one service chosen per dialog: UnboxDialogContext reads a
 * "dialogContext" parameter from the request chain, or infers a context from requested interface
 * names, and that context selects both the command data and its scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtenix;
using Galtenix.Components;
using Galtenix.Components.UI.Views;
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;
using Frontend.WPF.Multithreading;
using Infrastructure.Framework.Commands;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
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
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.MVVM;
using Torvoza.Galtenix.MVVM.Multithreading;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.RevitServices;
using IOccurrenceCategoryAttributeConfigurationProvider = Torvoza.Galtenix.Addins.Syncing.IOccurrenceCategoryAttributeConfigurationProvider;
using Frontend.WPF;
using Infrastructure.Data;

namespace Torvoza.Galtenix.Revit
{
    /// <summary>
    /// Has no fields; all bindings are made in Load, and the private helpers below serve as
    /// ToMethod factories or as the dialog-context lookup.
    /// </summary>
    public class RevitLinkModule : Ninject.Modules.NinjectModule
    {
        /// <summary>
        /// Lambdas passed to ToMethod and InScope run at resolution time, not during Load, so the
        /// static scenario and project state they read must be set before the first resolution.
        /// </summary>
        public override void Load()
        {
            // Scope callback shared by most bindings below. Ninject keeps one instance per binding
            // for each distinct scope object returned here, so a new
            // Scenarios.SelectionChangeScope value makes later resolutions build fresh caches,
            // loaders and repositories.
            Func<Ninject.Activation.IContext, object> getCommandScope = x => Scenarios.SelectionChangeScope;

            // Chooses which scenario's static command data serves IRevitCommandData. Values
            // without a case here, such as OccurrenceAny or None, which
            // RecursiveInferDialogContext can return, reach the default branch and throw
            // NotImplementedException.
            Func<Ninject.Activation.IContext, IRevitCommandData> selectLegacyCommandData = context =>
            {
                switch (UnboxDialogContext(context))
                {
                    case DialogContexts.ItemsToFamilySync: return ItemSyncScenario.RevitCommandData;
                    case DialogContexts.ItemsInRoom: return ItemsInRoomScenario.RevitCommandData;
                    case DialogContexts.ItemsInLevelModel: return ItemsInLevelModelScenario.RevitCommandData;
                    case DialogContexts.ItemsInLevelModelSpaces: return ItemsInLevelModelSpacesScenario.RevitCommandData;
                    case DialogContexts.ImportSystems: return Components.SystemComponentsScenario.CommandData;
                    case DialogContexts.ComponentLinking: return SyncScenarios.ComponentLinkingScenario.RevitCommandData;
                    default: throw new NotImplementedException();
                }
            };


            // Scope for IRevitCommandData, keyed on the same dialog context, so command data is
            // cached per scenario scope. ImportSystems maps to SelectionChangeScope, the object
            // getCommandScope returns, so for that dialog the command data lives as long as the
            // other scoped services.
            Func<Ninject.Activation.IContext, object> legacyScope = context =>
            {
                switch (UnboxDialogContext(context))
                {
                    case DialogContexts.ItemsInRoom: return Scenarios.ItemsInRoomScope;
                    case DialogContexts.ItemsToFamilySync: return Scenarios.ItemSyncScope;
                    case DialogContexts.ItemsInLevelModel: return Scenarios.ItemsInLevelModelScope;
                    case DialogContexts.ItemsInLevelModelSpaces: return Scenarios.ItemsInLevelModelSpacesScope;
                    case DialogContexts.ImportSystems: return Scenarios.SelectionChangeScope;
                    case DialogContexts.ComponentLinking: return Scenarios.ComponentLinkingScope;
                    default: throw new NotImplementedException();
                }
            };

            // One executer is created per Load and captured by the PlannedOccurrencesLoader and
            // SystemMapperBuilder factories, so every scope reuses it instead of receiving a new
            // one.
            var executer = new Library.SqlExecuter(Library.ErrorHandling.Default);
            // Reads ProjectBase.CurrentInstance on each call, so unscoped bindings such as
            // IAppSettings and IProject see the project that is current at resolution time.
            Func<ProjectBase> getProject = () => ProjectBase.CurrentInstance;
            Bind<IAppSettings>().ToMethod(c => new AppSettings(getProject()));

            Bind<Domain.Services.IItemCache>().ToMethod(GetItemCache);

            Bind<Domain.IProject>().ToMethod(c => getProject());
            // Binds the delegate itself, not its result, so holders of Func<IProject> can read the
            // current project later, after it has changed.
            Bind<Func<Domain.IProject>>().ToMethod(c => getProject);

            Bind(typeof(IAddonOccurrenceSyncer<RevitInstance>)).To(typeof(RevitOccurrenceSyncer<RevitInstance>));

            // ToConstant takes the plugin instance at the moment Load runs; a later change of
            // GaltenixRevitPlugin.Plugin does not reach this binding.
            Bind<IDefaultAttributeConfigurationProvider>().ToConstant(GaltenixRevitPlugin.Plugin);

            Bind(typeof(IOccurrenceCategoryAttributeConfigurationProvider)).To(typeof(OccurrenceCategoryAttributeConfigurationProvider));
            Bind(typeof(IItemCategoryAttributeConfigurationProvider)).To(typeof(ItemCategoryAttributeConfigurationProvider));
           
            Bind(typeof(IOccurrenceAttributeConfigurationRepository)).To(typeof(OccurrenceAttributeConfigurationRepository));
            Bind(typeof(IItemAttributeConfigurationRepository)).To(typeof(ItemAttributeConfigurationRepository));

            // The scope callback and, when nothing is cached for that scope yet, the factory each
            // read the dialog context, so both need a context they handle or resolution throws.
            Bind(typeof(IRevitCommandData)).ToMethod(selectLegacyCommandData)
                .InScope(legacyScope);

            // Open generic binding: a request for any closed form, for example
            // IModelledInstancesCache<ModelledInstanceContainer>, activates the matching closed
            // ModelledInstancesCache once per command scope.
            Bind(typeof(IModelledInstancesCache<>)).To(typeof(ModelledInstancesCache<>)).InScope(getCommandScope);
            Bind(typeof(IPlannedOccurrencesCache<>)).To(typeof(PlannedOccurrencesCache<>)).InScope(getCommandScope);

            Bind(typeof(IModelledArticlesCache<>)).To(typeof(ModelledArticlesCache<>)).InScope(getCommandScope);
            Bind(typeof(IPlannedArticleCache<>)).To(typeof(PlannedArticlesCache<>)).InScope(getCommandScope);

            
            // Lives in OpenDialogScope, unlike the command-scoped services, and reads
            // SystemComponentsScenario.UIDocument when first activated there. The caller's
            // parameters are passed on to the ISystemConfigProvider resolution so a dialogContext
            // parameter stays visible in that nested request.
            Bind<ModelledSystemLoader>().ToMethod(c =>
                                          new ModelledSystemLoader(Components.SystemComponentsScenario.UIDocument, c.Kernel.Get<ISystemConfigProvider>(c.Parameters.ToArray())))
                .InScope(x =>  Scenarios.OpenDialogScope);
            // Whatever type argument is requested, the factory builds the same non-generic
            // ModelledInstancesLoader from the scenario's document and occurrence config; the
            // other open generic loaders below follow the same pattern.
            Bind(typeof(IModelledInstancesLoader<>)).ToMethod(c =>
                new ModelledInstancesLoader(Components.SystemComponentsScenario.CommandData.Document,
                                        Components.SystemComponentsScenario.OccurrenceConfig))
                .InScope(getCommandScope);


            Bind(typeof(IModelledArticlesLoader<>)).ToMethod(c => new ModelledArticlesLoader(
                                            Components.SystemComponentsScenario.CommandData.Document,
                                            Components.SystemComponentsScenario.ArticleConfig
                                            )).InScope(getCommandScope);

            // Unscoped forward to the ModelledSystemLoader binding, so every
            // IModelledSystemsLoader<T> resolved during one OpenDialogScope returns that single
            // scoped loader.
            Bind(typeof(IModelledSystemsLoader<>)).ToMethod(c => c.Kernel.Get<ModelledSystemLoader>(c.Parameters.ToArray()));

            Bind<ICanCreateModelNameFilter>().ToMethod(c =>
                new ModelNameFilterConstructor(
                        Components.SystemComponentsScenario.OccurrenceConfig, 
                        Components.SystemComponentsScenario.CommandData)
                ).InScope(getCommandScope);

            // Calls getProject() at activation, so the loader holds the project that was current
            // at its first resolution in a scope even if ProjectBase.CurrentInstance changes
            // before the scope ends.
            Bind(typeof(IPlannedOccurrencesLoader<>)).ToMethod(c =>
                    new PlannedOccurrencesLoader(Components.SystemComponentsScenario.OccurrenceConfig, 
                            c.Kernel.Get<ICanCreateModelNameFilter>(c.Parameters.ToArray()), 
                            executer, 
                            getProject()
                        ))
                        .InScope(getCommandScope);

            Bind(typeof(IPlannedArticlesLoader<>)).ToMethod(ctx => new PlannedArticlesLoader(
                                                                    Components.SystemComponentsScenario.ArticleConfig)
                                                                   ).InScope(getCommandScope);
                
            // Reads OccurrenceConfig once and hands it to the manager twice: directly, and through
            // a selector that ignores its argument and returns that same config.
            Bind<ISyncDataManager>().ToMethod(ctx =>
            {
                var config = Components.SystemComponentsScenario.OccurrenceConfig;
                return new InstanceSyncManager<IArticleOccurrence>(config, x => config);
            }).InScope(getCommandScope);

            // Each non-generic repository interface is bound to a concrete generic repository, and
            // the generic interface is forwarded to it through the kernel, so both service types
            // yield the one instance stored in the command scope.
            Bind<IPlannedOccurrencesRepository>().To<PlannedOccurrencesRepository<PlannedOccurrenceContainer>>().InScope(getCommandScope);
            Bind(typeof(IPlannedOccurrencesRepository<PlannedOccurrenceContainer>)).ToMethod(c => c.Kernel.Get<IPlannedOccurrencesRepository>(c.Parameters.ToArray()));

            Bind<IPlannedArticlesRepository>().To<PlannedArticlesRepository<PlannedArticleContainer>>().InScope(getCommandScope);
            Bind(typeof(IPlannedArticlesRepository<PlannedArticleContainer>)).ToMethod(c => c.Kernel.Get<IPlannedArticlesRepository>(c.Parameters.ToArray()));

            Bind<IModelledArticlesRepository>().To<ModelledArticlesRepository<ModelledArticleContainer>>().InScope(getCommandScope);

            Bind<IModelledInstancesRepository>().To<ModelledInstancesRepository<ModelledInstanceContainer>>().InScope(getCommandScope);
            Bind(typeof(IModelledInstancesRepository<ModelledInstanceContainer>)).ToMethod(c => c.Kernel.Get<IModelledInstancesRepository>(c.Parameters.ToArray()));

            Bind<IModelledSystemsRepository>().To<ModelledSystemsRepository<ModelledSystemContainer>>().InScope(getCommandScope);
            Bind(typeof(IModelledSystemsRepository<ModelledSystemContainer>)).ToMethod(c => c.Kernel.Get<IModelledSystemsRepository>(c.Parameters.ToArray()));

            Bind<IModelledSystemsCache<ModelledSystemContainer>>().To<ModelledSystemsCache<ModelledSystemContainer>>().InScope(getCommandScope);

            Bind<IPlannedSystemsRepository>().To<PlannedSystemsRepository<PlannedSystemContainer>>().InScope(getCommandScope);
            Bind(typeof(IPlannedSystemsRepository<PlannedSystemContainer>)).ToMethod(c => c.Kernel.Get<IPlannedSystemsRepository>(c.Parameters.ToArray()));
            // Builds the loader from the system config provider, a SystemMapperBuilder over the
            // shared executer and the project current at activation, and an item property mapper
            // for Domain.System.
            Bind<IPlannedSystemsLoader<PlannedSystemContainer>>().ToMethod(c =>
                new PlannedSystemsLoader(
                        c.Kernel.Get<ISystemConfigProvider>(c.Parameters.ToArray()),
                        new Domain.SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(),
                                executer,
                                getProject()),
                        ItemPropertyMapperFactory.Create<Domain.System>()))
                .InScope(getCommandScope);

            Bind<IPlannedSystemsCache<PlannedSystemContainer>>().To<PlannedSystemsCache<PlannedSystemContainer>>().InScope(getCommandScope);

            // One binding serves both ISpacesProvider and IRoomsProvider, so within a command
            // scope the rooms and spaces loaders below share a single
            // RevitElementContainmentProvider.
            Bind<ISpacesProvider, IRoomsProvider>().ToMethod(c => new RevitElementContainmentProvider(Components.SystemComponentsScenario.CommandData)).InScope(getCommandScope);

            Bind(typeof(IModelledRoomsLoader<>)).ToMethod(c =>
                    new ModelledRoomsLoader(
                            Components.SystemComponentsScenario.CommandData,
                            Components.SystemComponentsScenario.RoomConfig,
                            c.Kernel.Get<IRoomsProvider>(c.Parameters.ToArray()))).
                    InScope(getCommandScope);
            Bind(typeof(IModelledSpacesLoader<>)).ToMethod(c =>
                    new ModelledSpacesLoader(
                            Components.SystemComponentsScenario.CommandData,
                            Components.SystemComponentsScenario.SpaceConfig,
                            c.Kernel.Get<ISpacesProvider>(c.Parameters.ToArray()))).
                    InScope(getCommandScope);


            Bind<IModelledRoomsCache<ModelledRoomContainer>>().To<ModelledRoomsCache<ModelledRoomContainer>>().InScope(getCommandScope);
            Bind<IModelledSpacesCache<ModelledSpaceContainer>>().To<ModelledSpacesCache<ModelledSpaceContainer>>().InScope(getCommandScope);

            Bind<IModelledRoomsRepository>().To<ModelledRoomsRepository<ModelledRoomContainer>>().InScope(getCommandScope);
            Bind<IModelledSpacesRepository>().To<ModelledSpacesRepository<ModelledSpaceContainer>>().InScope(getCommandScope);

            Bind<IPlannedRoomsRepository>().To<PlannedRoomsRepository<PlannedRoomContainer>>().InScope(getCommandScope);
            Bind(typeof(IPlannedRoomsRepository<PlannedRoomContainer>)).ToMethod(c => c.Kernel.Get<IPlannedRoomsRepository>(c.Parameters.ToArray()));

            Bind<IPlannedRoomsCache<PlannedRoomContainer>>().To<PlannedRoomsCache<PlannedRoomContainer>>().InScope(getCommandScope);

            // Takes both RoomConfig and SpaceConfig from the scenario, whereas each modelled
            // loader above takes only one of them.
            Bind<IPlannedRoomsLoader<PlannedRoomContainer>>()
                .ToMethod(c => new PlannedRoomsLoader(Components.SystemComponentsScenario.RoomConfig, Components.SystemComponentsScenario.SpaceConfig))
                .InScope(getCommandScope);

            #region Functions
            // The delegates in this region turn ids into external ids or keys. Most capture a
            // cache or repository when the delegate is built and, being command-scoped, stay tied
            // to that scope's instance; ResolvModelledInstanceIdToExtIdFunc,
            // ResolvePlannedOccurrenceIdToKeyFunc, ResolveModelledInstanceIdToKeyFunc and
            // ResolveToPlannedRoomKey resolve theirs on every call instead.
            Bind<Func<PlannedSystemId, PlannedSystemExtId>>().ToMethod(this.ResolvePlannedExternalSystemIdFunc).InScope(getCommandScope);
            Bind<Func<ModelledSystemId, ModelledSystemExtId>>().ToMethod(ResolveModelledExternalSystemIdFunc).InScope(getCommandScope);

            Bind<ResolveToModelledItemExtId>().ToMethod(x => x.Kernel.Get<IModelledInstancesCache<ModelledInstanceContainer>>().ResolveToExtID).InScope(getCommandScope);

            // The map delegates are unscoped and keep no state; each resolution builds a new
            // delegate that fills a read model's label and id from the container's Native object.
            Bind<Func<ModelledInstanceContainer, ModelledInstanceRead>>().ToMethod(c => MapModelledInstanceFunc());

            Bind<Func<PlannedOccurrenceContainer, PlannedOccurrenceRead>>().ToMethod(c => MapPlannedOccurrenceFunc());

            Bind<Func<PlannedArticleContainer, PlannedArticleRead>>().ToMethod(context => MapPlannedArticleFunc());


            Bind<Func<ModelledArticleContainer, ModelledArticleRead>>().ToMethod(context => MapModelledArticleFunc());

            // A space container maps to ModelledRoomRead, with the space's Label stored as
            // Description.
            Bind<Func<ModelledSpaceContainer, ModelledRoomRead>>().ToMethod(context => MapModelledRoomFunc());

            Bind<Func<PlannedRoomContainer, PlannedRoomRead>>().ToMethod(context => MapPlannedRoomFunc());

            Bind<Func<PlannedSystemContainer, PlannedSystemRead>>().ToMethod(context => MapPlannedSystemFunc());

            Bind<Func<ModelledInstanceId, ModelledInstanceKey>>().ToMethod(ResolveModelledInstanceIdToKeyFunc).InScope(getCommandScope);
            Bind<Func<PlannedOccurrenceId, PlannedOccurrenceKey>>().ToMethod(ResolvePlannedOccurrenceIdToKeyFunc).InScope(getCommandScope);

            Bind<Func<PlannedArticleId, PlannedArticleKey>>().ToMethod(ResolvePlannedArticleIdToKeyFunc).InScope(getCommandScope);

            Bind<ResolveToPlannedItemExtId>().ToMethod(context => context.Kernel.Get<IPlannedArticleCache<PlannedArticleContainer>>().ResolveToExtID).InScope(getCommandScope);
            Bind<Func<ModelledArticleId, ModelledArticleKey>>().ToMethod(ResolveModelledArticleIdToKeyFunc).InScope(getCommandScope);
            Bind<Func<PlannedOccurrenceId, PlannedArticleExtId>>()
                .ToMethod(ResolvePlannedOccurrenceIdToArticleIdFunc).InScope(getCommandScope);
            Bind<Func<ModelledInstanceId, ModelledArticleExtId>>().ToMethod(ResolveModelledInstanceIdToArticleIdFunc).InScope(getCommandScope);
         
            Bind<Func<ModelledSystemId, ModelledSystemKey>>().ToMethod(this.ResolveModelledSystemIdToKeyFunc).InScope(getCommandScope);
            Bind<Func<ModelledInstanceId, ModelledInstanceExtId>>().ToMethod(ResolvModelledInstanceIdToExtIdFunc).InScope(getCommandScope);
            // Wraps a lambda so the planned rooms cache is resolved, with the caller's parameters,
            // each time the delegate is invoked rather than once when it is built.
            Bind<ResolveToPlannedRoomKey>().ToMethod(c => new ResolveToPlannedRoomKey(x => c.Kernel.Get<IPlannedRoomsCache<PlannedRoomContainer>>(c.Parameters.ToArray()).ResolveToKey(x))).InScope(getCommandScope);
            Bind<Func<PlannedOccurrenceId, PlannedRoomExtId>>().ToMethod(context => context.Kernel.Get<IPlannedRoomsCache<PlannedRoomContainer>>().ResolveToRoomExtID).InScope(getCommandScope);


            Bind<Func<ModelledRoomId, ModelledRoomKey>>().ToMethod(context => context.Kernel.Get<IModelledRoomsCache<ModelledRoomContainer>>().ResolveToKey).InScope(getCommandScope);
            Bind<Func<ModelledSpaceId, ModelledRoomKey>>().ToMethod(context => context.Kernel.Get<IModelledSpacesCache<ModelledSpaceContainer>>().ResolveToKey).InScope(getCommandScope);

            Bind<Func<ModelledInstanceId, ModelledSystemExtId>>().ToMethod(context => context.Kernel.Get<IModelledInstancesCache<ModelledInstanceContainer>>().ResolveToSystemExtId).InScope(getCommandScope);
            Bind<Func<PlannedOccurrenceId, PlannedSystemExtId>>().ToMethod(context => context.Kernel.Get<IPlannedOccurrencesCache<PlannedOccurrenceContainer>>().ResolveToSystemExtId).InScope(getCommandScope);
            Bind<ResolveToPlannedSystemKey>().ToMethod(context => context.Kernel.Get<IPlannedSystemsCache<PlannedSystemContainer>>().ResolveToKey).InScope(getCommandScope);


            // Creates the reader over the command-scoped modelled instances repository, with x =>
            // x.Native as the selector that reaches each container's Native object.
            Bind<IInstancesInfoReader<IExternalItem>>().ToMethod(c =>
                InstancesInfoReader.Create(c.Kernel.Get<IModelledInstancesRepository<ModelledInstanceContainer>>(c.Parameters.ToArray()),
                    x => x.Native)).InScope(getCommandScope);

            #endregion Functions

            // Bound to themselves so that each provider is shared within a command scope instead
            // of being created anew at every injection.
            Bind<InstanceLinksProvider>().ToSelf().InScope(getCommandScope);
            Bind<InstanceWithArticleLinksProvider>().ToSelf().InScope(getCommandScope);
            Bind<InstanceWithRoomLinksProvider>().ToSelf().InScope(getCommandScope);
            Bind<InstanceWithSystemLinksProvider>().ToSelf().InScope(getCommandScope);
            Bind<ISystemModelledVsPlannedProvider<SystemModelledVsPlanned>>().To<SystemModelledVsPlannedProvider>().InScope(getCommandScope);

            Bind<ISystemConfigProvider>().ToMethod(c => new SystemConfigProvider(Components.SystemComponentsScenario.CommandData)).InScope(getCommandScope);
            // Conditional bindings take precedence over the unconditional one, forming a chain:
            // SystemGrouper is the default IGrouper and receives ArticleGrouper, which receives
            // RoomGrouper, which receives OccurrenceGrouper. ArticleGrouper has no scope, but its
            // binding only supplies the singleton SystemGrouper, so it is built there once.
            Bind<IGrouper>().To<OccurrenceGrouper>().WhenInjectedInto<RoomGrouper>().InSingletonScope();
            Bind<IGrouper>().To<RoomGrouper>().WhenInjectedInto<ArticleGrouper>().InSingletonScope();
            Bind<IGrouper>().To<ArticleGrouper>().WhenInjectedInto<SystemGrouper>();
            Bind<IGrouper>().To<SystemGrouper>().InSingletonScope();

            Bind<GroupToUIMapper>().ToSelf().InSingletonScope();
            Bind<ILinkedInstanceOccurrenceProvider<LinkedInstanceOccurrence>>().To<LinkedInstanceOccurrenceProvider>().InScope(getCommandScope);

            Bind<ISystemComponentsDialogDataProvider<Group>>().To<SystemComponentsDialogDataProvider>().InScope(getCommandScope);
            Bind<ISystemInformationProvider<SystemInformation>>().To<SystemInformationProvider>().InScope(getCommandScope);
            
            Bind<IListViewRowProvider>().To<ListViewRowProvider>().InScope(getCommandScope);
            Bind<IListViewRowFactory>().ToMethod(GetSystemComponentsRowFactory).InScope(getCommandScope);

            // Rebind removes earlier bindings for the service before adding this one, so these two
            // replace any registrations made by other loaded modules.
            Rebind<ICommandContextFactory>()
                .To<CommandContextFactory>()
                .InSingletonScope();
            // Unscoped: each injection asks the command context manager for its current context,
            // so a consumer gets whatever context is active when it is built.
            Rebind<ICommandContext>()
                .ToMethod(context => context.Kernel.Get<ICommandContextManager>(context.Parameters.ToArray()).GetCurrent());
            

            // Every consumer of ICommandHandlerManager gets the transactional manager except the
            // transactional manager itself, which receives the plain CommandHandlerManager;
            // WhenInjectedExactlyInto excludes subclasses, and both bindings are singletons.
            Bind<ICommandHandlerManager>()
                .To<TransactionalCommandHandlerManager>()
                .InSingletonScope();
            Bind<ICommandHandlerManager>()
                .To<CommandHandlerManager>()
                .WhenInjectedExactlyInto<TransactionalCommandHandlerManager>()
                .InSingletonScope();

            // Binds the static Messenger.Instance, so messengers resolved through the kernel are
            // that same object.
            Bind<Desktop.Common.Messenger.IMessenger>().ToConstant<Desktop.Common.Messenger.Messenger>(Desktop.Common.Messenger.Messenger.Instance);

            Bind<IArticleAttributeConfigurationBuilder>().To<ArticleAttributeConfigurationBuilder>();

            Bind<IAsyncHelper>().To<AsyncController>();
        }

        /// <summary>
        /// Bound as an unscoped factory, so it reads ProjectBase.CurrentInstance at every
        /// resolution; the context argument is unused but required by the ToMethod signature.
        /// </summary>
        private static Domain.Services.IItemCache GetItemCache(Ninject.Activation.IContext ct)
        {
            return ProjectBase.CurrentInstance.Cache;
        }

        /// <summary>
        /// Prefers an explicit "dialogContext" parameter found on the request or any ancestor and
        /// unboxes the first match to DialogContexts; without one it falls back to guessing from
        /// service names along the request chain. A value that cannot be unboxed to DialogContexts
        /// makes the cast throw.
        /// </summary>
        private DialogContexts UnboxDialogContext(Ninject.Activation.IContext context)
        {
            DialogContexts result;
            var namedParameters = this.RecursiveFindParameters(context.Request, "dialogContext");

            if (namedParameters == null)
            {
                result = this.RecursiveInferDialogContext(context.Request);
            }
            else
            {
                // GetValue evaluates the parameter against the current context and target, so a
                // callback-based parameter is computed at this point.
                result = (DialogContexts) namedParameters.First().GetValue(context, context.Request.Target);
            }
            return result;
        }

        /// <summary>
        /// Resolves the repository inside the lambda, so each call uses the repository of the
        /// command scope current at call time, passing the parameters of the request that built the
        /// delegate.
        /// </summary>
        private Func<ModelledInstanceId, ModelledInstanceExtId> ResolvModelledInstanceIdToExtIdFunc(
            Ninject.Activation.IContext context)
        {
            return
                id =>
                context.Kernel.Get<IModelledInstancesRepository>(context.Parameters.ToArray())
                       .ResolveToExtID(id);
        }


        /// <summary>
        /// Builds the row factory with an image loader over the scenario's document and the
        /// kernel's messenger, which the binding above makes the shared Messenger instance.
        /// </summary>
        private IListViewRowFactory GetSystemComponentsRowFactory(Ninject.Activation.IContext context)
        {
            return new SystemComponentsRowFactory(new RevitImageLoader(Components.SystemComponentsScenario.CommandData.Document), context.Kernel.Get<Desktop.Common.Messenger.IMessenger>(context.Parameters.ToArray()));
        }

        /// <summary>
        /// Marks every mapped occurrence as existing, turns the native UniqueId into text with
        /// Convert.ToString, and takes Quantity as GrossQuantity.
        /// </summary>
        private Func<PlannedOccurrenceContainer, PlannedOccurrenceRead> MapPlannedOccurrenceFunc()
        {
            return p => new PlannedOccurrenceRead
            {
                Label = p.Native.Label,
                UniqueId = Convert.ToString(p.Native.UniqueId),
                GrossQuantity = p.Native.Quantity,
                IsExisting = true,
            };
        }

        private Func<ModelledInstanceContainer, ModelledInstanceRead> MapModelledInstanceFunc()
        {
            return native => new ModelledInstanceRead
                {Label = native.Native.Label, UniqueId = native.Native.UniqueId, IsExisting = true}; }

        private Func<PlannedArticleContainer, PlannedArticleRead> MapPlannedArticleFunc()
        {
            return x => new PlannedArticleRead
                {Label = x.Native.NumberAndName, UniqueId = Convert.ToString(x.Native.Id), IsExisting = true}; }

        private Func<ModelledArticleContainer, ModelledArticleRead> MapModelledArticleFunc()
        {
            return x => new ModelledArticleRead { Label = x.Native.Label, UniqueId = x.Native.UniqueId }; }

        private Func<ModelledSpaceContainer, ModelledRoomRead> MapModelledRoomFunc()
        {
            return x => new ModelledRoomRead { UniqueId = x.Native.UniqueId, Description = x.Native.Label }; }

        private Func<PlannedRoomContainer, PlannedRoomRead> MapPlannedRoomFunc()
        {
            return x => new PlannedRoomRead
            {
                UniqueId = Convert.ToString(x.Native.Id),
                Label = x.Native.FunctionNumberAndName,
                IsExisting = true
            };
        }

        private Func<PlannedSystemContainer, PlannedSystemRead> MapPlannedSystemFunc()
        {
            return x => new PlannedSystemRead
            {
                UniqueId = Convert.ToString(x.Native.Id),
                Label = x.Native.NumberAndName
            };
        }

        /// <summary>
        /// Resolves the cache once, when the delegate is built, and returns ResolveToExtID as a
        /// method group tied to that instance; the cache-based helpers below follow the same shape.
        /// </summary>
        private Func<PlannedSystemId, PlannedSystemExtId> ResolvePlannedExternalSystemIdFunc(
            Ninject.Activation.IContext context)
        {
            var cache = context.Kernel.Get<IPlannedSystemsCache<PlannedSystemContainer>>(context.Parameters.ToArray());
            return cache.ResolveToExtID;
        }

        private Func<ModelledSystemId, ModelledSystemExtId> ResolveModelledExternalSystemIdFunc(
            Ninject.Activation.IContext context)
        {
            var cache = context.Kernel.Get<IModelledSystemsCache<ModelledSystemContainer>>(context.Parameters.ToArray());
            return cache.ResolveToExtID;
        }


        /// <summary>
        /// Like ResolvModelledInstanceIdToExtIdFunc, the repository is fetched per call rather than
        /// captured, and the next helper does the same.
        /// </summary>
        private Func<PlannedOccurrenceId, PlannedOccurrenceKey> ResolvePlannedOccurrenceIdToKeyFunc(
            Ninject.Activation.IContext c)
        {
            return id =>
                        c.Kernel.Get<IPlannedOccurrencesRepository>(c.Parameters.ToArray())
                                .ResolveToKey(id);
        }

        private Func<ModelledInstanceId, ModelledInstanceKey> ResolveModelledInstanceIdToKeyFunc(
            Ninject.Activation.IContext c)
        {
            return id =>
                        c.Kernel.Get<IModelledInstancesRepository>(c.Parameters.ToArray()).ResolveToKey(id);
        }

        private Func<ModelledArticleId, ModelledArticleKey> ResolveModelledArticleIdToKeyFunc(
            Ninject.Activation.IContext c)
        {
            var cache = c.Kernel.Get<IModelledArticlesCache<ModelledArticleContainer>>(c.Parameters.ToArray());
            return cache.ResolveToKey;
        }

        private Func<PlannedArticleId, PlannedArticleKey> ResolvePlannedArticleIdToKeyFunc(
            Ninject.Activation.IContext c)
        {
            var cache = c.Kernel.Get<IPlannedArticleCache<PlannedArticleContainer>>(c.Parameters.ToArray());
            return cache.ResolveToKey;
        }

        private Func<PlannedOccurrenceId, PlannedArticleExtId> ResolvePlannedOccurrenceIdToArticleIdFunc(
            Ninject.Activation.IContext c)
        {
            var cache = c.Kernel.Get<IPlannedOccurrencesCache<PlannedOccurrenceContainer>>(c.Parameters.ToArray());
            return cache.ResolveToArticleExtId;
        }

        private Func<ModelledInstanceId, ModelledArticleExtId> ResolveModelledInstanceIdToArticleIdFunc(
            Ninject.Activation.IContext c)
        {
            var cache = c.Kernel.Get<IModelledInstancesCache<ModelledInstanceContainer>>(c.Parameters.ToArray());
            return cache.ResolveToArticleID;
        }

        private Func<ModelledSystemId, ModelledSystemKey> ResolveModelledSystemIdToKeyFunc(
            Ninject.Activation.IContext c)
        {
            var cache = c.Kernel.Get<IModelledSystemsCache<ModelledSystemContainer>>(c.Parameters.ToArray());
            return cache.ResolveToKey;
        }

        /// <summary>
        /// Climbs from the request through ParentRequest and returns the parameters named
        /// parameterName on the nearest request that has at least one; it returns null, not an
        /// empty sequence, when no request in the chain has one. Names are compared with
        /// String.Equals, which is ordinal and case-sensitive. For example, if only the root
        /// carries dialogContext and two requests are nested below it, the loop climbs two levels
        /// and returns the root's match.
        /// </summary>
        private IEnumerable<Ninject.Parameters.IParameter> RecursiveFindParameters(Ninject.Activation.IRequest request, string parameterName)
        {
            while (true)
            {
                if (request.Parameters != null && request.Parameters.Any(p => p.Name.Equals(parameterName)))
                {
                    // A deferred query over the same collection; UnboxDialogContext only reads its
                    // first element.
                    return request.Parameters.Where(p => p.Name.Equals(parameterName));
                }

                if (request.ParentRequest == null) 
                    return null;

                request = request.ParentRequest;
            }
        }

        /// <summary>
        /// Fallback inference from the requested service upward: the nearest service whose Name
        /// starts with IItem or IArticle yields ItemsToFamilySync, one starting with IInstance or
        /// IOccurrence yields OccurrenceAny, and reaching the root yields None. Example:
        /// IRevitCommandData matches neither prefix, so if its parent request is for
        /// IItemCategoryAttributeConfigurationProvider the result is ItemsToFamilySync.
        /// </summary>
        private DialogContexts RecursiveInferDialogContext(Ninject.Activation.IRequest request)
        {
            while (true)
            {
                if (request.Service != null)
                {
                    // Type.Name has no namespace and, for generics, ends in an arity suffix, so a
                    // prefix test still matches names such as IInstancesInfoReader`1; within one
                    // request, IItem and IArticle are tested before IInstance and IOccurrence.
                    if (request.Service.Name.StartsWith("IItem") || request.Service.Name.StartsWith("IArticle"))
                    {
                        return DialogContexts.ItemsToFamilySync;
                    }

                    if (request.Service.Name.StartsWith("IInstance") || request.Service.Name.StartsWith("IOccurrence"))
                    {
                        return DialogContexts.OccurrenceAny;
                    }
                }

                // Neither None nor OccurrenceAny has a case in selectLegacyCommandData or
                // legacyScope, so reaching either of them while resolving IRevitCommandData ends
                // in NotImplementedException.
                if (request.ParentRequest == null)
                    return DialogContexts.None;

                request = request.ParentRequest;
            }
        }
    }
}
