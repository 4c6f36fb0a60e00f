/*
 * Registers with Ninject the services that load modelled Revit elements and planned database
 * items, and then group and compare them. Loaders read raw data, caches and repositories hold it,
 * and mapping and resolver delegates turn containers into read models and ids into keys or
 * external ids. Many objects live in the scope returned by Scenarios.SelectionChangeScope, so a
 * new set is built whenever that property yields a new object. The system loader follows the
 * dialog-opening scope, and the groupers and command handling are singletons. Each generic
 * repository interface forwards to its non-generic binding, so both names return the same
 * instance.
 */
namespace Torvoza.Galtenix.Revit.Configuration
{
	using System;
	using System.Linq;

	using Domain.Services;

	using Infrastructure.Data;
	using Infrastructure.ORM;
	using Infrastructure.ORM.Property;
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
	using Integration.Import;
	using Integration.Import.Services;

	using Ninject;
	using Ninject.Activation;
	using Ninject.Modules;

	using global::Galtenix.Components;

	using AddIns.Revit.Import.Instances;
	using AddIns.Revit.Import.Instances.ContextItem;

	using Torvoza.Galtenix.Classes;
	using Article = Domain.Article;
	using IExternalItem = Integration.Concepts.Model.IExternalItem;
	using IUser = Domain.IUser;
	using Occurrence = Domain.Occurrence;
	using Room = Domain.Room;
	using Torvoza.Galtenix.Library;
	using Torvoza.Galtenix.ORM;
	using Torvoza.Galtenix.Revit.Classes;
	using Torvoza.Galtenix.Revit.Components;
	using Torvoza.Galtenix.Revit.RevitServices;
	using Frontend.Infrastructure;
	using Frontend.WPF.Services;

	using Infrastructure.Framework.Commands;
	using Domain;

	using ProjectSystem = global::Domain.System;

	/// <summary>
	/// Only Load holds state: one SqlExecuter, which its closures capture. The private helpers
	/// build the delegates that several bindings return, and they read the kernel through the
	/// IContext of the request being served.
	/// </summary>
	public class ScopeModule : NinjectModule
	{
		/// <summary>
		/// Bindings are declared in order, but resolution order is up to the kernel. Only the
		/// Rebind calls near the end rely on earlier modules having bound the same service.
		/// </summary>
		public override void Load()
		{
			// One executer is created per Load call. The Lazy binding, the planned occurrences
			// loader and the planned systems mapper builder all capture this same instance.
			var executer = new SqlExecuter(Library.ErrorHandling.UI);
			// The Lazy wraps an object that already exists, so it defers nothing. The binding
			// exists because ImportItemOccurrencesFactory asks for a Lazy, and
			// WhenInjectedExactlyInto limits it to that class and not its subclasses.
			this.Bind<Lazy<ISqlExecuter>>()
			.ToMethod(context => new Lazy<ISqlExecuter>(() => executer))
			.WhenInjectedExactlyInto<ImportItemOccurrencesFactory>();

			// Ninject keeps one instance per binding for as long as the scope callback returns the
			// same object. When the selection-change scope object is replaced, the next request
			// builds fresh caches and loaders. The inline lambdas further down return the same
			// property, so they share this lifetime.
			object SystemComponentsScope(IContext x) => Scenarios.SelectionChangeScope;

			// The instances manager has no scope, so every request creates a new
			// ModelledInstancesManager.
			this.Bind<IInstancesManager<IRevitInstance>>().To<ModelledInstancesManager>();
			// The open generic is bound once, so each closed type argument gets its own cache per
			// scope.
			this.Bind(typeof(IModelledInstancesCache<>)).To(typeof(ModelledInstancesCache<>)).InScope(SystemComponentsScope);

			this.Bind(typeof(IPlannedOccurrencesCache<>)).To(typeof(PlannedOccurrencesCache<>)).InScope(SystemComponentsScope);

			this.Bind(typeof(IModelledArticlesCache<>)).To(typeof(ModelledArticlesCache<>)).InScope(SystemComponentsScope);
			this.Bind(typeof(IPlannedArticleCache<>)).To(typeof(PlannedArticlesCache<>)).InScope(SystemComponentsScope);

			// The loader is built from the current UIDocument and a config provider resolved with
			// the request's parameters. It is scoped to OpenDialogScope, which keeps it apart from
			// the selection-scoped objects.
			this.Bind<ModelledSystemLoader>().ToMethod(c => new ModelledSystemLoader(CurrentRevitCommandData.UIDocument, c.Kernel.Get<ISystemConfigProvider>(c.Parameters.ToArray())))
			.InScope(c => Scenarios.OpenDialogScope);

			// Every closed form of the open generic gets the same non-generic
			// BulkModelledInstanceLoader. The document and the occurrence config are read when the
			// scope first resolves it.
			this.Bind(typeof(IModelledInstancesLoader<>)).ToMethod(c => new BulkModelledInstanceLoader(CurrentUidoc.Document, SystemComponentsScenario.OccurrenceConfig)).InScope(SystemComponentsScope);
			this.Bind(typeof(IModelledArticlesLoader<>)).ToMethod(c => new ModelledArticlesLoader(CurrentUidoc.Document, SystemComponentsScenario.ArticleConfig)).InScope(SystemComponentsScope);

			// This forwards to the ModelledSystemLoader binding above instead of constructing a
			// loader. Requests therefore share that binding's dialog-scoped instance, and this
			// line needs no scope of its own.
			this.Bind(typeof(IModelledSystemsLoader<>)).ToMethod<ModelledSystemLoader>(c => c.Kernel.Get<ModelledSystemLoader>(c.Parameters.ToArray()));

			// The planned occurrences loader combines the occurrence config, a model-name filter
			// resolved with the caller's parameters, the shared executer, the legacy Occurrence
			// property mapper and the current project.
			this.Bind(typeof(IPlannedOccurrencesLoader<>)).
			ToMethod(c => new PlannedOccurrencesLoader(
				SystemComponentsScenario.OccurrenceConfig,
				c.Kernel.Get<IModelNameFilter>(c.Parameters.ToArray()),
				executer,
				LegacyItemPropertyMapperFactory.Instance.Get<Occurrence>(),
				CurrentProject
				)).InScope(SystemComponentsScope);

			// The article loader takes a freshly created DbItemMapperBuilder for Article, plus
			// whatever IItemPropertyMapper<Article> the kernel supplies. That mapper is resolved
			// without the request's parameters.
			this.Bind(typeof(IPlannedArticlesLoader<>)).
			ToMethod(ctx => new PlannedArticlesLoader(
				SystemComponentsScenario.ArticleConfig,
				DbItemMapperBuilder.Create<Article>(),
				ctx.Kernel.Get<IItemPropertyMapper<Article>>()
				)).InScope(SystemComponentsScope);


			// The sync manager is built inside the scope callback, so the config, user and message
			// box service are captured at the first resolution in each scope.
			this.Bind<ISyncDataManager<Occurrence>>().ToMethod(ctx =>
			{
				// These static values are read at resolution time, not when Load runs, so they
				// reflect the project and config current at that moment.
				var systemConfig = SystemComponentsScenario.OccurrenceConfig;
				IUser user = ProjectBase.CurrentInstance.CurrentUser;
				var messageBoxService = ctx.Kernel.Get<IMessageBoxService>();

				// The persister is constructed here, not resolved, so it is not shared with any
				// other binding.
				return new SyncManagerOccurrence(
					new DbItemPersister<Occurrence>(null), user, messageBoxService, systemConfig);
			})
			.InScope(SystemComponentsScope);

			// The non-generic repository interface owns the scoped instance. The generic binding
			// below casts what this one returns, so both interfaces get the same object within a
			// scope.
			this.Bind<IPlannedOccurrencesRepository>()
				.To<PlannedOccurrencesRepository<PlannedOccurrenceContainer>>().InScope(SystemComponentsScope);
			// The cast succeeds only because
			// PlannedOccurrencesRepository<PlannedOccurrenceContainer> implements the generic
			// interface. Changing the concrete type above without keeping that interface would
			// make this throw InvalidCastException.
			this.Bind<IPlannedOccurrencesRepository<PlannedOccurrenceContainer>>()
				.ToMethod(c => (IPlannedOccurrencesRepository<PlannedOccurrenceContainer>)c.Kernel.Get<IPlannedOccurrencesRepository>(c.Parameters.ToArray()));

			this.Bind<IPlannedArticlesRepository>()
				.To<PlannedArticlesRepository<PlannedArticleContainer>>().InScope(SystemComponentsScope);
			this.Bind<IPlannedArticlesRepository<PlannedArticleContainer>>()
				.ToMethod(c => (IPlannedArticlesRepository<PlannedArticleContainer>)c.Kernel.Get<IPlannedArticlesRepository>(c.Parameters.ToArray()));

			this.Bind<IModelledInstancesRepository>()
				.To<ModelledInstancesRepository<IModelledInstanceContainer>>().InScope(SystemComponentsScope);
			this.Bind<IModelledInstancesRepository<IModelledInstanceContainer>>()
				.ToMethod(c => (IModelledInstancesRepository<IModelledInstanceContainer>)c.Kernel.Get<IModelledInstancesRepository>(c.Parameters.ToArray()));

			this.Bind<IModelledArticlesRepository>()
				.To<ModelledArticlesRepository<IModelledArticleContainer>>().InScope(SystemComponentsScope);

			// This uses an inline lambda instead of the local scope function, but it returns the
			// same selection-change scope object.
			this.Bind<IModelledSystemsRepository>()
				.To<ModelledSystemsRepository<IModelledSystemContainer>>().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<IModelledSystemsRepository<IModelledSystemContainer>>()
				.ToMethod(c => (IModelledSystemsRepository<IModelledSystemContainer>)c.Kernel.Get<IModelledSystemsRepository>(c.Parameters.ToArray()));

			// The systems cache is bound with a closed generic type, unlike the open-generic
			// instance and article caches above.
			this.Bind<IModelledSystemsCache<IModelledSystemContainer>>()
				.To<ModelledSystemsCache<IModelledSystemContainer>>().InScope(x => Scenarios.SelectionChangeScope);

			this.Bind<IPlannedSystemsRepository>()
				.To<PlannedSystemsRepository<PlannedSystemContainer>>().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<IPlannedSystemsRepository<PlannedSystemContainer>>()
				.ToMethod(c => (IPlannedSystemsRepository<PlannedSystemContainer>)c.Kernel.Get<IPlannedSystemsRepository>(c.Parameters.ToArray()));


			// The planned systems loader gets a SystemMapperBuilder that wraps the ProjectSystem
			// mapper, the shared executer and the current project. It also gets a new legacy
			// property mapper for ProjectSystem.
			this.Bind<IPlannedSystemsLoader<PlannedSystemContainer>>()
				.ToMethod(c => new PlannedSystemsLoader(
					c.Kernel.Get<ISystemConfigProvider>(c.Parameters.ToArray()),
					new SystemMapperBuilder(DbItemMapperManager.GetInstance<ProjectSystem>(), executer, ProjectBase.CurrentInstance),
					LegacyItemPropertyMapperFactory.Create<ProjectSystem>()
					))
				.InScope(x => Scenarios.SelectionChangeScope);

			this.Bind<IPlannedSystemsCache<PlannedSystemContainer>>().To<PlannedSystemsCache<PlannedSystemContainer>>()
				.InScope(x => Scenarios.SelectionChangeScope);

			// A single binding serves both interfaces. Within one scope, a request for either
			// ISpacesProvider or IRoomsProvider returns the same RevitElementContainmentProvider.
			this.Bind<ISpacesProvider, IRoomsProvider>()
				.ToMethod(c => new RevitElementContainmentProvider(CurrentUidoc))
				.InScope(SystemComponentsScope);

			// The rooms loader resolves IRoomsProvider with the caller's parameters, so it
			// receives the shared containment provider from the binding above.
			this.Bind(typeof(IModelledRoomsLoader<>)).ToMethod(c => new ModelledRoomsLoader(CurrentUidoc, SystemComponentsScenario.RoomConfig, c.Kernel.Get<IRoomsProvider>(c.Parameters.ToArray())))
				.InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<IModelledRoomsCache<IModelledRoomContainer>>().To<ModelledRoomsCache<IModelledRoomContainer>>().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<IModelledRoomsRepository>().To<ModelledRoomsRepository<IModelledRoomContainer>>().InScope(x => Scenarios.SelectionChangeScope);

			this.Bind(typeof(IModelledSpacesLoader<>)).ToMethod(c => new ModelledSpacesLoader(CurrentUidoc, SystemComponentsScenario.SpaceConfig, c.Kernel.Get<ISpacesProvider>(c.Parameters.ToArray())))
				.InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<IModelledSpacesCache<IModelledSpaceContainer>>().To<ModelledSpacesCache<IModelledSpaceContainer>>().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<IModelledSpacesRepository>().To<ModelledSpacesRepository<IModelledSpaceContainer>>().InScope(x => Scenarios.SelectionChangeScope);

			this.Bind<IPlannedRoomsRepository>().To<PlannedRoomsRepository<PlannedRoomContainer>>().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<IPlannedRoomsRepository<PlannedRoomContainer>>()
				.ToMethod(c => (IPlannedRoomsRepository<PlannedRoomContainer>)c.Kernel.Get<IPlannedRoomsRepository>(c.Parameters.ToArray()));
			this.Bind<IPlannedRoomsCache<PlannedRoomContainer>>().To<PlannedRoomsCache<PlannedRoomContainer>>().InScope(x => Scenarios.SelectionChangeScope);
			// The planned rooms loader receives both the room config and the space config. Its
			// builder and mapper are resolved without the request's parameters.
			this.Bind<IPlannedRoomsLoader<PlannedRoomContainer>>().ToMethod(c => new PlannedRoomsLoader(SystemComponentsScenario.RoomConfig, SystemComponentsScenario.SpaceConfig, c.Kernel.Get<IDbItemBuilder<Room>>(), c.Kernel.Get<IItemPropertyMapper<Room>>()))
				.InScope(x => Scenarios.SelectionChangeScope);

			// The helper resolves the planned systems cache once, when the delegate is created,
			// and returns that cache's method. The delegate stays tied to that cache instance for
			// the whole scope.
			this.Bind<Func<PlannedSystemId, PlannedSystemExtId>>()
				.ToMethod(ResolvePlannedExternalSystemIdFunc).InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<Func<ModelledSystemId, ModelledSystemExtId>>()
				.ToMethod(ResolveModelledExternalSystemIdFunc).InScope(x => Scenarios.SelectionChangeScope);

			// Unlike the method-group resolvers, this delegate looks up the modelled articles
			// cache from the kernel on every call, using the parameters captured from the creating
			// context.
			this.Bind<ResolveToModelledItemExtId>().ToMethod((c) => (id) => c.Kernel.Get<IModelledArticlesCache<IModelledArticleContainer>>(c.Parameters.ToArray()).ResolveToExtId(id)).InScope(x => Scenarios.SelectionChangeScope);

			// The mapping delegates have no scope, so each request builds a new delegate. They
			// capture no state, so this has no effect on results.
			this.Bind<Func<IModelledInstanceContainer, ModelledInstanceRead>>()
				.ToMethod(c => this.MapModelledInstanceFunc());

			this.Bind<Func<PlannedOccurrenceContainer, PlannedOccurrenceRead>>()
				.ToMethod(c => this.MapPlannedOccurrenceFunc());
			this.Bind<Func<PlannedArticleContainer, PlannedArticleRead>>()
				.ToMethod(c => this.MapPlannedArticleFunc());
			this.Bind<Func<IModelledArticleContainer, ModelledArticleRead>>()
				.ToMethod(c => this.MapModelledArticleFunc());

			// Space containers are mapped to ModelledRoomRead, so callers expecting modelled rooms
			// receive data read from Revit spaces.
			this.Bind<Func<IModelledSpaceContainer, ModelledRoomRead>>()
				.ToMethod(c => this.MapModelledRoomFunc());
			this.Bind<Func<PlannedRoomContainer, PlannedRoomRead>>()
				.ToMethod(c => this.MapPlannedRoomFunc());
			this.Bind<Func<PlannedSystemContainer, PlannedSystemRead>>()
				.ToMethod(c => this.MapPlannedSystemFunc());

			// resolve container keys
			this.Bind<Func<ModelledInstanceId, ModelledInstanceKey>>()
				.ToMethod(ResolveModelledInstanceIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);

			// This helper resolves the cache once per delegate, while the occurrence and instance
			// key resolvers look up their repository on every call.
			this.Bind<Func<PlannedOccurrenceId, PlannedOccurrenceKey>>()
				.ToMethod(ResolvePlannedOccurrenceIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<Func<PlannedArticleId, PlannedArticleKey>>()
				.ToMethod(ResolvePlannedArticleIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);

			// The planned item cache is looked up on each call with the parameters of the context that
			// created the delegate.
			this.Bind<ResolveToPlannedItemExtId>().ToMethod((context) =>
				(id) => context.Kernel.Get<IPlannedArticleCache<PlannedArticleContainer>>(context.Parameters.ToArray()).ResolveToExtID(id)).InScope(context => Scenarios.SelectionChangeScope);


			// resolve container keys
			this.Bind<Func<ModelledArticleId, ModelledArticleKey>>()
				.ToMethod(ResolveModelledArticleIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);

			// resolve extids
			this.Bind<Func<PlannedOccurrenceId, PlannedArticleExtId>>()
				.ToMethod(ResolvePlannedOccurrenceIdToArticleIdFunc).InScope(x => Scenarios.SelectionChangeScope);
			// The instance-to-article resolver uses IModelledInstancesCache, not the articles
			// cache, so the article id comes from the instance's own data.
			this.Bind<Func<ModelledInstanceId, ModelledArticleExtId>>()
				.ToMethod(ResolveModelledInstanceIdToArticleIdFunc).InScope(x => Scenarios.SelectionChangeScope);

			// resolve container keys
			this.Bind<Func<ModelledSystemId, ModelledSystemKey>>()
				.ToMethod(ResolveModelledSystemIdToKeyFunc).InScope(x => Scenarios.SelectionChangeScope);

			// resolve extids
			this.Bind<Func<ModelledInstanceId, ModelledInstanceExtId>>()
				.ToMethod(ResolvModelledInstanceIdToExtIdFunc).InScope(x => Scenarios.SelectionChangeScope);

			// resolve planned roomContainer freshly
			this.Bind<ResolveToPlannedRoomKey>()
				.ToMethod(c => new ResolveToPlannedRoomKey(id => c.Kernel.Get<IPlannedRoomsCache<PlannedRoomContainer>>(c.Parameters.ToArray()).ResolveToKey(id))).InScope(x => Scenarios.SelectionChangeScope);

			// The occurrence cache is resolved again on every call, so a delegate created before a
			// scope change uses the cache of the current scope.
			this.Bind<Func<PlannedOccurrenceId, PlannedRoomExtId>>()
				.ToMethod(ctx => (id) => ctx.Kernel.Get<IPlannedOccurrencesCache<PlannedOccurrenceContainer>>(ctx.Parameters.ToArray())
					.ResolveToRoomExtId(id)).InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<Func<ModelledRoomId, ModelledRoomKey>>()
				.ToMethod(ctx => (id) => ctx.Kernel.Get<IModelledRoomsCache<IModelledRoomContainer>>(ctx.Parameters.ToArray())
					.ResolveToKey(id)).InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<Func<ModelledSpaceId, ModelledRoomKey>>()
				.ToMethod(ctx => (id) => ctx.Kernel.Get<IModelledSpacesCache<IModelledSpaceContainer>>(ctx.Parameters.ToArray())
					.ResolveToKey(id)).InScope(x => Scenarios.SelectionChangeScope);

			// Both system resolvers in this pair go through the instance and occurrence caches.
			// The system caches are not used here.
			this.Bind<Func<ModelledInstanceId, ModelledSystemExtId>>()
				.ToMethod(ctx => (id) =>
				ctx.Kernel.Get<IModelledInstancesCache<IModelledInstanceContainer>>(ctx.Parameters.ToArray()).ResolveToSystemExtId(id)).InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<Func<PlannedOccurrenceId, PlannedSystemExtId>>()
				.ToMethod(ctx => (id) => ctx.Kernel.Get<IPlannedOccurrencesCache<PlannedOccurrenceContainer>>(ctx.Parameters.ToArray()).ResolveToSystemExtId(id)).InScope(x => Scenarios.SelectionChangeScope);

			// ResolveToPlannedSystemKey takes a discipline as well as the id, so the same system
			// id can resolve to different keys per discipline.
			this.Bind<ResolveToPlannedSystemKey>().ToMethod(ctx => (id, discipline) => ctx.Kernel.Get<IPlannedSystemsCache<PlannedSystemContainer>>(ctx.Parameters.ToArray())
				.ResolveToKey(id, discipline)).InScope(x => Scenarios.SelectionChangeScope);

			// The reader reaches the native element through a cast to the concrete
			// ModelledInstanceContainer. A repository holding any other IModelledInstanceContainer
			// would throw InvalidCastException when the reader calls that selector.
			this.Bind<IInstancesInfoReader<IExternalItem>>().ToMethod(c =>
				InstancesInfoReader.Create(c.Kernel.Get<IModelledInstancesRepository<IModelledInstanceContainer>>(c.Parameters.ToArray()),
				x => ((ModelledInstanceContainer)x).Native)
			).InScope(x => Scenarios.SelectionChangeScope);

			// These providers are bound to themselves, so the kernel constructs them through their
			// constructors and keeps one of each per selection scope.
			this.Bind<InstanceLinksProvider>().ToSelf().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<InstanceWithArticleLinksProvider>().ToSelf().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<InstanceWithRoomLinksProvider>().ToSelf().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<InstanceWithSystemLinksProvider>().ToSelf().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<ISystemModelledVsPlannedProvider<SystemModelledVsPlanned>>().To<SystemModelledVsPlannedProvider>().InScope(x => Scenarios.SelectionChangeScope);

			// A new SystemConfigProvider is built over the current Revit command data each time
			// the selection scope changes.
			this.Bind<ISystemConfigProvider>().ToMethod(c => new SystemConfigProvider(CurrentUidoc)).InScope(x => Scenarios.SelectionChangeScope);

			// The groupers form a chain. The unconditional binding makes SystemGrouper the answer
			// to a plain IGrouper request. Ninject prefers a matching conditional binding, so
			// SystemGrouper receives ArticleGrouper, ArticleGrouper receives RoomGrouper, and
			// RoomGrouper receives OccurrenceGrouper.
			this.Bind<IGrouper>().To<OccurrenceGrouper>().WhenInjectedInto<RoomGrouper>().InSingletonScope();
			this.Bind<IGrouper>().To<RoomGrouper>().WhenInjectedInto<ArticleGrouper>().InSingletonScope();
			// ArticleGrouper has no scope, so it is transient. In this chain it is created only
			// when the singleton SystemGrouper is built.
			this.Bind<IGrouper>().To<ArticleGrouper>().WhenInjectedInto<SystemGrouper>();
			this.Bind<IGrouper>().To<SystemGrouper>().InSingletonScope();

			this.Bind<ILinkedInstanceOccurrenceProvider<LinkedInstanceOccurrence>>().To<LinkedInstanceOccurrenceProvider>().InScope(x => Scenarios.SelectionChangeScope);

			// The system components dialog (OpenSystemComponentsDialogCommand) resolves these, as
			// 018's RevitLinkModule bound them.
			this.Bind<global::Galtenix.Components.UI.Views.Mapping.GroupToUIMapper>().ToSelf().InSingletonScope();
			// The data and information providers, the row provider and the row factory are renewed
			// with the selection scope. GroupToUIMapper stays a single instance.
			this.Bind<global::Galtenix.Components.UI.Views.ISystemComponentsDialogDataProvider<global::Galtenix.Components.UI.Views.Mapping.Group>>().To<global::Galtenix.Components.UI.Views.SystemComponentsDialogDataProvider>().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<global::Galtenix.Components.UI.Views.ISystemInformationProvider<global::Galtenix.Components.UI.Views.SystemInformation>>().To<global::Galtenix.Components.UI.Views.SystemInformationProvider>().InScope(x => Scenarios.SelectionChangeScope);
			this.Bind<Frontend.Controls.WPF.HierarchicalListView.IListViewRowProvider>().To<Frontend.Controls.WPF.HierarchicalListView.ListViewRowProvider>().InScope(x => Scenarios.SelectionChangeScope);
			// The row factory gets an image loader for the current document and a messenger
			// resolved with the request's parameters.
			this.Bind<Frontend.Controls.WPF.HierarchicalListView.IListViewRowFactory>().ToMethod(c => new global::Galtenix.Components.UI.Views.SystemComponentsRowFactory(
				new RevitImageLoader(CurrentUidoc.Document), c.Kernel.Get<Frontend.Infrastructure.Notification.IMessenger>(c.Parameters.ToArray()))).InScope(x => Scenarios.SelectionChangeScope);

			// Rebind removes any ICommandContextFactory binding registered earlier in the kernel
			// and replaces it with this singleton.
			this.Rebind<ICommandContextFactory>().To<CommandContextFactory>().InSingletonScope();

			// There is no scope, so each injection asks the context manager for its current
			// context instead of holding one from an earlier command.
			this.Rebind<ICommandContext>().ToMethod(context => context.Kernel.Get<ICommandContextManager>(context.Parameters.ToArray()).GetCurrent());

			// TransactionalCommandHandlerManager is the answer to a plain ICommandHandlerManager
			// request. The conditional binding after the comment gives it a CommandHandlerManager
			// for its own dependency, which stops the kernel from trying to inject the
			// transactional manager into itself.
			this.Bind<ICommandHandlerManager>().To<TransactionalCommandHandlerManager>().InSingletonScope();

			// decorated by TransactionalCommandHandlerManager
			this.Bind<ICommandHandlerManager>().To<CommandHandlerManager>().WhenInjectedExactlyInto<TransactionalCommandHandlerManager>().InSingletonScope();
		}

		/// <summary>
		/// The instances repository is resolved again on each call, using the parameters of the
		/// context that created the delegate.
		/// </summary>
		private Func<ModelledInstanceId, ModelledInstanceExtId> ResolvModelledInstanceIdToExtIdFunc(IContext context) => (x) =>
			context.Kernel.Get<IModelledInstancesRepository>(context.Parameters.ToArray())
				.ResolveToExtID(x)
			;

		/// <summary>
		/// The getter reads ProjectBase.CurrentInstance on every access, so each binding sees the
		/// project current at its resolution time.
		/// </summary>
		internal static ProjectBase CurrentProject => ProjectBase.CurrentInstance;

		/// <summary>
		/// Current Revit command data, read afresh on every access; the loaders and providers use
		/// its document.
		/// </summary>
		internal static IRevitCommandData CurrentUidoc => CurrentRevitCommandData.Instance;

		/// <summary>
		/// The Native UniqueId is converted with Convert.ToString, so the read model always carries
		/// a string.
		/// </summary>
		private Func<PlannedOccurrenceContainer, PlannedOccurrenceRead> MapPlannedOccurrenceFunc() =>
			(p) => new PlannedOccurrenceRead
			{
				Label = p.Native.Label,
				UniqueId = Convert.ToString(p.Native.UniqueId),
				GrossQuantity = p.Native.Quantity,
				IsExisting = true,
			};

		/// <summary>
		/// Both fields come from the concrete container's Native element. A container of another
		/// type throws InvalidCastException.
		/// </summary>
		private Func<IModelledInstanceContainer, ModelledInstanceRead> MapModelledInstanceFunc() =>
			(native) => new ModelledInstanceRead
			{
				Label = ((ModelledInstanceContainer)native).Native.Label,
				UniqueId = ((ModelledInstanceContainer)native).Native.UniqueId,
				IsExisting = true,
			};

		private Func<PlannedArticleContainer, PlannedArticleRead> MapPlannedArticleFunc() =>
			(x) => new PlannedArticleRead
			{
				Label = x.Native.NumberAndName,
				UniqueId = Convert.ToString(x.Native.Id),
				IsExisting = true,
			};

		/// <summary>
		/// This read model fills only Label and UniqueId, both taken through the concrete
		/// ModelledArticleContainer.
		/// </summary>
		private Func<IModelledArticleContainer, ModelledArticleRead> MapModelledArticleFunc() =>
			(x) => new ModelledArticleRead
			{
				Label = ((ModelledArticleContainer)x).Native.Label,
				UniqueId = ((ModelledArticleContainer)x).Native.UniqueId,
			};

		/// <summary>
		/// The space's Label is stored in Description, because ModelledRoomRead is filled here as
		/// Description and UniqueId only.
		/// </summary>
		private Func<IModelledSpaceContainer, ModelledRoomRead> MapModelledRoomFunc() =>
			(x) => new ModelledRoomRead
			{
				UniqueId = ((ModelledSpaceContainer)x).Native.UniqueId,
				Description = ((ModelledSpaceContainer)x).Native.Label,
			};

		/// <summary>
		/// The numeric database Id becomes the UniqueId string, and the label joins the room's
		/// function number and name.
		/// </summary>
		private Func<PlannedRoomContainer, PlannedRoomRead> MapPlannedRoomFunc() =>
			(x) => new PlannedRoomRead
			{
				UniqueId = Convert.ToString(x.Native.Id),
				Label = x.Native.FunctionNumberAndName,
				IsExisting = true,
			};

		private Func<PlannedSystemContainer, PlannedSystemRead> MapPlannedSystemFunc() =>
			(x) => new PlannedSystemRead
			{
				UniqueId = Convert.ToString(x.Native.Id),
				Label = x.Native.NumberAndName,
			};

		/// <summary>
		/// The cache is fetched once and its ResolveToExtID method is returned. Later calls do not
		/// go back to the kernel.
		/// </summary>
		private Func<PlannedSystemId, PlannedSystemExtId> ResolvePlannedExternalSystemIdFunc(IContext context)
		{
			var cache = context.Kernel.Get<IPlannedSystemsCache<PlannedSystemContainer>>(context.Parameters.ToArray());
			return cache.ResolveToExtID;
		}

		private Func<ModelledSystemId, ModelledSystemExtId> ResolveModelledExternalSystemIdFunc(IContext context)
		{
			var cache = context.Kernel.Get<IModelledSystemsCache<IModelledSystemContainer>>(context.Parameters.ToArray());
			return cache.ResolveToExtID;
		}

		/// <summary>
		/// Unlike the method-group helpers, this lambda resolves the occurrences repository on each
		/// call.
		/// </summary>
		private Func<PlannedOccurrenceId, PlannedOccurrenceKey> ResolvePlannedOccurrenceIdToKeyFunc(IContext c) =>
			(x) => c.Kernel.Get<IPlannedOccurrencesRepository>(c.Parameters.ToArray()).ResolveToKey(x);

		private Func<ModelledInstanceId, ModelledInstanceKey> ResolveModelledInstanceIdToKeyFunc(IContext c) =>
			(x) => c.Kernel.Get<IModelledInstancesRepository>(c.Parameters.ToArray()).ResolveToKey(x);

		/// <summary>
		/// The modelled articles cache is resolved once, when the delegate is built, and its
		/// ResolveToKey method is bound as the result.
		/// </summary>
		private Func<ModelledArticleId, ModelledArticleKey> ResolveModelledArticleIdToKeyFunc(IContext c)
		{
			var cache = c.Kernel.Get<IModelledArticlesCache<IModelledArticleContainer>>(c.Parameters.ToArray());
			return cache.ResolveToKey;
		}

		private Func<PlannedArticleId, PlannedArticleKey> ResolvePlannedArticleIdToKeyFunc(IContext c)
		{
			var cache = c.Kernel.Get<IPlannedArticleCache<PlannedArticleContainer>>(c.Parameters.ToArray());
			return cache.ResolveToKey;
		}

		private Func<PlannedOccurrenceId, PlannedArticleExtId> ResolvePlannedOccurrenceIdToArticleIdFunc(IContext c)
		{
			var cache = c.Kernel.Get<IPlannedOccurrencesCache<PlannedOccurrenceContainer>>(c.Parameters.ToArray());
			return cache.ResolveToArticleExtId;
		}

		/// <summary>
		/// The instance cache's ResolveToArticleId method is returned, so the article id is read
		/// from the cached instance data.
		/// </summary>
		private Func<ModelledInstanceId, ModelledArticleExtId> ResolveModelledInstanceIdToArticleIdFunc(IContext c)
		{
			var cache = c.Kernel.Get<IModelledInstancesCache<IModelledInstanceContainer>>(c.Parameters.ToArray());
			return cache.ResolveToArticleId;
		}

		private Func<ModelledSystemId, ModelledSystemKey> ResolveModelledSystemIdToKeyFunc(IContext c)
		{
			var cache = c.Kernel.Get<IModelledSystemsCache<IModelledSystemContainer>>(c.Parameters.ToArray());
			return cache.ResolveToKey;
		}
	}
}
