/*
 * After a permission check, opens the model equipment list dialog with everything its view model
 * needs to load, match and sync planned occurrences against Revit instances. Execute builds one
 * SqlExecuter that throws on error and shares it across the persisters, equipment list services
 * and occurrence storages. It wraps the creation of storage, in-model storage, syncer and matcher
 * in delegates, so the view model can build them later for whichever attribute configuration and
 * filter it holds. The remaining collaborators are resolved from the DI container. The command
 * returns Succeeded once DialogHelper.Show returns.
 */
using System;
using System.IO;
using AddIns;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Uri;
using Desktop.Systems;
using Domain;
using Domain.Services;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Integration.Concepts.Configurations;
using Languages;
using Ninject;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Occurrence = Domain.Occurrence;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Services.Domain;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    using Result = Autodesk.Revit.UI.Result;
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class SpaceModelEquipmentCommand: GaltenixCommand
    {
        /// <summary>
        /// Requires ProjectBase.CurrentInstance and its CurrentUser to be set already, since both
        /// are dereferenced before any other check.
        /// </summary>
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Rights rank upward from the most permissive, so any right past Read is refused, as
            // the room twin checks. Refusal still returns Succeeded, so Revit reports no error
            // after the permission dialog.
            if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > Domain.PermissionLevel.Read)
            {
                TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"),Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Succeeded;
            }

            var configurationProvider = Frontend.Infrastructure.DI.Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            var currentConfig = configurationProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

            // Without an article attribute configuration nothing can be matched or listed, so the
            // command fails before any service is built.
            if (currentConfig == null)
            {
                return Result.Failed;
            }


            var getCategoryAttributeConfigurationProvider = Frontend.Infrastructure.DI.Container.NinjectInstance.Kernel.Get<IOccurrenceCategoryAttributeConfigurationProvider>();

            var translator = Frontend.Infrastructure.DI.Container.NinjectInstance.Kernel.Get<IOccurrenceAttributeConfigurationRepository>();

            // This executer throws on database errors and is shared by the persisters, equipment
            // list services and occurrence storages below. The IFC GUID persister gets its own
            // executer created with ErrorHandling.UI.
            var dbAccess = new SqlExecuter(ErrorHandling.Throw);

            var db = new DbItemBuilderFactory(dbAccess, ProjectBase.CurrentInstance, DbItemMapperFactory.Instance);
            var storageProxy = new Torvoza.Galtenix.Classes.PlannedArticleStorageProxyFactory();
            var user = ProjectBase.CurrentInstance.CurrentUser;
            // The resolver unwraps a planned occurrence by casting it to OccurrenceSyncItem and
            // taking Source; an item of any other type makes the cast throw InvalidCastException.
            var resolver = Resolver.Dummy<IAmPlannedOccurrence, Occurrence>(x => ((OccurrenceSyncItem)x).Source);

            // This persister is reused by the room service, the storages and both sync managers,
            // so their occurrence writes go through the same executer.
            var persisterOccurrence = new DbItemPersister<Occurrence>(dbAccess);
            var persisterTemplate = new DbItemPersister<TemplateOccurrence>(dbAccess);
            var createOccurrenceService = Frontend.Infrastructure.DI.Container.Instance.Get<CreateOccurrenceService>();

            var serviceEquipmentList = new Domain.Services.EquipmentLists.EquipmentListTypeService(dbAccess,
                Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Instance, ProjectBase.CurrentInstance.Cache);

            var serviceEquipment =
                new Domain.Services.EquipmentLists.EquipmentListService(ProjectBase.CurrentInstance.Cache, dbAccess);

            var serviceAddToRoom = new OccurrenceRoomService(serviceEquipment, persisterOccurrence);

            var readerOccurrence = db.Get<Occurrence>();
            var mapperOccurrence = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
            // The wrapped reader is built once and shared by every storage the delegate below
            // creates.
            var reader = new Torvoza.Galtenix.Classes.ReaderOccurrence(readerOccurrence);

            // Each call builds a fresh StorageOccurrence from the shared services plus the given
            // filter and configuration. This lets the view model reload with a new filter without
            // rebuilding the rest.
            Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getStorageFunction = (config, filter) =>
		    {
                return
            new Torvoza.Galtenix.Classes.StorageOccurrence(reader, resolver, createOccurrenceService, serviceAddToRoom, readerOccurrence, serviceEquipmentList, mapperOccurrence, persisterOccurrence, dbAccess, user, filter, config);
            };

            // Each call builds in-model storage whose sync manager writes through the shared
            // occurrence persister as the current user for the given configuration, while IFC
            // GUIDs go through a separate executer.
            Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getStorageInModelFunction = config =>
            {
                return new StorageOccurrenceInRevit(resolver, new SyncManagerOccurrence(persisterOccurrence, user, Frontend.Infrastructure.DI.Container.Instance.Get<IMessageBoxService>(), config), new OccurrenceIfcGuidPersister(new SqlExecuter(ErrorHandling.UI)));
            };

            // Grouping by system membership applies only when the plugin runs as MEP and the
            // caller asks for it; otherwise instances are grouped by parameters. For example,
            // IsMEP true with the flag false still gets the parameter grouper. The matcher asks
            // getMergedConfigImpl for each instance's own sync configuration.
            ICanMatchOccurrences<RevitInstance> BuildOccurrenceMatcher(IAttributeConfigurationExtended instanceConfig, ICanGetMergedCondigurationForCategory getMergedConfigImpl, bool splitBySystemMembership)
            {
                IInstanceGrouper<RevitInstance, IAmPlannedOccurrence> grouper;

                if (GaltenixRevitPlugin.IsMEP && splitBySystemMembership)
                {
                    grouper = new InstancesGrouperBySystems<IAmPlannedOccurrence>();
                }
                else
                {
                    grouper = new InstancesGrouperByParams<RevitInstance,IAmPlannedOccurrence>();
                }

                return new OccurrenceMatcher<RevitInstance>(new Integration.Concepts.Syncing.Matcher<RevitInstance, IAmPlannedOccurrence>(instanceConfig),
                    instance => getMergedConfigImpl.GetAttributeConfigurationForSyncing(instance), grouper);
            }

            // The updateDb flag is passed through to every SyncDataManager the syncer creates.
            // Each configuration it is given gets a new SyncDataManager whose
            // SyncManagerAbstractOccurrence writes through both the occurrence and template
            // persisters. No template translator is supplied.
            Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer = (getMergedConfig, updateDb) =>
            {
                return new RevitOccurrenceSyncer<RevitInstance>(getMergedConfig, config =>
                {
                    return new SyncDataManager<AbstractOccurrence>(new AddIns.Revit.Import.Instances.ContextItem.CreateSharedParametersService(), config,
                    new SyncManagerAbstractOccurrence(persisterOccurrence, persisterTemplate, user, Frontend.Infrastructure.DI.Container.Instance.Get<IMessageBoxService>(), config), updateDb);
                }, resolver, Maybe<TemplateOccurrenceConfigurationTranslator>.Nothing);
            };

            // The view model receives delegates rather than built objects, and the Lazy
            // dependencies are only created when first used. The matcher lambda forwards its third
            // argument, updateUniqueIdSelected, as splitBySystemMembership.
            var vm = new Torvoza.Galtenix.Revit.ViewModel.SpaceModelEquipmentListViewModel(data, GaltenixRevitPlugin.Plugin, currentConfig, configurationProvider,
            getCategoryAttributeConfigurationProvider, translator,
            storageProxy, getStorageFunction, getStorageInModelFunction, getOccurrenceSyncer, Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Domain.ClassificationEntry>>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Domain.Article>>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Integration.Concepts.AggregateOccurrences.FakeAggregateOccurrence>>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IItemPropertyMapper<FakeAggregateOccurrence>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<Lazy<ICategorySelectionRegistryPersister>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<Lazy<IAttributeConfigurationFactory>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IAttributeConfigurationGrouper>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<Lazy<Desktop.Common.Files.IFilePersisterServiceFactory>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IItemCategoryAttributeConfigurationProvider>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<ICategoryConfigurationGroupFactory>>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<Torvoza.Galtenix.Revit.RevitServices.IDocumentCategoryCache>>(), new MessageBoxService(),
            Frontend.Infrastructure.DI.Container.Instance.Get<Infrastructure.Preferences.IUserPreferenceService>(),
            Frontend.Infrastructure.DI.Container.Instance.Get<IDbItemBuilderFactory>(),
            (configuration, generalConfig, updateUniqueIdSelected) => BuildOccurrenceMatcher(configuration, generalConfig, updateUniqueIdSelected), Frontend.Infrastructure.DI.Container.Instance.Get<IItemPropertyMapperFactory>(),
                Frontend.Infrastructure.DI.Container.Instance.Get<Frontend.Controls.WPF.Lists.IListExporter>());

            // The new view is shown with the view model, and Succeeded is returned afterwards
            // whatever the user did in the dialog.
            var viewOccurrences = new AddIns.Frontend.WPF.ModelEquipment.ModelEquipmentListView();
            Frontend.WPF.Dialogs.DialogHelper.Show(viewOccurrences, vm, true);

            return Result.Succeeded;
        }
    }
}
