/*
 * Finds Revit model elements by planned-occurrence key. The first LoadByKeys call scans the
 * document once for the default categories. Each family instance and host object is turned into a
 * container keyed by the configured external key attribute, and the containers are cached grouped
 * by key. Every later call only looks keys up in that cache. The class also supplies the per-type
 * element query that the base class's item lookups rely on.
 */
using Autodesk.Revit.DB;
using Frontend.Infrastructure;
using Infrastructure;
using Infrastructure.Extensions;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GaltenixException = Infrastructure.GaltenixException;

namespace Galtenix.Components
{
    public class BulkModelledInstanceLoader : ModelledInstanceLoaderBase, IModelledInstancesLoader<IModelledInstanceContainer>, ICanLoadInstancesFromModel
    {
        /// <summary>
        /// Default categories are resolved once at construction, and they bound which elements the
        /// bulk load can ever return.
        /// </summary>
        private readonly IList<Category> categories;
        /// <summary>
        /// Several elements can carry the same key value, so each key maps to a list of containers.
        /// Only the first LoadByKeys call fills this cache.
        /// </summary>
        private readonly Dictionary<ModelledInstanceKey, List<IModelledInstanceContainer>> keyDictionary;
        /// <summary>
        /// Once set to true, this flag is never cleared in this class. Later calls therefore reuse
        /// the cache and do not see elements added or changed in the model after the first load.
        /// </summary>
        private bool isPrePopulated;

        public BulkModelledInstanceLoader(Document currentDocument, IAttributeConfigurationExtended config)
            : base(currentDocument, config)
        {
            // The key attribute and its Galtenix definition are required up front, so a
            // misconfigured loader fails at construction instead of on first load.
            if (config.KeyAttributeDefinition == null || config.GaltenixAttributeKeyDefinition == null)
            {
                throw new ApplicationException("The \"Occurrence <-> Revit Instances\" configuration is not valid. The key attribute is not defined.");
            }

            categories = RevitExternalArticleAttributeManager.GetDefaultCategories(CurrentDocument).AsList();
            keyDictionary = new Dictionary<ModelledInstanceKey, List<IModelledInstanceContainer>>();
        }

        /// <summary>
        /// Returns the containers for the given planned keys in the order of the keys. A key with
        /// no match adds nothing, and a key shared by several elements adds all of them.
        /// </summary>
        public IEnumerable<IModelledInstanceContainer> LoadByKeys(IEnumerable<PlannedOccurrenceKey> keys)
        {
            if (Config?.KeyAttributeDefinition == null)
            {
                throw new GaltenixException("The \"Occurrence <-> Revit Instances\" configuration is not valid. The key attribute is not defined.");
            }

            var externalKeyDefinition = Config.ExternalAttributeKeyDefinition as RevitExternalAttributeDefinition;
            // Without a Revit-backed external key definition no key value can be read from
            // elements, so the result is empty instead of an exception.
            if (externalKeyDefinition == null) return Enumerable.Empty<IModelledInstanceContainer>();

            if (!isPrePopulated)
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                // There is one filter per default category. Joining them with a logical OR lets a
                // single collector pass return elements from any of them.
                var categoryFilters = categories.Select(category => new ElementCategoryFilter(category.Id)).Cast<ElementFilter>().AsList();
                GaltenixLogger.LogInformation<BulkModelledInstanceLoader>($"Created {categoryFilters.Count} category filters after {stopwatch.Elapsed}");

                using (var orFilter = new LogicalOrFilter(categoryFilters))
                using (var collector = new FilteredElementCollector(CurrentDocument))
                {
                    var elements = collector.WherePasses(orFilter).ToElements();
                    GaltenixLogger.LogInformation<BulkModelledInstanceLoader>($"Retrieved {elements.Count} elements from model after {stopwatch.Elapsed}");

                    var instanceElements = new List<Element>();
                    // Only family instances and host objects become instances; all other elements
                    // in the categories are dropped. Family instances are added first, so within a
                    // key they come before host objects.
                    instanceElements.AddRange(elements.OfType<FamilyInstance>());
                    instanceElements.AddRange(elements.OfType<HostObject>());

                    // Convert reads the key through GetKeyValue. Elements whose key is empty are
                    // discarded here, so lookups by key can never return them.
                    var containers = instanceElements
                        .Select(instance => Convert(new RevitInstance(instance)))
                        .Where(c => !c.Key.IsEmpty)
                        .AsList();
                    GaltenixLogger.LogInformation<BulkModelledInstanceLoader>($"Created {containers.Count} containers after {stopwatch.Elapsed}");

                    foreach (var container in containers)
                    {
                        // Elements that share a key are grouped into one list. For example, three
                        // walls whose key value is "A" end up as one entry holding three
                        // containers.
                        if (keyDictionary.TryGetValue(container.Key, out var existing))
                        {
                            existing.Add(container);
                        }
                        else
                        {
                            keyDictionary.Add(container.Key, new List<IModelledInstanceContainer> { container });
                        }
                    }
                    GaltenixLogger.LogInformation<BulkModelledInstanceLoader>($"Storing {containers.Count} containers in {keyDictionary} grouped by {keyDictionary.Count} keys");
                }

                isPrePopulated = true;
                stopwatch.Stop();
                GaltenixLogger.LogInformation<BulkModelledInstanceLoader>($"Loaded all elements of selected categories - spent {stopwatch.Elapsed} doing so");
            }

            // Empty planned keys are skipped. The rest are rewrapped as ModelledInstanceKey from
            // their value so they can be compared with the cache's keys.
            var instanceKeys = keys
                .Where(key => !key.IsEmpty)
                .Select(plannedKey => new ModelledInstanceKey(plannedKey.Value))
                .AsList();

            // The lookup is lazy: the cache is queried only as the caller enumerates the result.
            return instanceKeys.SelectMany(key =>
            {
                if (!keyDictionary.TryGetValue(key, out var found)) return Enumerable.Empty<IModelledInstanceContainer>();
                return found;
            });
        }

        /// <summary>
        /// Builds a query for non-type elements in the type's category whose type-id parameter
        /// equals the given type's id, which gives every placed instance of that type.
        /// </summary>
        protected override FilteredElementCollector GetAllElementsUsingType(ElementType elementType)
        {
            using (var provider = new ParameterValueProvider(new ElementId(BuiltInParameter.SYMBOL_ID_PARAM)))
            using (var evaluator = new FilterNumericEquals())
            using (var rule = new FilterElementIdRule(provider, evaluator, elementType.Id))
            using (var filter = new ElementParameterFilter(rule))
            {
                return new FilteredElementCollector(CurrentDocument)
                    .WhereElementIsNotElementType()
                    .OfCategoryId(elementType.Category.Id)
                    .WherePasses(filter);
            }
        }
    }
}
