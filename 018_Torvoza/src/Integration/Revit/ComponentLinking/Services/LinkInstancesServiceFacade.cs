/*
 * Builds the Revit-side pieces needed to find, link and unlink database occurrences for selected
 * Revit elements. GetArticle and GetLinkedOccurrences read key values from model elements and load
 * the matching planned articles or occurrences. Link and UnLink assemble a LinkInstancesService
 * through GetLinkService, then run the work inside a named Revit transaction via
 * RevitTaskExecutor; Link also creates missing shared parameters in that same transaction before
 * linking. The injected executer and project feed the occurrence loaders, while GetLinkService
 * creates its own throwing SqlExecuter for the link service and GUID persister.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Galtenix.Components;
using Domain;
using Domain.Services.Occurrences;
using Infrastructure.Data;
using Infrastructure.Framework.Configuration;
using Infrastructure.ORM.Property.Mapper;
using Integration.Components.Loading.Planned;
using Integration.Concepts;
using Ninject;
using Ninject.Parameters;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;


namespace Integration.Revit.ComponentLinking.Services {
    public class LinkInstancesServiceFacade {
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public LinkInstancesServiceFacade(ISqlExecuter executer, IProject project) {
            this.executer = executer;
            this.project = project;
        }

        public Article GetArticle(IRevitCommandData data, ElementType type) {
            var commandDataWrapper = new Torvoza.Galtenix.Revit.Wrappers.RevitCommandDataWrapper(data);
            // The configuration is read at most once, when Value is first used, and both loaders
            // below share this one Lazy instance.
            var baseConfiguration = new Lazy<IAttributeConfigurationExtended>(() => Plugin.GetCurrentArticleAttributeConfiguration(commandDataWrapper));

            var service = new PlannedArticlesLoader(baseConfiguration);
            var loader = new ModelledArticlesLoader(data.Document, baseConfiguration);

            // The element type's key becomes a one-element query, and the first loaded article's
            // native object is returned, or the default value when nothing matches.
            return service
                .LoadBy(loader.GetKey(new RevitElementType(type)).Yield())
                .Select(x => x.Native)
                .FirstOrDefault();
        }

        public IEnumerable<Occurrence> GetLinkedOccurrences(IRevitCommandData data, IEnumerable<Element> instances) {
            var baseConfiguration = Plugin.GetCurrentOccurrenceAttributeConfigurationTranslated(new Torvoza.Galtenix.Revit.Wrappers.RevitCommandDataWrapper(data));

            var loader = new ModelledInstancesLoader(data.Document, baseConfiguration);
            var modelNameFilter = new ModelNameFilterConstructor(baseConfiguration, data);
            var service = new PlannedOccurrencesLoader(baseConfiguration, modelNameFilter, executer, project);

            // Each element is wrapped as a RevitInstance with false as its second argument, then
            // reduced to a key value by the modelled loader.
            var modelInstances = instances.Select(x => new RevitInstance(x, false)).ToList();

            var modelContainers = modelInstances
                .Select(loader.GetKeyValue);

            // Several instances can map to one occurrence, so results are de-duplicated by Id;
            // keys matching occurrences 5, 5 and 7 give two occurrences.
            return service
                .LoadByKeys(modelContainers)
                .Select(x => x.Native)
                .Distinct(x => x.Id)
                .ToList();
        }

        public bool Link(IRevitCommandData data, IEnumerable<Element> instances, Occurrence occurrence) {
            var baseConfiguration = Plugin.GetCurrentOccurrenceAttributeConfigurationTranslated(new Torvoza.Galtenix.Revit.Wrappers.RevitCommandDataWrapper(data));

            ICanCreateMissingSharedParameters sharedParametersCreator;
            ICanLinkAndSync<RevitInstance> linkAndSyncService;

            var linkService = GetLinkService(baseConfiguration, data, out sharedParametersCreator, out linkAndSyncService);

            // Listed once so Count, the label and LinkAndSync all use the same wrappers.
            var modelInstances = instances.Select(x => new RevitInstance(x, false)).ToList();
            // Example: one instance gives Link "Door 1" to galteNix; three give Link 3 instances to
            // galteNix.
            var label = "Link " +
                        (modelInstances.Count == 1
                            ? "\"" + modelInstances.Select(x => x.Label).First() + "\""
                            : modelInstances.Count + " instances") +
                        " to galteNix";

            // Assigned inside the transaction callback, so it stays false unless LinkAndSync
            // completes there.
            var result = false;
            RevitTaskExecutor.ExecuteInTransaction(
                label,
                () => {
                    // Parameter creation precedes LinkAndSync within the same transaction; the
                    // body => body() argument runs each supplied action immediately.
                    sharedParametersCreator.CreateParameters(instances, body => body());
                    result = linkService.LinkAndSync(occurrence, modelInstances);
                },
                data);

            return result;
        }

        /// <summary>
        /// Runs the unlink inside a named transaction, labelled like Link but with "from galteNix".
        /// </summary>
        public void UnLink(IRevitCommandData data, Torvoza.Galtenix.Revit.ComponentLinking.Dialog.LinkedOccurrenceContainer link) {
            var baseConfiguration = Plugin.GetCurrentOccurrenceAttributeConfigurationTranslated(new Torvoza.Galtenix.Revit.Wrappers.RevitCommandDataWrapper(data));

            ICanLinkAndSync<RevitInstance> linkAndSyncService;
            ICanCreateMissingSharedParameters sharedParametersCreator;

            var linkService = GetLinkService(baseConfiguration, data, out sharedParametersCreator, out linkAndSyncService);
            // For one instance labelled Pump A the label reads Unlink "Pump A" from galteNix; for
            // two it reads Unlink 2 instances from galteNix.
            var label = "Unlink " +
                        (link.ModelInstances.Count() == 1
                            ? "\"" + link.ModelInstances.Select(x => x.Label).First() + "\""
                            : link.ModelInstances.Count() + " instances") +
                        " from galteNix";

            RevitTaskExecutor.ExecuteInTransaction(
                label,
                () => linkService.Unlink(link.DbOccurrence, link.ModelInstances),
                data);
        }

        /// <summary>
        /// Composes the link service from the Ninject container and freshly built configuration
        /// objects. The merged configuration factory yields both the per-category attribute
        /// configuration used by LinkAndSyncMultiConfigService and the extra attributes the
        /// occurrence fetcher loads, and it also supplies the shared-parameter creator returned
        /// through the out parameter. The fetcher uses the injected executer, while the
        /// link-and-sync service and the GUID persister share the new SqlExecuter built with
        /// ErrorHandling.ThrowExceptions.
        /// </summary>
        private LinkInstancesService GetLinkService(IAttributeConfigurationExtended baseConfiguration, IRevitCommandData data, out ICanCreateMissingSharedParameters sharedParametersCreator, out ICanLinkAndSync<RevitInstance> linkAndSyncService) {
            var sqlExecutor = new SqlExecuter(ErrorHandling.ThrowExceptions);
            
            var mergedConfigurationGetter = Configure.Instance.Container.Get<IOccurrenceCategoryAttributeConfigurationProvider>(
                new ConstructorArgument("dialogContext", DialogContexts.ComponentLinking));

            var configurationGrouper = Configure.Instance.Container.Get<IAttributeConfigurationGrouper>();
            var selectionPersister = Configure.Instance.Container.Get<ICategorySelectionRegistryPersister>();

            var defaultCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
            // The same handler instance feeds both the attributes-to-load getter and the merged
            // configuration factory.
            var allCategoryRevitAttributesHandler = new RevitExternalInstanceAttributeManager(data, defaultCategories);

            var attributeConfigGrouper = new OccurrenceAttributeConfigurationBuilder();
            var categoryConfigurationGroupFactory = Configure.Instance.Container.Get<ICategoryConfigurationGroupFactory>();
            var propertyMapper = ItemPropertyMapperFactory.Create<Occurrence>();

            var attributeTranslator = new OccurrenceAttributeConfigurationTranslator(propertyMapper);
            var attributesToLoadGetter = new GetConfigAttributesToLoadImpl(attributeConfigGrouper, categoryConfigurationGroupFactory, allCategoryRevitAttributesHandler);
            var mergedConfiguration = new MergedConfigurationSelectorFactory(
                mergedConfigurationGetter,
                configurationGrouper,
                selectionPersister,
                allCategoryRevitAttributesHandler,
                attributeConfigGrouper,
                attributeTranslator,
                attributesToLoadGetter);

            var mergedAttributeConfigForCategory = mergedConfiguration.Create();
            // ToList fixes the additional attributes once, before they are assigned to the
            // fetcher.
            var additionalAttributes = mergedConfiguration.AllAttributesToLoad().ToList();

            var modelFilter = new ModelNameFilterConstructor(baseConfiguration, data);
            var fetcher = new PlannedOccurrencesLoader(baseConfiguration, modelFilter, executer, project) { AdditionalAttributes = additionalAttributes };
            // The second argument returns baseConfiguration for every input, so every item uses
            // one configuration.
            var loader = new InstanceSyncManager<IArticleOccurrence>(baseConfiguration, x => baseConfiguration);

            sharedParametersCreator = mergedConfiguration.CreateParamsService(baseConfiguration, data);

            linkAndSyncService = new LinkAndSyncMultiConfigService(mergedAttributeConfigForCategory, loader, sqlExecutor);
            return new LinkInstancesService(fetcher, linkAndSyncService, new OccurrenceIfcGuidPersister(sqlExecutor), sqlExecutor);
        }
    }
}
