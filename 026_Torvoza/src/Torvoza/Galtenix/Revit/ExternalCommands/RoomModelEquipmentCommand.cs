/*
 * Runs a Revit command that checks the user's equipment rights, builds the database, persistence
 * and syncing services for occurrences, and opens the room model equipment list dialog. It looks
 * up the current article attribute configuration first and stops with a failure if there is none.
 * Most dependencies come from the DI container. The rest are built here around one SQL executor
 * and one occurrence persister, then handed to the view model directly or inside factory
 * delegates. Those delegates take an attribute configuration, and for syncing also a category
 * configuration source and flags, so the view model can build storages, matchers and syncers later
 * for each configuration.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using DI = Frontend.Infrastructure.DI;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Languages;
using Torvoza.Galtenix.Revit.ViewModel;
using Ninject;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Wrappers;
using AddIns;
using AddIns.Revit;
using AddIns.Revit.Import.Instances;
using AddIns.Revit.Import.Instances.ContextItem;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Files;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Model = Torvoza.Galtenix.Classes;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;


namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    using Result = Autodesk.Revit.UI.Result;
    /// <summary>
    /// With TransactionMode.Manual Revit opens no transaction for this command, so any model change
    /// made through the services built here must start its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class RoomModelEquipmentCommand : GaltenixCommand
    {
        /// <summary>
        /// Returns Failed only when no attribute configuration is found; the permission refusal and
        /// the normal path both return Succeeded.
        /// </summary>
        protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
        {
            // Any rights level ordered above Read is refused (lower values grant more access), as
            // the plug-in's other equipment commands check.
            if (Model.ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > PermissionLevel.Read)
            {
                TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                // Returning Succeeded ends the command without Revit reporting an error, so the
                // task dialog is the user's only feedback.
                return Result.Succeeded;
            }

            // The wrapped command data is only used for the configuration lookup; the unwrapped
            // data goes to the view model.
            var attrNames = new RevitCommandDataWrapper(data);

            var defaultProvider = DI.Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            var instanceConfig = defaultProvider.GetCurrentArticleAttributeConfiguration(attrNames);

            // A null configuration ends the command without any message from this method.
            if (instanceConfig == null)
            {
                return Result.Failed;
            }

            var categoryConfigProvider = DI.Container.NinjectInstance.Kernel.Get<Torvoza.Galtenix.Addins.Syncing.IOccurrenceCategoryAttributeConfigurationProvider>();
            var categoryConfigRepository = DI.Container.NinjectInstance.Kernel.Get<Torvoza.Galtenix.Addins.Syncing.IOccurrenceAttributeConfigurationRepository>();
            var dbItemMapperFactory = Infrastructure.ORM.DbItemMapperFactory.Instance;
            var plannedArticleProxyFactory = new Model.PlannedArticleStorageProxyFactory();

            // Every reader, persister and service built below shares this one executor, which is
            // created with ErrorHandling.Handle, so SQL errors during this command follow that
            // setting rather than aborting it.
            var sqlExecutor = new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.Handle);
            var dbItemBuilderFactory = new DbItemBuilderFactory(sqlExecutor, Model.ProjectBase.CurrentInstance, dbItemMapperFactory);

            // The user is read once here, and every delegate below captures this value, so
            // storages and sync managers built later use the user from when the command started.
            var currentUser = Model.ProjectBase.CurrentInstance.CurrentUser;

            // The resolver casts each planned occurrence to OccurrenceSyncItem and returns its
            // Source, so any other implementation of IAmPlannedOccurrence passed to it throws an
            // InvalidCastException.
            var resolver =
                Torvoza.Galtenix.Addins.Repositories.Resolver.Dummy<IAmPlannedOccurrence, Domain.Occurrence>(
            x => ((Addins.OccurrenceSyncItem)x).Source);

            // The occurrence persister is shared by the room service, the storages and both sync
            // managers; the template persister below is only used by the abstract occurrence sync
            // manager.
            var persisterWrapperOccurrence = new Torvoza.Galtenix.ORM.Persistence.DbItemPersister<Domain.Occurrence>(sqlExecutor);
            var persisterWrapperTemplate = new Torvoza.Galtenix.ORM.Persistence.DbItemPersister<Domain.TemplateOccurrence>(sqlExecutor);

            var serviceCreateOccurrence = DI.Container.Instance.Get<CreateOccurrenceService>();
            var serviceEquipmentList = new Domain.Services.EquipmentLists.EquipmentListTypeService(sqlExecutor, LegacyItemPropertyMapperFactory.Instance, Model.ProjectBase.CurrentInstance.Cache);
            var occurrenceEquipmentListService = new Domain.Services.EquipmentLists.EquipmentListService(Model.ProjectBase.CurrentInstance.Cache, sqlExecutor);
            // Adding an occurrence to a room uses the equipment list service together with the
            // shared occurrence persister.
            var serviceAddToRoom = new Services.Domain.OccurrenceRoomService(occurrenceEquipmentListService, persisterWrapperOccurrence);

            var readerOccurrence = dbItemBuilderFactory.Get<Domain.Occurrence>();
            IItemPropertyMapper<Domain.Occurrence> mapperOccurrence = LegacyItemPropertyMapperFactory.Create<Domain.Occurrence>();
            // The occurrence reader wraps the builder for Domain.Occurrence, and the same builder
            // is also passed on separately to each storage.
            var reader = new Model.ReaderOccurrence(readerOccurrence);

            // Each call builds a new StorageOccurrence for the given configuration and load
            // filter; only the filter and configuration change between calls, and every other
            // service is shared.
            Func<IAttributeConfiguration, Model.LoadOccurrencesFilter, Model.IStorageAnyOccurrence> storageFactoryData = (config, filter) => new Model.StorageOccurrence(reader, resolver, serviceCreateOccurrence,
                serviceAddToRoom, readerOccurrence,
                serviceEquipmentList,
                mapperOccurrence,
                persisterWrapperOccurrence, sqlExecutor, currentUser, filter, config);

            // Each call creates a new SyncManagerOccurrence for the configuration, resolving the
            // message box service from the container at that moment, plus a new IFC GUID persister
            // on the shared executor.
            Func<IAttributeConfiguration, Addins.IPlannedOccurrenceStorageInModel> createPlannedOccurrenceStorageInModel = config =>
            {
                var persister = new Classes.SyncManagerOccurrence(persisterWrapperOccurrence, currentUser,
                    DI.Container.Instance.Get<Frontend.WPF.Services.IMessageBoxService>(), config);

                return new Classes.StorageOccurrenceInRevit(resolver, persister, new OccurrenceIfcGuidPersister(sqlExecutor));
            };

            //Syncing In revit + Serialization
            Func<IAttributeConfigurationExtended, Torvoza.Galtenix.Addins.Syncing.ICanGetMergedCondigurationForCategory, bool, Addins.OccurrenceSync.Model.ICanMatchOccurrences<Classes.RevitInstance>> buildOccurrenceMatcher =
                (instanceConfig1, getMergedConfigImpl, splitBySystemMembership) =>
                {
                    Addins.OccurrenceSync.Model.IInstanceGrouper<Classes.RevitInstance, IAmPlannedOccurrence> instanceGrouper;
                    // Grouping by parameters is used unless the plug-in runs in MEP mode and a
                    // split by system membership is requested. For example, with IsMEP true and
                    // splitBySystemMembership false, the parameter grouper is chosen.
                    if (!GaltenixRevitPlugin.IsMEP || !splitBySystemMembership)
                    {
                        instanceGrouper =
                            new Addins.OccurrenceSync.Model.InstancesGrouperByParams<Classes.RevitInstance, IAmPlannedOccurrence>();
                    }
                    else
                    {
                        instanceGrouper = new Classes.InstancesGrouperBySystems<IAmPlannedOccurrence>();
                    }

                    // The matcher compares with the configuration passed in as instanceConfig1,
                    // not the command's instanceConfig, and asks the merged-configuration source
                    // for a syncing configuration for each instance.
                    return new Addins.OccurrenceSync.Model.OccurrenceMatcher<Classes.RevitInstance>(
                        new Matcher<Classes.RevitInstance, IAmPlannedOccurrence>(instanceConfig1),
                        instance => getMergedConfigImpl.GetAttributeConfigurationForSyncing(instance),
                        instanceGrouper);
                };

            Func<Torvoza.Galtenix.Addins.Syncing.ICanGetMergedCondigurationForCategory, bool, Torvoza.Galtenix.Addins.OccurrenceSync.IAddonOccurrenceSyncer<Classes.RevitInstance>> createOccurrenceSyncerInModel =
                (getMergedConfig, updateDb) =>
                {
                    // For each configuration the syncer builds a SyncDataManager that passes the
                    // updateDb flag through. No template occurrence translator is supplied.
                    return new Classes.AttributeDefinitionSyncing.RevitOccurrenceSyncer<Classes.RevitInstance>(
                        getMergedConfig,
                        config =>
                        {
                            // Each SyncDataManager gets its own SyncManagerAbstractOccurrence,
                            // built on the shared occurrence and template persisters.
                            return new SyncDataManager<AbstractOccurrence>(new CreateSharedParametersService(),
                                    config,  
                                    new Classes.SyncManagerAbstractOccurrence(persisterWrapperOccurrence, persisterWrapperTemplate, currentUser,
                                        DI.Container.Instance.Get<Frontend.WPF.Services.IMessageBoxService>(), config),
                                    updateDb);
                        },
                        resolver,
                        Maybe<Torvoza.Galtenix.Addins.Syncing.TemplateOccurrenceConfigurationTranslator>.Nothing);
                };

            // The view model receives both configuration providers, the category configuration
            // repository and the four delegates above. A MessageBoxService is created directly
            // here, while the delegates resolve IMessageBoxService from the container.
            var viewModel = new RoomModelEquipmentListViewModel(data, GaltenixRevitPlugin.Plugin,
                instanceConfig, defaultProvider, categoryConfigProvider, categoryConfigRepository,
                plannedArticleProxyFactory,
                storageFactoryData, createPlannedOccurrenceStorageInModel, createOccurrenceSyncerInModel,
                DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<ClassificationEntry>>>(),
                DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Article>>>(),
                DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>>>(),
                DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(),
                DI.Container.Instance.Get<IItemPropertyMapper<FakeAggregateOccurrence>>(),
                DI.Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                DI.Container.Instance.Get<Lazy<Torvoza.Galtenix.Addins.Syncing.ICategorySelectionRegistryPersister>>(),
                DI.Container.Instance.Get<Lazy<IAttributeConfigurationFactory>>(),
                DI.Container.Instance.Get<IAttributeConfigurationGrouper>(),
                DI.Container.Instance.Get<Lazy<IFilePersisterServiceFactory>>(),
                DI.Container.Instance.Get<IInjectionFactory<Torvoza.Galtenix.Addins.Syncing.IItemCategoryAttributeConfigurationProvider>>(),
                DI.Container.Instance.Get<IInjectionFactory<Torvoza.Galtenix.Addins.Syncing.ICategoryConfigurationGroupFactory>>(),
                DI.Container.Instance.Get<IInjectionFactory<Torvoza.Galtenix.Revit.RevitServices.IDocumentCategoryCache>>(),
                new Frontend.WPF.Services.MessageBoxService(),
                DI.Container.Instance.Get<IUserPreferenceService>(),
                DI.Container.Instance.Get<Infrastructure.ORM.IDbItemBuilderFactory>(),
                buildOccurrenceMatcher,
                DI.Container.Instance.Get<Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory>(),
                DI.Container.Instance.Get<Frontend.Controls.WPF.Lists.IListExporter>());

            var view = new AddIns.Frontend.WPF.ModelEquipment.ModelEquipmentListView();
            // The dialog shows the new view bound to the view model; all storage, matching and
            // syncing happen from there through the delegates.
            DialogHelper.Show(view, viewModel, true);



            // The command reports success however the dialog was closed.
            return Result.Succeeded;
        }
    }
}
