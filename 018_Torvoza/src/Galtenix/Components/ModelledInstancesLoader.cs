/*
 * Finds Revit model elements and maps each to a ModelledInstanceContainer, searching by MEP
 * system, by key value, by external id or by element type. Each lookup gets elements from the
 * document through a system graph walk, filtered collectors or direct GetElement calls, wraps them
 * in RevitInstance, and passes them to Convert. Convert fills in the ids, article id, system id,
 * label and the key, which GetKeyValue reads through the configured external key definition. The
 * default category list is built once in the constructor and reused by the key search. Most
 * results are lazy sequences, so document queries run only when the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Infrastructure;
using Integration.Components;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit.Components.SystemGraph;
using Torvoza.Galtenix.Revit.Classes;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;

namespace Galtenix.Components {
    public class ModelledInstancesLoader : IModelledInstancesLoader<ModelledInstanceContainer>, ICanLoadInstancesFromModel {
        private readonly Document document;
        private readonly IAttributeConfigurationExtended config;
        private readonly IList<Category> categories;

        /// <summary>
        /// Requires both the key definition and the Galtenix key definition.
        /// ExternalAttributeKeyDefinition is not checked here, so LoadByKeys and GetKeyValue each
        /// handle its absence themselves.
        /// </summary>
        public ModelledInstancesLoader(Document currentDocument, IAttributeConfigurationExtended config) {
            if (config.KeyAttributeDefinition == null || config.GaltenixAttributeKeyDefinition == null)
                throw new ApplicationException(
                    "The \"Occurrence <-> Revit Instances\" configuration is not valid. The key attribute is not defined.");

            this.document = currentDocument;
            this.config = config;

            // Built once and reused by LoadByKeys, both to pick a per-category equality filter and
            // to build the category OR filter.
            categories = RevitExternalArticleAttributeManager.GetDefaultCategories(this.document).ToList();
        }

        /// <summary>
        /// This is an iterator, so the null check and the document lookup run only when enumeration
        /// starts, not at the call. An id that does not resolve to an MEPSystem yields nothing.
        /// </summary>
        public IEnumerable<ModelledInstanceContainer> GetFromSystem(string systemId) {
            if (systemId == null)
                throw new ArgumentNullException(nameof(systemId), "The ElementId of the system should not be null.");

            // Get the components belonging to the this system.
            MEPSystem system = this.document.GetElement(systemId) as MEPSystem;
            if (system == null)
                yield break;

            // Materialised because the list is scanned once per distinct type below. It also holds
            // components of connected systems reached by the graph walk.
            List<Element> systemComponents = GetSystemElements(system, this.document).ToList();

            // Elements without a type (InvalidElementId) are dropped, and type ids are
            // de-duplicated by integer value, so each type is visited once.
            var ctypeIds = systemComponents.Select(c => c.GetTypeId()).Where(id => id != ElementId.InvalidElementId).Distinct(id => id.IntegerValue).ToList();
            var cTypes = ctypeIds.Select(this.document.GetElement).OfType<FamilySymbol>();

            // Only FamilySymbol types survive, so components of other types are left out. The
            // output is grouped by type in the order each type first appears, not in graph order.
            // For example, A(T1), B(T2), C(T1) comes out as A, C, B.
            IEnumerable<Element> components = cTypes.SelectMany(cType => systemComponents.Where(c => c.GetTypeId() == cType.Id));

            var loadedComponentInstances = components.Select(c => new RevitInstance(c)).ToList();

            foreach (var instance in loadedComponentInstances) {
                yield return Convert(instance, systemId);
            }
        }

        /// <summary>
        /// This is an iterator, so the GaltenixException is raised only once enumeration starts.
        /// </summary>
        public IEnumerable<ModelledInstanceContainer> LoadByKeys(IEnumerable<PlannedOccurrenceKey> keys) {
            if (config == null || config.KeyAttributeDefinition == null)
                throw new GaltenixException("The \"Occurrence <-> Revit Instances\" configuration is not valid. The key attribute is not defined.");

            // NOTE: only works for revit-derived attributes
            var attribDef = config.ExternalAttributeKeyDefinition as RevitExternalAttributeDefinition;
            // Only Revit-backed key definitions can be turned into a parameter filter; any other
            // kind yields an empty result.
            if (attribDef == null) yield break;

            AttributeStorageType storageType = config.GaltenixAttributeKeyDefinition.AttributeType.StorageType;
            // Duplicate and empty keys are skipped, so each key value causes at most one collector
            // query.
            foreach (var dbKeyValue in keys.Distinct().Where(x => !x.IsEmpty)) {
                // The filter comes from the first default category that can build one for this
                // key. If no category yields a filter, the key is silently skipped.
                var filter = categories.Select(c => attribDef.GetEqualsInstancePropertyFilter(this.document, c, dbKeyValue, storageType)).IgnoreNulls().FirstOrDefault();
                if (filter != null) {
                    var categoryFilters = this.categories.Select(category => new ElementCategoryFilter(category.Id)).Cast<ElementFilter>().ToList();
                    var orFilters = new LogicalOrFilter(categoryFilters);
                    // The chosen parameter filter is applied across every default category, not
                    // only the one it was built from.
                    var andFilter = new LogicalAndFilter(orFilters, filter);

                    var fec = new FilteredElementCollector(this.document).WherePasses(andFilter);

                    var elements = fec.ToElements();
                    // Matches that are not FamilyInstance are discarded.
                    var origInstances = elements.OfType<FamilyInstance>().Select(inst => new RevitInstance(inst));

                    var loadedInstances = origInstances.ToList();
                    foreach (var inst in loadedInstances) {
                        yield return Convert(inst);
                    }
                }

            }
        }

        public IEnumerable<ModelledInstanceContainer> LoadByExtIds(IEnumerable<ModelledInstanceExtId> extIds) {
            // Ids are filtered, de-duplicated and materialised right away. The element lookups and
            // conversions run lazily, and ids that no longer resolve to an element are dropped.
            return extIds.IgnoreNulls().Distinct().Where(x => !x.IsEmpty()).ToList()
                .Select(x => document.GetElement(x)).IgnoreNulls().Select(x => new RevitInstance(x)).Select(x => Convert(x));
        }

        public ModelledInstanceKey GetKeyValue(RevitInstance inst) {
            // Without both definitions, the key carries a null value instead of throwing.
            if (config.KeyAttributeDefinition == null || config.ExternalAttributeKeyDefinition == null)
                return new ModelledInstanceKey(null);

            IExternalAttributeDefinition attribDef = config.ExternalAttributeKeyDefinition;

            var keyApiEndValue = inst.GetElementValue(attribDef).Value;
            return new ModelledInstanceKey(keyApiEndValue);
        }

        public IEnumerable<ModelledInstanceContainer> GetFromItem(ModelledArticleExtId itemId) {
            // A missing element gives an empty result. An element that exists but is not an
            // ElementType makes the cast throw.
            var revitItemType = (ElementType) document.GetElement(itemId);
            if (revitItemType == null)
                return Enumerable.Empty<ModelledInstanceContainer>();

            return GetAllElementsUsingType(revitItemType)
                .Select(x => new RevitInstance(x))
                .Select(x => Convert(x));
        }

        public IEnumerable<RevitInstance> GetAllByItem(RevitElementType item) {
            // The wrapped element must be a non-null ElementType, because GetAllElementsUsingType
            // reads its Id and Category.
            var revitItemElementType = (ElementType) item.RevitElement;
            var instances = GetAllElementsUsingType(revitItemElementType);
            return instances.Select(instance => new RevitInstance(instance));
        }

        private FilteredElementCollector GetAllElementsUsingType(ElementType elementType) {
            // Matches instances whose built-in type parameter equals the given type id.
            // Restricting the search to the type's category narrows the query before the parameter
            // filter runs.
            ParameterValueProvider xTypeValueProvider =
                new ParameterValueProvider(new ElementId((int)BuiltInParameter.ELEM_TYPE_PARAM));

            var filterEquals = new FilterElementIdRule(xTypeValueProvider, new FilterNumericEquals(), elementType.Id);

            var eqParamFilter = new ElementParameterFilter(filterEquals);

            return new FilteredElementCollector(this.document).WhereElementIsNotElementType()
                .OfCategoryId(elementType.Category.Id).WherePasses(eqParamFilter);
        }

        /// <summary>
        /// Convert <see cref="RevitInstance"/> <paramref name="instance"/> to <see cref="ModelledInstanceContainer"/>. 
        /// </summary>
        /// <param name="instance">The revit interface to the inner element.</param>
        /// <param name="systemId">The external id of the system, if this instance would be part of some system.</param>
        /// <returns>The mapped counterpart.</returns>
        private ModelledInstanceContainer Convert(RevitInstance instance, string systemId = null) {
            // A null or whitespace system id becomes ModelledSystemExtId.Empty. The key is read
            // from the element each time an instance is converted.
            return new ModelledInstanceContainer {
                Native = instance,
                ExtID = instance.UniqueId,
                ArticleExtId = instance.ElementType.UniqueId,
                SystemExtId = !string.IsNullOrWhiteSpace(systemId) ? systemId : ModelledSystemExtId.Empty,
                Key = GetKeyValue(instance),
                Description = instance.Label,
            };
        }

        /// <summary>
        /// Returns all elements in <paramref name="system"/> spanning networks <paramref name="doc"/>.
        /// If an connector of the <paramref name="system"/> is connected to a connector of another system (e.g in case
        /// of duct and air terminals), these connected components will also be returned.
        /// </summary>
        /// <param name="system">The system that should be checked.</param>
        /// <param name="doc"></param>
        /// <returns>The elements of this system and the elements of the connected systems.</returns>
        private IEnumerable<Element> GetSystemElements(MEPSystem system, Document doc) {
            var graph = SystemGraph.Create(system, doc);
            // The graph is inspected with every traversal flag before its sorted components are
            // read.
            graph.Inspect(new TraverseSystemSetting(TraverseSystemFlags.All));
            return graph.GetComponentsSorted();
        }
    }
}
