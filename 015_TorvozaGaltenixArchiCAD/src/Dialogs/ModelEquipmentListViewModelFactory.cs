/*
 * Assembles a ModelEquipmentListViewModel from injected providers plus storage, mapping and sync
 * objects built on each call. Create first validates the current room and article configurations.
 * It then wires one set of occurrence services that all share a single SQL executor and persister.
 * Those services are wrapped in a delegate that makes occurrence storage for a given configuration
 * and filter. Create also sets up a one-element sync mapping from an item's number to a favorite's
 * name. Lazy dependencies are resolved only inside Create, so constructing this factory resolves
 * none of them.
 */
using System;
using System.Linq.Expressions;
using AddIns;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Integration.Concepts.Configurations;
using Languages;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using AttributeConfigurationElementDirection = Integration.Concepts.AttributeConfigurationElementDirection;
using Occurrence = Domain.Occurrence;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Services.Domain;
using Desktop.Common.AttributeConfiguration;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Addins.Repositories;
using Desktop.Common;
using AddIns.Frontend.WPF;
using Torvoza.Galtenix.Addins.Syncing;
using Integration.Concepts.Syncing;
using Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using System.Windows.Controls;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;


namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
    public class ModelEquipmentListViewModelFactory
    {
        private readonly Mediator scope;
        private readonly Lazy<IRoomConfigProvider> roomConfigProvider;
        private readonly Lazy<IArticleConfigProvider> articleConfigProvider;
        private readonly Lazy<IInstanceConfigProvider> occurrenceConfigProvider;
        private readonly Lazy<ACCallbackHandler> callbackHandler;
        /// <summary>
        /// Both injection factories are handed to the view model unresolved, so column builders are
        /// created there rather than here.
        /// </summary>
        private readonly IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>> fakeAggregateOccurrenceColumnBuilderFactory;
        private readonly Lazy<IItemPropertyMapper<FakeAggregateOccurrence>> fakeAggregateOccurrencePropertyMapper;
        private readonly Lazy<IItemCache> itemCache;
        private readonly Lazy<ICanGetFavorites> getFavoritesMethod;
        private readonly Lazy<ICanCreateInstanceFromFavorite> createInstanceMethod;
        private readonly Lazy<ICanExecuteInTransaction> transactionProvider;
        private readonly Lazy<IArchiCADContextProxy> modelContext;
        private readonly ICanGenerateThumbnailForFavorite thumbnailGenerator;
        private readonly Lazy<IUserPermission> currentUser;
        private readonly Lazy<IMessageBoxService> messageBoxService;
        /// <summary>
        /// Passed on still wrapped in Lazy, so the editor factory is resolved only when the view
        /// model reads its Value.
        /// </summary>
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IListExporter listExporter;

        public ModelEquipmentListViewModelFactory(
            Mediator scope,
            Lazy<IRoomConfigProvider> roomConfigProvider,
            Lazy<IArticleConfigProvider> articleConfigProvider,
            Lazy<IInstanceConfigProvider> occurrenceConfigProvider,
            Lazy<ACCallbackHandler> callbackHandler,
            IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>> fakeAggregateOccurrenceColumnBuilderFactory,
            Lazy<IItemPropertyMapper<FakeAggregateOccurrence>> fakeAggregateOccurrencePropertyMapper,
            Lazy<IItemCache> itemCache,
            Lazy<ICanGetFavorites> getFavoritesMethod,
            Lazy<ICanCreateInstanceFromFavorite> createInstanceMethod,
            Lazy<ICanExecuteInTransaction> transactionProvider,
            Lazy<IArchiCADContextProxy> modelContext,
            ICanGenerateThumbnailForFavorite thumbnailGenerator,
            Lazy<IUserPermission> currentUser,
            Lazy<IMessageBoxService> messageBoxService,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IListExporter listExporter)
        {
            this.scope = scope;
            this.roomConfigProvider = roomConfigProvider;
            this.articleConfigProvider = articleConfigProvider;
            this.occurrenceConfigProvider = occurrenceConfigProvider;
            this.callbackHandler = callbackHandler;
            this.classificationColumnBuilderFactory = classificationColumnBuilderFactory;
            this.fakeAggregateOccurrenceColumnBuilderFactory = fakeAggregateOccurrenceColumnBuilderFactory;
            this.fakeAggregateOccurrencePropertyMapper = fakeAggregateOccurrencePropertyMapper;
            this.itemCache = itemCache;
            this.getFavoritesMethod = getFavoritesMethod;
            this.createInstanceMethod = createInstanceMethod;
            this.transactionProvider = transactionProvider;
            this.modelContext = modelContext;
            this.thumbnailGenerator = thumbnailGenerator;
            this.currentUser = currentUser;
            this.messageBoxService = messageBoxService;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.listExporter = listExporter;
        }

        /// <summary>
        /// Throws through ConfigurationValidator before any service is built if the room or article
        /// configuration is invalid. The occurrence configuration is fetched at the end and passed
        /// on without that validator call.
        /// </summary>
        public ModelEquipmentListViewModel Create(DefaultArchicadFilter defaultFilter)
        {
            var roomConfig = roomConfigProvider.Value.GetCurrentConfig();
            ConfigurationValidator.ThrowIfConfigNotValid(roomConfig);

            var articleConfig = articleConfigProvider.Value.GetCurrentConfig();
            ConfigurationValidator.ThrowIfConfigNotValid(articleConfig);


            var storageProxyFactory = new PlannedArticleStorageProxyFactory();

            // Maps a planned occurrence back to its database Occurrence by casting to
            // OccurrenceSyncItem and reading Source, so a planned occurrence of any other type
            // makes the cast throw InvalidCastException.
            var resolver = Resolver.Dummy<IAmPlannedOccurrence, Occurrence>(x => ((OccurrenceSyncItem)x).Source);

            var persisterOccurrence = new DbItemPersister<Occurrence>(null);
            // One executor, with ErrorHandling.Handle as its error callback, is shared by the
            // equipment list type service, the equipment list service inside the room service, and
            // every storage the delegate below creates.
            var sqlExecutor = new SqlExecuter(ErrorHandling.Handle);

            // Comes from the global container, not from the constructor.
            var serviceCreateOccurrence = Container.Instance.Get<CreateOccurrenceService>();
            var serviceEquipmentList = new EquipmentListTypeService(sqlExecutor, LegacyItemPropertyMapperFactory.Instance, itemCache.Value);
            // Uses the same persister instance as the storage objects, so room assignment and
            // direct storage write occurrences through one persister.
            var serviceAddToRoom = new OccurrenceRoomService(new EquipmentListService(ProjectBase.CurrentInstance.Cache, sqlExecutor), persisterOccurrence);
            var readerOccurrence = DbItemMapperBuilder.Create<Occurrence>();
            var mapperOccurrence = LegacyItemPropertyMapperFactory.Create<Occurrence>();
            var reader = new ReaderOccurrence(readerOccurrence);

            // Each call builds a new StorageOccurrence, but everything except the passed
            // configuration and filter is captured from this Create call. currentUser.Value is
            // read when the delegate runs, and Lazy returns the same user object after its first
            // access.
            Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageOccurrence> storageOccurrenceFactory =
               (loadedAttributes, filter) => new StorageOccurrence(reader,
                   resolver,
                   serviceCreateOccurrence,
                   serviceAddToRoom,
                   readerOccurrence,
                   serviceEquipmentList,
                   mapperOccurrence,
                   persisterOccurrence,
                   sqlExecutor,
                   currentUser.Value,
                   filter,
                   loadedAttributes);

            // A read-only external parameter with id favorite_name in group General, which serves
            // as the favorite-side target of the default sync mapping.
            var favoriteNameDefinition = new ACFavoriteAttributeDefinition(new ExternalParameter()
            {
                Description = "Name",
                Group = "General",
                Id = "favorite_name",
                ReadOnly = true,
            });

            // Pairs Article.Number with that parameter in the ToExternalApplication direction, so
            // syncing writes an item's number into a favorite's name, not the reverse.
            var defaultItemFavoriteConfig = new DummyConfigurationElement()
            {
                GaltenixAttributeDefinition = this.propertyMapperFactory.Get<Article>().GetProperty<string>(x => x.Number),
                Direction = AttributeConfigurationElementDirection.ToExternalApplication,
                ExternalAttributeDefinition = favoriteNameDefinition
            };

            // The runtime configuration holds only this one element, so the sync manager maps no
            // other attribute between favorites and items.
            var syncManager = new ACSyncManager<ACFavoriteItem, Article>(new RuntimeAttributeConfiguration("Default Items <-> Favorites",
                new[] { defaultItemFavoriteConfig }));

            // Each provider's AttributeManager is cast to its ArchiCAD-specific type, so a
            // provider returning a different manager type makes this throw InvalidCastException.
            // The remaining Lazy dependencies are resolved here.
            return new ModelEquipmentListViewModel(this.scope,
                (AcExternalRoomAttributeManager)roomConfigProvider.Value.AttributeManager, roomConfig,
                (AcExternalArticleAttributeManager)articleConfigProvider.Value.AttributeManager, articleConfig,
                (AcExternalInstanceAttributeManager)occurrenceConfigProvider.Value.AttributeManager, occurrenceConfigProvider.Value.GetCurrentConfig(),
                callbackHandler.Value,
                storageProxyFactory,
                classificationColumnBuilderFactory,
                fakeAggregateOccurrenceColumnBuilderFactory,
                fakeAggregateOccurrencePropertyMapper.Value,
                storageOccurrenceFactory,
                getFavoritesMethod.Value,
                syncManager,
                createInstanceMethod.Value,
                transactionProvider.Value,
                thumbnailGenerator,
                messageBoxService.Value,
                configEditorViewModelFactory,
                modelContext.Value,
                this.propertyMapperFactory,
                this.listExporter);
        }
    }
}
