/*
 * Finds placed Revit instances whose key parameter equals planned occurrence keys, limited to the
 * default article categories, and converts them through the base loader's Convert. The constructor
 * checks the configuration and fixes the category list once. LoadByKeys is an iterator: nothing
 * runs until it is enumerated, and then each distinct key runs its own collector query and yields
 * that key's instances before the next key is queried. GetAllElementsUsingType overrides a base
 * hook to collect the placed elements of one type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Integration.Concepts;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Infrastructure;
using ElementCategoryFilter = Autodesk.Revit.DB.ElementCategoryFilter;
using ElementId = Autodesk.Revit.DB.ElementId;
using Element = Autodesk.Revit.DB.Element;
using ElementType = Autodesk.Revit.DB.ElementType;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using HostObject = Autodesk.Revit.DB.HostObject;
using Document = Autodesk.Revit.DB.Document;
using FilteredElementCollector = Autodesk.Revit.DB.FilteredElementCollector;
using ElementParameterFilter = Autodesk.Revit.DB.ElementParameterFilter;
using ParameterValueProvider = Autodesk.Revit.DB.ParameterValueProvider;
using Infrastructure.Extensions;
using GaltenixException = Infrastructure.GaltenixException;


namespace Galtenix.Components
{
    /// <summary>
    /// Loads modelled instances from Revit model.
    /// </summary>
    public class ModelledInstancesLoader : ModelledInstanceLoaderBase, IModelledInstancesLoader<IModelledInstanceContainer>, ICanLoadInstancesFromModel
    {

        /// <summary>
        /// A snapshot of the categories taken at construction. Categories added to the document
        /// later are not searched by this loader.
        /// </summary>
        private readonly IList<Autodesk.Revit.DB.Category> categories;

        public ModelledInstancesLoader(Document currentDocument, IAttributeConfigurationExtended config) : base(currentDocument, config)
        {
            // Both the key and the Galtenix key definitions are required at construction;
            // LoadByKeys relies on the Galtenix definition's storage type.
            if (config.KeyAttributeDefinition == null
                || config.GaltenixAttributeKeyDefinition == null)
            {
                // Both definitions must be present at construction, because LoadByKeys reads the
                // storage type from the Galtenix key definition.
                throw new System.ApplicationException(
                    "The \"Occurrence <-> Revit Instances\" configuration is not valid. The key attribute is not defined.");
            }

            // Later calls reuse this list for the filter lookup and for the category OR filter.
            categories = RevitExternalArticleAttributeManager.GetDefaultCategories(CurrentDocument).ToList();
        }

        /// <summary>
        /// Loads modelled instances by key values.
        /// </summary>
        public IEnumerable<IModelledInstanceContainer> LoadByKeys(IEnumerable<PlannedOccurrenceKey> keys)
        {
            if (Config?.KeyAttributeDefinition == null)
            {
                throw new GaltenixException(
                    "The \"Occurrence <-> Revit Instances\" configuration is not valid. The key attribute is not defined.");
            }

            // If the external key definition is missing or is not a Revit external attribute
            // definition, the iterator yields nothing and does not throw.
            var attribDef = Config.ExternalAttributeKeyDefinition as RevitExternalAttributeDefinition;
            if (attribDef == null)
            {
                yield break;
            }

            // The key value is compared using the storage type of the Galtenix definition, while
            // the parameter comes from the external definition.
            var storageType = Config.GaltenixAttributeKeyDefinition.AttributeType.StorageType;
            // Keys are deduplicated by their own equality, and empty keys are skipped.
            foreach (var dbKeyValue in keys.Distinct().Where(x => !x.IsEmpty))
            {
                // Only the first category that can produce an equality filter supplies it, and
                // that one filter is then applied across all categories. For example, with [Doors,
                // Windows], if Doors gives null and Windows gives a filter, the Windows filter is
                // used for both.
                var filter = categories.Select(c =>
                        attribDef.GetEqualsInstancePropertyFilter(CurrentDocument, c, dbKeyValue.Value, storageType)
                    ).IgnoreNulls()
                    .FirstOrDefault();
                // If no category can build a filter for this value, the key is skipped.
                if (filter == null)
                {
                    continue;
                }

                // The categories are ORed, and the result is ANDed with the value filter, so only
                // elements in the default categories that carry the matching value pass.
                List<ElementFilter> elementFilters =
                    categories.Select(category => new ElementCategoryFilter(category.Id)).Cast<ElementFilter>().ToList();
                // The yields happen inside these using blocks, so the filters and the collector
                // stay alive while the caller is paused. They are disposed when the caller moves
                // on to the next key or disposes the enumerator.
                using (var categoryFilter = new LogicalOrFilter(elementFilters))
                using (var filterComposite = new LogicalAndFilter(categoryFilter, filter))
                using (var collector = new FilteredElementCollector(CurrentDocument))
                {
                    var col = collector.WherePasses(filterComposite);

                    // The matches are materialised here, before any yield, so the collector is
                    // read only once per key.
                    var elements = col.ToElements();

                    var instances = new List<Element>();
                    // Only family instances and host objects are kept, and within each key the
                    // family instances come first.
                    instances.AddRange(elements.OfType<FamilyInstance>().ToList());
                    instances.AddRange(elements.OfType<HostObject>().ToList());

                    var revitInstances = instances.Select(inst => new RevitInstance(inst)).ToList();

                    foreach (var revitInstance in revitInstances)
                    {
                        yield return Convert(revitInstance, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an unexecuted collector, which is not disposed here. It holds the non-type
        /// elements in the type's category whose type parameter equals the given type's id.
        /// </summary>
        protected override FilteredElementCollector GetAllElementsUsingType(ElementType elementType)
        {
            var paramId = new ElementId(BuiltInParameter.ELEM_TYPE_PARAM);
            var provider = new ParameterValueProvider(paramId);
            // FilterElementIdRule compares element ids numerically, so a numeric equality
            // evaluator is used.
            var evaluator = new FilterNumericEquals();
            var elemIdMatch = new FilterElementIdRule(provider, evaluator, elementType.Id);
            var filter = new ElementParameterFilter(elemIdMatch);

            return new FilteredElementCollector(CurrentDocument)
                .WhereElementIsNotElementType()
                .OfCategoryId(elementType.Category.Id)
                .WherePasses(filter);
        }
    }
}
