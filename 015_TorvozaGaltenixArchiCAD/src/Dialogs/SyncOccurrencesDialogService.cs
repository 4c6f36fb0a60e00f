/*
 * Opens the occurrence synchronisation dialog. It checks login and equipment rights, then wires
 * readers, mappers, list services, a persister and storage by hand around one SQL executor. These
 * are handed to SyncOccurrencesViewModel mostly as factory delegates that build
 * configuration-specific objects on demand. Most injected dependencies are Lazy and are resolved
 * only inside Show, and every Show builds a fresh object graph and window.
 */
using System;
using AddIns;
using AddIns.Frontend.WPF.Panel;
using galteNixAddInsShared;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Integration.Concepts;
using Integration.Desktop;
using Infrastructure.ORM;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.View;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Classes;
using Occurrence = Domain.Occurrence;
using Torvoza.Galtenix.Library;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Services.Domain;
using Desktop.Common.AttributeConfiguration;
using Domain.Services.EquipmentLists;
using Infrastructure.ORM.Property.Mapper;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
    using IUser = Domain.IUser;
	public class SyncOccurrencesDialogService
	{
		private readonly Lazy<ILoginProvider> loginProvider;
		private readonly Lazy<IUser> currentUser;
		private readonly Lazy<IDialogHelper> dialogHelper;
		private readonly Lazy<ACCallbackHandler> callbackHandler;
		private readonly Lazy<AcExternalRoomAttributeManager> externalRoomAttributeManager;
		private readonly Lazy<ICanGetCoreObjectParameters> iCanGetCoreObjectParameters;
		private readonly Lazy<CreateOccurrenceService> occurrenceCreatorService;
		private readonly IInjectionFactory<IColumnBuilder<Occurrence>> occurrenceColumnBuilderFactory;
		private readonly Lazy<IColumnBuilder> columnBuilder;
		private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
		private readonly IMessageBoxService messageBoxService;
		private readonly Lazy<IItemCache> itemCache;

		public SyncOccurrencesDialogService(Lazy<ILoginProvider> loginProvider, Lazy<IUser> currentUser, Lazy<IDialogHelper> dialogHelper, Lazy<ACCallbackHandler> callbackHandler, Lazy<AcExternalRoomAttributeManager> externalRoomAttributeManager, Lazy<ICanGetCoreObjectParameters> iCanGetCoreObjectParameters, Lazy<CreateOccurrenceService> occurrenceCreatorService, IInjectionFactory<IColumnBuilder<Occurrence>> occurrenceColumnBuilderFactory, Lazy<IColumnBuilder> columnBuilder, Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory, IMessageBoxService messageBoxService, Lazy<IItemCache> itemCache)
		{
			this.loginProvider = loginProvider;
			this.currentUser = currentUser;
			this.dialogHelper = dialogHelper;
			this.callbackHandler = callbackHandler;
			this.externalRoomAttributeManager = externalRoomAttributeManager;
			this.iCanGetCoreObjectParameters = iCanGetCoreObjectParameters;
			this.occurrenceCreatorService = occurrenceCreatorService;
			this.occurrenceColumnBuilderFactory = occurrenceColumnBuilderFactory;
			this.columnBuilder = columnBuilder;
			this.configEditorViewModelFactory = configEditorViewModelFactory;
			this.messageBoxService = messageBoxService;
			this.itemCache = itemCache;
		}
		public void Show()
		{
			// Login is checked before currentUser.Value is first read, so the user is resolved
			// only once a session exists; a failed login throws AddOnException.
			if (!loginProvider.Value.EnsureLoggedIn()) throw new AddOnException("Please, login to galteNix if you want to perform synchronization.");
			// Any rights level above Read throws (lower values grant more access), as the Revit
			// plug-in's occurrence commands check.
			if (currentUser.Value.EquipmentRights > Domain.PermissionLevel.Read) throw new GaltenixException("You don't have enough permissions to use this feature.");

			// Both attribute managers share the same core-parameter reader resolved from the Lazy.
			var externalArticleAttributeManager = new AcExternalArticleAttributeManager(iCanGetCoreObjectParameters.Value);
			var externalInstanceAttributeManager = new AcExternalInstanceAttributeManager(iCanGetCoreObjectParameters.Value);
			var tempArticleStorageFactory = new PlannedArticleStorageProxyFactory();
			
			// The resolver's lambda casts each planned occurrence to OccurrenceSyncItem and
			// returns its Source, so any other IAmPlannedOccurrence implementation reaching it
			// throws InvalidCastException.
			ICanResolve<IAmPlannedOccurrence, Occurrence> resolver = Resolver.Dummy<IAmPlannedOccurrence, Occurrence>(x => ((OccurrenceSyncItem)x).Source);

			// This executor is shared by the reader, the list services, the storage and the
			// persister, so all of them report SQL errors through the same
			// ErrorHandling.UI path (the error is shown in a dialog).
			var sqlExecutor = new SqlExecuter(ErrorHandling.UI);
			var factory = new DbItemBuilderFactory(sqlExecutor, ProjectBase.CurrentInstance, DbItemMapperFactory.Instance);
			var readerOccurrence = factory.Get<Occurrence>();
			var reader = new ReaderOccurrence(readerOccurrence);

			var mapperOccurrence = LegacyItemPropertyMapperFactory.Create<Occurrence>();
			var mapperTemplateOccurrence = LegacyItemPropertyMapperFactory.Create<TemplateOccurrence>();

			// Reads equipment list types through the shared executor and the injected item cache.
			var serviceEquipmentListGet = new EquipmentListTypeService(sqlExecutor, LegacyItemPropertyMapperFactory.Instance, itemCache.Value);
			var serviceRoomList = new EquipmentListService(ProjectBase.CurrentInstance.Cache, sqlExecutor);
			// The same EquipmentListService instance serves both as the room list service and as
			// the list lookup the room service uses.
			var serviceEquipmentList = serviceRoomList;

			var persisterOccurrence = new DbItemPersister<Occurrence>(null);
			IOccurrenceRoomService serviceAddToRoom = new OccurrenceRoomService(serviceEquipmentList, persisterOccurrence);

			// Each call makes a new in-model storage and sync manager for the given configuration,
			// reusing the one persister, resolver and message box service.
			IPlannedOccurrenceStorageInModel CreateStore(IAttributeConfiguration config) => new PlannedOccurrenceStorageInAC(resolver, new SyncManagerOccurrence(persisterOccurrence, config, messageBoxService, currentUser.Value));
			// Each call builds a StorageOccurrence tied to one configuration and filter. The
			// readers, mappers, services and executor it receives are the locals above, shared by
			// every storage it creates.
			IStorageAnyOccurrence storageOccurrenceCreator(IAttributeConfiguration config, LoadOccurrencesFilter filter)
			{
				return new StorageOccurrence(reader, resolver,  occurrenceCreatorService.Value,  serviceAddToRoom,  readerOccurrence,  serviceEquipmentListGet,  mapperOccurrence,
					persisterOccurrence, sqlExecutor, currentUser.Value, filter, config);
			}

			// Creates a new AcOccurrenceSyncManager per call, passing populateMenu and config
			// straight through.
			IAddonOccurrenceSyncer<ACObjectItem> CreateSync(IAttributeConfiguration config, bool populateMenu) => new AcOccurrenceSyncManager(populateMenu, config);

			// Create is called once per grid, so the occurrence grid and the template grid each
			// get their own builder result.
			var occurrenceGridColumns = occurrenceColumnBuilderFactory.Create();
			var templateOccurrenceGridColumns = occurrenceColumnBuilderFactory.Create();

			// GetOccurrenceMatcher is a local function declared after this line; C# allows passing
			// it as a delegate before its declaration.
			var syncOccurrencesViewModel = new SyncOccurrencesViewModel(externalRoomAttributeManager.Value, externalArticleAttributeManager, externalInstanceAttributeManager, callbackHandler.Value, tempArticleStorageFactory, CreateStore, storageOccurrenceCreator, CreateSync, 
				occurrenceGridColumns, templateOccurrenceGridColumns, columnBuilder.Value, configEditorViewModelFactory, GetOccurrenceMatcher);
			// Matches model items against planned occurrences using the given configuration. The
			// lambda returns that same configuration for every item, and model items are grouped
			// by parameters through wrappers from ACExternalItemWrapperFactory.
			ICanMatchOccurrences<ACObjectItem> GetOccurrenceMatcher(IAttributeConfigurationExtended instancesConfig)
			{
				return new OccurrenceMatcher<ACObjectItem>(
					new Matcher<ACObjectItem, IAmPlannedOccurrence>(instancesConfig),
					x => instancesConfig, 
					new InstancesGrouperByParamsOptimized<ACObjectItem, IAmPlannedOccurrence>(
						new ACExternalItemWrapperFactory<ACObjectItem>()
					)
				);
			}

			// A new window is created for each Show and handed to the dialog helper together with
			// the view model.
			var syncOccurrencesWindow = new SyncOccurrencesWindow();
			dialogHelper.Value.ShowModalDialogWithoutFadeBackground(syncOccurrencesWindow, syncOccurrencesViewModel);
		}
	}
}
