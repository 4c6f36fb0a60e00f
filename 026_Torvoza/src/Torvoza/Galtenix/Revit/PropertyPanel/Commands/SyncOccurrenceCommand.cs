/*
 * Synchronises one selected Revit instance with its Galtenix occurrence inside a Revit
 * transaction. ExecuteCore checks the selection at click time: the first item must carry an
 * Occurrence on the Galtenix side and a RevitInstance on the Revit side, and both are captured for
 * a one-time plugin task. When the task runs, it opens a transaction and builds a merged
 * configuration selector for the active document. It then creates a syncer that updates the
 * database only when the occurrence's related data is not read-only, wraps the pair into a matched
 * group of one, syncs and commits. Attribute configurations are loaded from the repository on
 * first use and reused by later syncs of the same command instance.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.RevitServices;
using Infrastructure.Syntax;
using AddIns;
using AddIns.Revit;
using AddIns.Revit.Import.Instances;
using AddIns.Revit.Import.Instances.ContextItem;
using AddIns.Frontend.WPF;
using Frontend.WPF.Services;
using Frontend.Infrastructure.Notification;
using OccurrenceAttributeConfigurationBuilder = Torvoza.Galtenix.Revit.Classes.OccurrenceAttributeConfigurationBuilder;
using IOccurrenceAttributeConfigurationRepository = Torvoza.Galtenix.Addins.Syncing.IOccurrenceAttributeConfigurationRepository;
using RevitInstance = Torvoza.Galtenix.Revit.Classes.RevitInstance;
using RevitExternalInstanceAttributeManager = Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance.RevitExternalInstanceAttributeManager;

#pragma warning restore SA1201 // Elements must appear in the correct order

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class SyncOccurrenceCommand : DesktopCommand
    {
        #region Fields

        private readonly TemplateOccurrenceConfigurationTranslator translatorTemplateConfig;

        private readonly IOccurrenceCategoryAttributeConfigurationProvider configProvider;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        private readonly IDbItemPersister<Occurrence> persisterOccurrence;

        private readonly IDbItemPersister<TemplateOccurrence> persisterTemplate;
        private readonly IUserPermission currentUser;
        private readonly IMessageBoxService messageBoxService;
        private readonly IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository;

        #endregion Fields

        public SyncOccurrenceCommand(
            Mediator scope,
            HasAtLeastLimitedEquipmentPermission minimumPermission,
            TemplateOccurrenceConfigurationTranslator translatorTemplateConfig,
            IOccurrenceCategoryAttributeConfigurationProvider configProvider,
            IDbItemPersister<Occurrence> persisterOccurrence,
            IDbItemPersister<TemplateOccurrence> persisterTemplate,
            IUserPermission currentUser,
            IMessageBoxService messageBoxService,
            IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository)
            : base(scope)
        {
            this.translatorTemplateConfig = translatorTemplateConfig;
            this.configProvider = configProvider;
            this.persisterOccurrence = persisterOccurrence;
            this.persisterTemplate = persisterTemplate;
            this.currentUser = currentUser;
            this.messageBoxService = messageBoxService;
            this.occurrenceAttributeConfigurationRepository = occurrenceAttributeConfigurationRepository;
            this.minimumPermissions = minimumPermission.InNewList();
        }

        #region Properties

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_SYNC");
            }
        }

        #endregion Properties

        #region Methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return this.minimumPermissions;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The resolver maps a planned occurrence back to its Occurrence by casting to
            // OccurrenceSyncItem and taking Source. The only planned occurrence built below is an
            // OccurrenceSyncItem that wraps the selected occurrence.
            var resolver = Resolver.Dummy<IAmPlannedOccurrence, Occurrence>(x => ((OccurrenceSyncItem)x).Source);

            // A new syncer is built on every run. Its factory lambda creates a SyncDataManager for
            // whatever configuration the syncer passes in, each with its own
            // SyncManagerAbstractOccurrence sharing the injected persisters, user and message box
            // service.
            IAddonOccurrenceSyncer<RevitInstance> BuildSyncer(
                ICanGetMergedCondigurationForCategory getMergedConfig,
                bool updateDb)
            {
                return new RevitOccurrenceSyncer<RevitInstance>(
                    getMergedConfig,
                    (config) => new SyncDataManager<AbstractOccurrence>
                        (new CreateSharedParametersService(),
                         config,
                         new SyncManagerAbstractOccurrence(
                             this.persisterOccurrence,
                             this.persisterTemplate,
                             this.currentUser,
                             this.messageBoxService,
                             config),
                         updateDb),
                    resolver,
                    this.translatorTemplateConfig);
            }

            RevitIdlingCommandData data;

            void SyncOccurrence(UIApplication ui, RevitInstance revitInstance, Occurrence occurrence)
            {
                // The document comes from the active UI document at the time the task runs, not at
                // the click.
                data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                var transaction = RevitUtils.InitializeTransaction(data.Document);

                try
                {
                    // The localized label is formatted with the instance name, so the transaction
                    // is named after the element being synced.
                    transaction.Start(string.Format(Languages.Language.GetLang("LANG_SYNC_WITH_GALTENIX"), revitInstance.Name));

                    var mergedConfigSelector = this.BuildMergedConfigurationSelector(data);

                    // When the related data is read-only, updateDb is false and the
                    // SyncDataManager is told not to update the database; otherwise it is true.
                    var syncer = BuildSyncer(mergedConfigSelector, !occurrence.IsRelatedDataReadOnly);

                    var occurrenceSource = new OccurrenceSyncItem(occurrence);

                    // A container holding only this one instance, matched to the single occurrence
                    // source, forms a group of one, so the syncer's group API handles just this
                    // pair.
                    var container = new GroupOfInstancesContainer<RevitInstance, OccurrenceSyncItem>(new[] { revitInstance });

                    var targetGroup = new MatchedGroupOfInstances<RevitInstance, IAmPlannedOccurrence>(occurrenceSource, new[] { container });

                    // The attribute configuration is chosen for this specific instance from the
                    // merged selector built above.
                    var targetAttributeConfiguration = new ResultContainerArticleContent(mergedConfigSelector.GetAttributeConfigurationForSyncing(revitInstance));

                    syncer.SyncOccurrences(targetGroup, targetAttributeConfiguration);

                    // The commit is reached only if syncing threw nothing; an exception skips it
                    // and goes straight to the finally block.
                    RevitUtils.CommitWithChecks(transaction, data.Document);
                }
                finally
                {
                    // Disposal runs whether or not the commit was reached.
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }

            var viewModelInstance = this.Scope.For<ExternalSelection>()
                .Selection
                .Get()
                .FirstOrDefault();

            // Three guards run before anything is queued. An empty selection, a Galtenix item that
            // is not an Occurrence, or an external element that is not a RevitInstance each end
            // the command without creating a task.
            if (viewModelInstance is null)
            {
                return;
            }
            
            var itemOccurrence = viewModelInstance.Item.GaltenixItem as Occurrence;

            if (itemOccurrence is null)
            {
                return;
            }

            var itemRevitInstance = viewModelInstance.Item.ExternalElement as RevitInstance;

            if (itemRevitInstance is null)
            {
                return;
            }

            // The occurrence and instance are captured now, so the task syncs the pair selected at
            // the click even if the selection changes before it runs.
            GaltenixRevitPlugin.EnqueueOneTimeTask((ui) => SyncOccurrence(ui, itemRevitInstance, itemOccurrence));
        }

        /// <summary>
        /// Build new Merged Configuration selector
        /// </summary>
        protected MergedConfigurationSelector BuildMergedConfigurationSelector(IRevitCommandData data)
        {
            // The selector is built per sync because its attribute manager wraps the document of
            // the given command data. No single-sync selection is supplied, and the persisted
            // configurations come from the cached loader.
            var selector = new MergedConfigurationSelector(
                configProvider,
                Maybe<SingleSyncAttributeConfigurationSelection>.Nothing,
                GetAllInstanceConfigs(),
                OccurrenceAttributeConfigurationBuilder.GetBuilderRead(),
                new RevitExternalInstanceAttributeManager(data));

            return selector;
        }

        /// <summary>
        /// Loads the attribute configurations once and keeps them for later calls.
        /// </summary>
        private IEnumerable<IAttributeConfigurationPersisted> GetAllInstanceConfigs()
        {
            // If the repository returns null, nothing is cached and the next call loads again. A
            // non-null result is returned as the same enumerable for the lifetime of this command
            // instance.
            return this.allInstanceConfigs ?? (this.allInstanceConfigs = this.occurrenceAttributeConfigurationRepository.LoadAttributeConfigurations());
        }

        /// <summary>
        /// Backing cache for GetAllInstanceConfigs, shared by every sync run of this command
        /// instance.
        /// </summary>
        private IEnumerable<IAttributeConfigurationPersisted> allInstanceConfigs;

        #endregion Methods
    }
}
