/*
 * Pushes one planned occurrence's values onto its matched Revit instances, one category at a time,
 * because the attribute configuration is merged per category. For each category, the configuration
 * comes from the first instance and may be translated for room templates. That configuration is
 * turned into a sync helper through the injected factory, and the helper's result is added to the
 * article result container. For room-hosted occurrences whose article has limited permission, the
 * IFC GUIDs of the matched instances are then stored against the occurrence.
 */
using System;
using System.Linq;
using AddIns;
using Domain;
using Domain.Services;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using Infrastructure.Extensions;
using Infrastructure.Integration;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    /// <summary>
    /// Deals with the task of syncing a galtenix item to a revit item.
    /// </summary>
    public class RevitOccurrenceSyncer<TExternalInstance> : IAddonOccurrenceSyncer<TExternalInstance>
        where TExternalInstance : class, IExternalItem, IHaveCategory
    {
        /// <summary>
        /// Provides the merged attribute configuration for an instance's category.
        /// </summary>
        private readonly ICanGetMergedCondigurationForCategory mergeConfigsImpl;
        private readonly ICanResolve<IAmPlannedOccurrence,AbstractOccurrence> resolver;
        /// <summary>
        /// Optional. When it holds no value, template-hosted occurrences use the merged
        /// configuration unchanged.
        /// </summary>
        private readonly Maybe<TemplateOccurrenceConfigurationTranslator> translator;
        /// <summary>
        /// Factory that creates a sync helper for a given configuration; it is called once per
        /// category.
        /// </summary>
        private readonly Func<IAttributeConfiguration, ICanSyncData<AbstractOccurrence, TExternalInstance>> getSyncDataHelper;

        public RevitOccurrenceSyncer(
            ICanGetMergedCondigurationForCategory mergeConfigsImpl,
            Func<IAttributeConfiguration, ICanSyncData<AbstractOccurrence, TExternalInstance>> getSyncDataHelper,
            ICanResolve<IAmPlannedOccurrence, AbstractOccurrence> resolver,
            Maybe<TemplateOccurrenceConfigurationTranslator> translator
            )
        {
            this.mergeConfigsImpl = mergeConfigsImpl;
            this.getSyncDataHelper = getSyncDataHelper;
            this.resolver = resolver;
            this.translator = translator;
        }

        public void SyncOccurrences(IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence> matchedOccurrence, ResultContainerArticleContent syncArticleResult)
        {
            // All groups are flattened before regrouping, so instances of one category from
            // different groups are synced together. Example: groups {wall A, door B} and {wall C}
            // give walls {A, C} and doors {B}.
            var groupsByCategory = matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances).GroupBy(instance => instance.CategoryName);

            foreach (var instancesForCategory in groupsByCategory)
            {
                // A group produced by GroupBy has at least one member, so the first instance is
                // not null here. It stands in for its whole category when the configuration is
                // fetched.
                var firstItem = instancesForCategory.FirstOrDefault();
                var attributeConfig = GetAttributeConfigurationForSyncing(firstItem);
                // Template-hosted occurrences get the translated template configuration when a
                // translator exists.
                attributeConfig = translator.HasValue && matchedOccurrence.GaltenixItem.Host == OccurrenceHost.RoomTemplate ? translator.Value.Translate(attributeConfig) : attributeConfig;
                var syncDataWithMergedConfig = getSyncDataHelper(attributeConfig);
                // Only template hosts limit syncing to elements with a database attribute; for
                // other hosts null is passed.
                var elementsOfConfig = matchedOccurrence.GaltenixItem.Host == OccurrenceHost.RoomTemplate ? attributeConfig.Elements.Where(e => e.GaltenixAttributeDefinition != null) : null;
                // The planned occurrence is resolved again for every category.
                var parameterSyncResultOfCategory = syncDataWithMergedConfig.SyncData(resolver.Resolve(matchedOccurrence.GaltenixItem), instancesForCategory, elementsOfConfig);

                // ModelItems lists the instances of all matched groups, not only those of this
                // category.
                syncArticleResult.AddSingleItemResult(new DiscrepantValuesResultContainer(parameterSyncResultOfCategory.ReportedResults) {
                    GaltenixItem = matchedOccurrence.GaltenixItem,
                    ModelItems = matchedOccurrence.GroupsOfExternalItems.SelectMany(g => g)
                });
            }

            if (matchedOccurrence.GaltenixItem.Host == OccurrenceHost.Room)
            {
                var persister = new OccurrenceIfcGuidPersister(new SqlExecuter());
                // The cast throws if the resolver returns an occurrence that is not an Occurrence.
                var occurrence = (Occurrence)resolver.Resolve(matchedOccurrence.GaltenixItem);
                if (occurrence.Article.UserPermission.HasLimitedPermission()) {
                    // Only groups of the concrete container type contribute, and the AllInstances
                    // of each are collected.
                    var allExternalItems = matchedOccurrence.GroupsOfExternalItems.OfType<GroupOfInstancesContainer<TExternalInstance, IAmPlannedOccurrence>>().SelectMany(s => s.AllInstances);
                    var ifcGuids = allExternalItems.Select(i => global::Infrastructure.Integration.IfcGuid.RevitElementUniqueIdToIfcGuid(i.Id));
                    persister.StoreInDb(occurrence.Id, ifcGuids);
                }
            }
        }

        public IAttributeConfiguration GetAttributeConfigurationForSyncing(TExternalInstance instance)
        {
            return mergeConfigsImpl.GetAttributeConfigurationForSyncing(instance);
        }
    }
}
