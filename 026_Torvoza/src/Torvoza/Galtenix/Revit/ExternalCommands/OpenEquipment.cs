/*
 * Opens the room equipment list window after checking the user's equipment rights and that an
 * article attribute configuration exists. OpenEquipment receives its services by constructor
 * injection and, in Execute, hands them to RoomEquipmentListViewModel along with factory lambdas
 * that the view model calls later with its own configurations. One lambda builds database storage
 * for real and template occurrences, one builds the storage that syncs them from Revit, one builds
 * the occurrence syncer, and one builds the matcher that pairs Revit instances with planned
 * occurrences. The three resolvers built first unwrap planned-occurrence items into the domain
 * objects those parts work on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddIns;
using AddIns.Revit.Import.Instances.ContextItem;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Files;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Occurrence = Domain.Occurrence;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Services.Domain;
using Action = System.Action;
using AttributeConfigurationGrouper = Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.AttributeConfigurationGrouper;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	public class OpenEquipment
	{
		/// <summary>
		/// Each field is set once in the constructor and only read in Execute, where it is passed
		/// into the view model or into the storage, sync and matcher lambdas; the Lazy fields are
		/// forwarded still unevaluated.
		/// </summary>
		private readonly IOccurrenceCategoryAttributeConfigurationProvider provider;
		private readonly IOccurrenceAttributeConfigurationRepository repository;
		private readonly IDefaultAttributeConfigurationProvider configurationProvider;
		private readonly ISqlExecuter sqlExecutor;
		private readonly ReaderOccurrence reader;
		private readonly IDbItemBuilder<Occurrence> readerOccurrence;
		private readonly TemplateOccurrenceConfigurationTranslator translatorTemplateConfig;
		private readonly IDbItemBuilder<TemplateOccurrence> readerTemplateOccurrence;
		private readonly IUserPermission currentUser;
		private readonly IItemPropertyMapper<Occurrence> mapperOccurrence;
		private readonly IItemPropertyMapper<TemplateOccurrence> mapperTemplateOccurrence;
		private readonly IOccurrenceRoomService serviceAddToRoom;
		private readonly ICreateOccurrenceService serviceCreateOccurrence;
		private readonly EquipmentListTypeService serviceEquipmentList;
		private readonly IDbItemPersister<Occurrence> persisterOccurrence;
		private readonly IDbItemPersister<TemplateOccurrence> persisterTemplate;
		private readonly IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory;
		private readonly IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory;
		private readonly IInjectionFactory<IColumnBuilder> columnBuilderFactory;
		private readonly IItemPropertyMapper<FakeAggregateOccurrence> aggregateOccurrencePropertyMapper;
		private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
		private readonly Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister;
		private readonly Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory;
		private readonly ViewModel.AttributeConfiguration.IAttributeConfigurationGrouper attributeConfigurationGrouper;
		private readonly Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory;
		private readonly IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider;
		private readonly IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory;
		private readonly IInjectionFactory<IDocumentCategoryCache> categoryCache;
		private readonly IMessageBoxService messageBoxService;
		private readonly IUserPreferenceService userPreferenceService;
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
		private readonly ICreateTemplateOccurrenceService serviceCreateTemplateOccurrence;
		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
		private readonly IListExporter listExporter;

		/// <summary>
		/// Only stores each argument in its field; no checks are made and nothing is resolved here.
		/// </summary>
		public OpenEquipment(
			IOccurrenceCategoryAttributeConfigurationProvider provider,
			IOccurrenceAttributeConfigurationRepository repository,
			IDefaultAttributeConfigurationProvider configurationProvider,
			ISqlExecuter sqlExecuter,
			ReaderOccurrence reader,
			IDbItemBuilder<Occurrence> readerOccurrence,
			TemplateOccurrenceConfigurationTranslator translatorTemplateConfig,
			IDbItemBuilder<TemplateOccurrence> readerTemplateOccurrence,
			IUserPermission currentUser,
			IItemPropertyMapper<Occurrence> mapperOccurrence,
			IItemPropertyMapper<TemplateOccurrence> mapperTemplateOccurrence,
			IOccurrenceRoomService serviceAddToRoom,
			ICreateOccurrenceService serviceCreateOccurrence,
			EquipmentListTypeService serviceEquipmentList,
			IDbItemPersister<Occurrence> persisterOccurrence,
			IDbItemPersister<TemplateOccurrence> persisterTemplate,
			IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
			IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
			IInjectionFactory<IColumnBuilder> columnBuilderFactory,
			IItemPropertyMapper<FakeAggregateOccurrence> aggregateOccurrencePropertyMapper,
			Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
			Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister,
			Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory,
			ViewModel.AttributeConfiguration.IAttributeConfigurationGrouper attributeConfigurationGrouper,
			Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,
			IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider,
			IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
			IInjectionFactory<IDocumentCategoryCache> categoryCache,
			IMessageBoxService messageBoxService,
			IUserPreferenceService userPreferenceService,
			IDbItemBuilderFactory itemMapperBuilderFactory,
			ICreateTemplateOccurrenceService serviceCreateTemplateOccurrence,
			IItemPropertyMapperFactory itemPropertyMapperFactory,
			IListExporter listExporter)
		{
			this.provider = provider;
			this.repository = repository;
			this.configurationProvider = configurationProvider;
			sqlExecutor = sqlExecuter;
			this.reader = reader;
			this.readerOccurrence = readerOccurrence;
			this.translatorTemplateConfig = translatorTemplateConfig;
			this.readerTemplateOccurrence = readerTemplateOccurrence;
			this.currentUser = currentUser;
			this.mapperOccurrence = mapperOccurrence;
			this.mapperTemplateOccurrence = mapperTemplateOccurrence;
			this.serviceAddToRoom = serviceAddToRoom;
			this.serviceCreateOccurrence = serviceCreateOccurrence;
			this.serviceEquipmentList = serviceEquipmentList;
			this.persisterOccurrence = persisterOccurrence;
			this.persisterTemplate = persisterTemplate;
			this.classificationEntryColumnBuilderFactory = classificationEntryColumnBuilderFactory;
			this.articleColumnBuilderFactory = articleColumnBuilderFactory;
			this.columnBuilderFactory = columnBuilderFactory;
			this.aggregateOccurrencePropertyMapper = aggregateOccurrencePropertyMapper;
			this.configEditorViewModelFactory = configEditorViewModelFactory;
			this.categorySelectionRegistryPersister = categorySelectionRegistryPersister;
			this.attributeConfigurationFactory = attributeConfigurationFactory;
			this.attributeConfigurationGrouper = attributeConfigurationGrouper;
			this.filePersisterServiceFactory = filePersisterServiceFactory;
			this.mergedConfigProvider = mergedConfigProvider;
			this.categoryConfigurationGroupFactory = categoryConfigurationGroupFactory;
			this.categoryCache = categoryCache;
			this.messageBoxService = messageBoxService;
			this.userPreferenceService = userPreferenceService;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
			this.serviceCreateTemplateOccurrence = serviceCreateTemplateOccurrence;
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
			this.listExporter = listExporter;
		}

		/// <summary>
		/// Returns false when the user is refused or no article configuration is found, and true
		/// once the window has been shown; room may be null.
		/// </summary>
		public bool Execute(IRevitCommandData data, Autodesk.Revit.DB.SpatialElement room)
		{
		// A rights level ranked above Read is refused with a dialog, so users at Read or any
		// lower-ranked level continue.
		if (currentUser.EquipmentRights > PermissionLevel.Read)
		{
		Autodesk.Revit.UI.TaskDialog.Show(Languages.Language.GetLang("LANG_INSUFICIENT_PERMISSION"),
			Languages.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
		return false;
		}

		// The configuration comes from the current command data through a wrapper; a null result
		// ends the command with false and no message.
		var articleConfig = configurationProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

		if (articleConfig == null)
		{
		return false;
		}

		// Expects every item to be a TemplateOccurrenceContainer; any other item type makes the
		// cast throw InvalidCastException.
		ICanResolve<IAmPlannedOccurrence, TemplateOccurrence> resolverTemplate = Resolver.Dummy<IAmPlannedOccurrence, TemplateOccurrence>((IAmPlannedOccurrence x) =>
		{
			var temp = (TemplateOccurrenceContainer)x;
			return temp.Source;
		});
		// Chooses the unwrap by host: for example an item hosted in a Room is read as an
		// OccurrenceSyncItem, while any other host is read as a TemplateOccurrenceContainer, so
		// the item's runtime type must agree with its Host.
		ICanResolve<IAmPlannedOccurrence, AbstractOccurrence> resolverAny = Resolver.Dummy<IAmPlannedOccurrence
					, AbstractOccurrence
		>((IAmPlannedOccurrence x) =>
				{
					if (x.Host != OccurrenceHost.Room)
						return ((TemplateOccurrenceContainer)x).Source;
					return ((OccurrenceSyncItem)x).Source;
				}
			);
		// Expects every item to be an OccurrenceSyncItem and returns its real occurrence.
		ICanResolve<IAmPlannedOccurrence, Occurrence> resolver = Resolver.Dummy<IAmPlannedOccurrence, Occurrence>((IAmPlannedOccurrence x) =>
			{
				var syncItem = ((OccurrenceSyncItem)x);
				return syncItem.Source;
			}
		);


		// The lambdas passed here are not run now; the view model calls them with the
		// configuration, loading filter or grouping flag it holds at that time. The syncer lambda
		// builds a SyncDataManager per configuration, writing through a manager that persists both
		// real and template occurrences.
		var listviewModel = new ViewModel.RoomEquipmentListViewModel(
			data,
			articleConfig,
			configurationProvider,
			provider,
			repository,
			new PlannedArticleStorageProxyFactory(),
			(config, loadingFilter) =>
			{
				// Real occurrences are read and written under the loading filter and configuration
				// handed in by the view model, resolved through the Room resolver.
				var storageReal = new StorageOccurrence(
					reader,
					resolver,
					serviceCreateOccurrence,
					serviceAddToRoom,
					readerOccurrence,
					serviceEquipmentList,
					mapperOccurrence,
					persisterOccurrence,
					sqlExecutor,
					currentUser,
					loadingFilter,
					config);
				// The template configuration is translated at most once, on the first read of
				// Value, and only if template storage needs it.
				var initConfig = new Lazy<IAttributeConfiguration>(() => translatorTemplateConfig.Translate(config));
				var storageTemplate = new StorageTemplateOccurrence(
					readerTemplateOccurrence,
					serviceCreateTemplateOccurrence,
					serviceEquipmentList,
					persisterTemplate,
					mapperTemplateOccurrence,
					resolverTemplate,
					currentUser,
					loadingFilter,
					initConfig
				);

				// Combines both storages so the view model treats real and template occurrences as
				// one source.
				return new StorageAnyOccurrence(storageReal, storageTemplate);
			},
			config =>
			{
				// Changes coming from Revit are written back for real occurrences through the
				// occurrence persister under the current user's rights.
				var syncInOccurrence = new SyncManagerOccurrence(persisterOccurrence, currentUser, messageBoxService, config);
				// IFC GUIDs are stored through a SqlExecuter created here with default error
				// handling, not through the injected sqlExecutor.
				var realStorage = new StorageOccurrenceInRevit(resolver, syncInOccurrence, new OccurrenceIfcGuidPersister(new SqlExecuter(default(ErrorHandling))));
				// The template sync manager, and with it the template translation, is built only
				// when template syncing first needs it.
				var syncInTemlate = new Lazy<SyncManagerTemplateOccurrence>(() => new SyncManagerTemplateOccurrence(persisterTemplate, currentUser, this.messageBoxService, translatorTemplateConfig.Translate(config)));
				var templateStorage = new StorageTemplateOccurrenceInRevit(resolverTemplate, syncInTemlate);

				return new StorageAnyOccurrenceInRevit(realStorage, templateStorage);
			},
            (mergedConfig, updateDb) => new RevitOccurrenceSyncer<RevitInstance>(mergedConfig, (config) => new SyncDataManager<AbstractOccurrence>(new AddIns.Revit.Import.Instances.ContextItem.CreateSharedParametersService(), config, new SyncManagerAbstractOccurrence(persisterOccurrence, persisterTemplate, currentUser, this.messageBoxService, config), updateDb), resolverAny, translatorTemplateConfig),
			classificationEntryColumnBuilderFactory,
			articleColumnBuilderFactory,
			columnBuilderFactory,
			aggregateOccurrencePropertyMapper,
			configEditorViewModelFactory,
			categorySelectionRegistryPersister,
			attributeConfigurationFactory,
			attributeConfigurationGrouper,
			filePersisterServiceFactory,
			mergedConfigProvider,
			categoryConfigurationGroupFactory,
			categoryCache,
			messageBoxService,
			userPreferenceService,
			itemMapperBuilderFactory,
			(config, mergedConfig, splitBySystemMembership) =>
			{
				// Systems grouping applies only when the plugin runs as MEP and splitting was
				// requested; for example IsMEP true with splitBySystemMembership false still
				// groups by parameters.
				var instanceGrouper = (GaltenixRevitPlugin.IsMEP && splitBySystemMembership)
					? (IInstanceGrouper<RevitInstance, IAmPlannedOccurrence>)new InstancesGrouperBySystems<IAmPlannedOccurrence>()
					:
					new InstancesGrouperByParams<RevitInstance, IAmPlannedOccurrence>();

				// Matches instances against real and template occurrences alike, using the
				// translator for template configurations.
				var matchAny = new MatcherAnyOccurrence<RevitInstance>(config, translatorTemplateConfig);

				// Each instance is matched with the attribute configuration the merged
				// configuration returns for that instance.
				return new OccurrenceMatcher<RevitInstance>(
					matchAny,
					instance => mergedConfig.GetAttributeConfigurationForSyncing(instance),
					instanceGrouper);
			},
			itemPropertyMapperFactory,
			listExporter);

		// Without a room the window opens with no room loaded into the view model.
		if (room != null)
		{
			listviewModel.Init(data, room);
		}

		// True is returned once the dialog returns, whatever the user did in it.
		DialogHelper.Show(new EquipmentListWindow(), listviewModel, true);
		return true;
		}
		}
}
