/*
 * Connects Revit elements to planned occurrence and article records. It looks up the planned
 * article for an element type, finds the occurrences linked to given instances, and links or
 * unlinks instances inside a named Revit transaction. Each public method builds its loaders anew
 * from the current attribute configuration taken from Plugin, so nothing is kept between calls
 * except the injected executer, project and message box service. Link and UnLink share
 * GetLinkService, which wires a loader, a sync manager, a multi-configuration link-and-sync
 * service and a GUID persister, and hands out the shared-parameter creator through out parameters.
 */
using AddIns.Revit.Import.Instances.ContextItem;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Domain.Services;
using Galtenix.Components;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Planned;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Occurrence = Domain.Occurrence;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ComponentLinking;
using Torvoza.Galtenix.Revit.ComponentLinking.Dialog;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using static Torvoza.Galtenix.Revit.GaltenixRevitPlugin;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Wrappers;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Revit.ComponentLinking.Services
{
    using IProject = Domain.IProject;
    // The enclosing Integration.Revit holds 018's identical older interface; the parameter service made here is 026's.
    using ICanCreateMissingSharedParameters = Torvoza.Galtenix.Revit.ComponentLinking.ICanCreateMissingSharedParameters;
    public class LinkInstancesServiceFacade
    {
        /// <summary>
        /// Used by the occurrence loaders; GetLinkService builds its own throwing SqlExecuter for
        /// the persisters.
        /// </summary>
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly Frontend.WPF.Services.IMessageBoxService messageBoxService;

        public LinkInstancesServiceFacade(
            ISqlExecuter executer, 
            IProject project,
            Frontend.WPF.Services.IMessageBoxService messageBoxService
        )
        {
            this.executer = executer;
            this.project = project;
            this.messageBoxService = messageBoxService;
        }

        public Article GetArticle(
            IRevitCommandData data, 
            IRevitElementType type
        )
        {
            var wrapper = new Torvoza.Galtenix.Revit.Wrappers.RevitCommandDataWrapper(data);

            // The configuration is fetched only when a loader first reads Value. Both loaders
            // share this Lazy, so the fetch happens at most once per call.
            var configLazy = new System.Lazy<Integration.Concepts.IAttributeConfigurationExtended>(
                () => Plugin.GetCurrentArticleAttributeConfiguration(wrapper)
            );

            var loader = new PlannedArticlesLoader(
                configLazy,
                Torvoza.Galtenix.ORM.DbItemMapperBuilder.Create<Article>(),
                Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>()
            );

            var modelledArticlesLoader = new ModelledArticlesLoader(data.Document, configLazy);

            // The element type's key is passed to LoadBy as a single-item sequence. FirstOrDefault
            // takes the first match when several load and gives the default when none does.
            return loader
                .LoadBy(modelledArticlesLoader.GetKey(type).Yield())
                .Select(x => x.Native)
                .FirstOrDefault();
        }

        public IEnumerable<Occurrence> GetLinkedOccurrences(
            IRevitCommandData data, 
            IEnumerable<Element> instances
        )
        {
            // The configuration is read anew on every call, so a changed configuration takes
            // effect on the next lookup.
            var baseConfiguration = Plugin.GetCurrentOccurrenceAttributeConfiguration(new Torvoza.Galtenix.Revit.Wrappers.RevitCommandDataWrapper(data));

            var modelledInstancesLoader = new ModelledInstancesLoader(data.Document, baseConfiguration);

            var modelNameFilter = new ModelNameFilterConstructor(baseConfiguration, data);

            var loader = new PlannedOccurrencesLoader(
                baseConfiguration,
                modelNameFilter,
                executer,
                Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Instance.Get<Occurrence>(),
                project
            );

            var revitInstances = instances.Select(x => new RevitInstance(x)).ToList();
            // Each instance is turned into its key value, and all keys go to the loader in one
            // LoadByKeys call.
            var occurrences = loader.LoadByKeys(revitInstances.Select(modelledInstancesLoader.GetKeyValue));

            // Duplicates are removed by Id, so three instances linked to one occurrence yield a
            // single Occurrence; ToList materializes the result before returning.
            return occurrences.Select(x => x.Native).DistinctByOrEmpty(x => x.Id).ToList();
        }

        public Occurrence GetLinkedOccurrence(
            IRevitCommandData data,
            Element instance
        )
        {
            var baseConfiguration = Plugin.GetCurrentOccurrenceAttributeConfiguration(new RevitCommandDataWrapper(data));

            var modelledInstancesLoader = new ModelledInstancesLoader(data.Document, baseConfiguration);

            var modelNameFilter = new ModelNameFilterConstructor(baseConfiguration, data);

            var loader = new PlannedOccurrencesLoader(
                baseConfiguration,
                modelNameFilter,
                executer,
                Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Instance.Get<Occurrence>(),
                project
            );

            var revitInstance = new RevitInstance(instance);
            var occurrence = loader.LoadByKeys(new[] { modelledInstancesLoader.GetKeyValue(revitInstance) }).OnlyOrDefault();

            // When the loader produced no occurrence, the null-conditional makes the method return
            // null.
            return occurrence?.Native;
        }

        public bool Link(
            IRevitCommandData data,
            IEnumerable<Element> instances,
            Occurrence occurrence
        )
        {
            ICanCreateMissingSharedParameters sharedParametersCreator;
            ICanLinkAndSync<RevitInstance> linkAndSyncService;
            var occurrenceAttributeConfiguration = Plugin.GetCurrentOccurrenceAttributeConfiguration(new Torvoza.Galtenix.Revit.Wrappers.RevitCommandDataWrapper(data));
            var modelInstances = instances.Select(x => new RevitInstance(x)).ToList();
            // GetLinkService fills both out variables; only sharedParametersCreator and
            // linkService are used below.
            var linkService = GetLinkService(occurrenceAttributeConfiguration, modelInstances, data, out sharedParametersCreator, out linkAndSyncService);

            // One instance gives its quoted label; otherwise the count is used, e.g. three
            // instances give "3 instances".
            var instanceName = modelInstances.Count == 1
                ? $"\"{modelInstances.Select(x => x.Label).First()}\""
                : $"{modelInstances.Count} instances";

            var transactionName = $"Link {instanceName} to galteNix";

            // Assigned inside the transaction action, so it stays false unless that action runs.
            var result = false;

            RevitTaskExecutor.ExecuteInTransaction(transactionName, () =>
            {
                // Missing shared parameters are created before LinkAndSync in the same
                // transaction. The passed action simply invokes the given body at once.
                sharedParametersCreator.CreateParameters(instances, body => body());
                result = linkService.LinkAndSync(occurrence, modelInstances);

            }, data);

            return result;
        }

        public void UnLink(IRevitCommandData data, LinkedOccurrenceContainer link)
        {
            ICanLinkAndSync<RevitInstance> linkAndSyncService;
            // Only required to satisfy GetLinkService's out parameter; unlinking creates no shared
            // parameters.
            ICanCreateMissingSharedParameters dummy;
            var occurrenceAttributeConfiguration = Plugin.GetCurrentOccurrenceAttributeConfiguration(new Torvoza.Galtenix.Revit.Wrappers.RevitCommandDataWrapper(data));

            var linkService = GetLinkService(occurrenceAttributeConfiguration, link.ModelInstances, data, out dummy, out linkAndSyncService);

            // ModelInstances is enumerated again by Count() and Select, once for the test and once
            // for the label.
            var instanceName = link.ModelInstances.Count() == 1
                ? $"\"{link.ModelInstances.Select(x => x.Label).First()}\""
                : $"{link.ModelInstances.Count()} instances";

            var transactionName = $"Unlink {instanceName} from galteNix";

            RevitTaskExecutor.ExecuteInTransaction(transactionName, () =>
            {
                linkService.Unlink(link.DbOccurrence, link.ModelInstances);

            }, data);
        }

        private LinkInstancesService GetLinkService(
            Integration.Concepts.IAttributeConfigurationExtended baseConfiguration,
            IEnumerable<Integration.Concepts.IHaveCategory> categoryOwners,
            IRevitCommandData data,
            out ICanCreateMissingSharedParameters sharedParametersCreator,
            out ICanLinkAndSync<RevitInstance> linkAndSyncService
        )
        {
            // This local executer shadows the field; the persisters use it, while the loader below
            // uses this.executer explicitly.
            var executer = new SqlExecuter(ErrorHandling.Throw);

            // The factory comes from the DI container rather than the constructor, and supplies
            // the config selector, the extra attributes and the parameter service.
            var mergedConfigCreator = Frontend.Infrastructure.DI.Container.Instance.Get<MergedOccurrenceConfigurationSelectorFactory>();
            var configSelector = mergedConfigCreator.Create();
            // The extra attributes depend on the categories of the instances passed in; ToList
            // evaluates them once for the loader.
            var additionalAttributesToLoad = mergedConfigCreator.AdditionalAttributesToLoad(categoryOwners).ToList();

            var modelNameFilter = new ModelNameFilterConstructor(baseConfiguration, data);

            var loader = new PlannedOccurrencesLoader(
                    baseConfiguration,
                    modelNameFilter,
                    this.executer,
                    Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Instance.Get<Occurrence>(),
                    project
            )
            {
                AdditionalAttributes = additionalAttributesToLoad
            };

            // The same user object goes to both the sync manager and the link-and-sync service.
            var currentUser = ProjectBase.CurrentInstance.CurrentUser;
            // One persister instance is shared by the sync manager and the link-and-sync service.
            var occurrencePersister = new DbItemPersister<Occurrence>(executer);

            var syncService = new SyncManagerOccurrence(
                occurrencePersister,
                currentUser,
                messageBoxService,
                baseConfiguration
            );

            // Both out parameters must be assigned before the method returns, as C# requires.
            sharedParametersCreator = mergedConfigCreator.CreateParamsService(baseConfiguration, new RevitCommandDataWrapper(data));
            linkAndSyncService = new LinkAndSyncMultiConfigService(
                configSelector,
                syncService,
                occurrencePersister,
                new CreateSharedParametersService(),
                messageBoxService,
                currentUser
            );

            // The GUID persister gets the throwing executer, like the occurrence persister.
            var linkService = new LinkInstancesService(
                loader,
                linkAndSyncService,
                new OccurrenceIfcGuidPersister(executer)
            );

            return linkService;
        }
    }
}
