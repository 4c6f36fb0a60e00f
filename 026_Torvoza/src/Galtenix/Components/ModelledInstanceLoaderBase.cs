/*
 * Base class for loaders that map Revit elements to modelled instance containers, holding the
 * document and attribute configuration fixed at construction. Convert is the single place where an
 * element becomes a container, carrying its unique id, label, key value and an optional system id.
 * Lookups by external id, by element type (through the subclass query GetAllElementsUsingType) and
 * by MEP system (through a system graph traversal) all end in Convert.
 */
using Autodesk.Revit.DB;
using Infrastructure.Extensions;
using Infrastructure.Framework.Concepts;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Components.SystemGraph;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galtenix.Components
{
    public abstract class ModelledInstanceLoaderBase
    {
        protected ModelledInstanceLoaderBase(Document currentDocument, IAttributeConfigurationExtended config)
        {
            CurrentDocument = currentDocument;
            Config = config;
        }

        public Document CurrentDocument { get; }

        public IAttributeConfigurationExtended Config { get; }

        /// <summary>
        /// The key is the element's value for the configured external key attribute. If either key
        /// definition is missing, a key built from null is returned instead.
        /// </summary>
        public ModelledInstanceKey GetKeyValue(RevitInstance inst)
        {
            if (Config.KeyAttributeDefinition == null || Config.ExternalAttributeKeyDefinition == null) return new ModelledInstanceKey(null);

            var externalAttributeDefinition = Config.ExternalAttributeKeyDefinition;
            object keyValue = inst.GetElementValue(externalAttributeDefinition).Value;
            return new ModelledInstanceKey(keyValue);
        }

        public IEnumerable<IModelledInstanceContainer> LoadByExtIds(IEnumerable<ModelledInstanceExtId> extIds)
        {
            // Nulls, duplicates and empty ids are removed first, so each element is converted at
            // most once. Ids that resolve to no element are dropped after the lookup. The lookup
            // itself runs only when the result is enumerated.
            List<ModelledInstanceExtId> ids = extIds.IgnoreNulls().Distinct().Where(x => !x.IsEmpty()).ToList();

            return ids
                .Select(x => CurrentDocument.GetElement(x))
                .IgnoreNulls()
                .Select(x => new RevitInstance(x))
                .Select(x => Convert(x));
        }

        /// <summary>
        /// Subclasses supply the query for all instances of a type, which both GetFromItem and
        /// GetAllByItem use.
        /// </summary>
        protected abstract FilteredElementCollector GetAllElementsUsingType(ElementType elementType);

        public IEnumerable<IModelledInstanceContainer> GetFromItem(ModelledArticleExtId itemId)
        {
            // The cast throws if the id names an element that is not a type. A missing element
            // yields null and takes the empty branch below.
            var itemType = (ElementType)CurrentDocument.GetElement(itemId);

            if (itemType == null) return Enumerable.Empty<ModelledInstanceContainer>();

            return GetAllElementsUsingType(itemType).Select(x => new RevitInstance(x)).Select(x => Convert(x));
        }

        public IEnumerable<RevitInstance> GetAllByItem(RevitElementType item)
        {
            var itemType = (ElementType)item.RevitElement;

            return GetAllElementsUsingType(itemType).Select(instance => new RevitInstance(instance));
        }

        /// <summary>
        /// DoGetFromSystem is an iterator, so a null check inside it would run only when the result
        /// is enumerated. This wrapper makes the argument check happen at call time.
        /// </summary>
        public IEnumerable<IModelledInstanceContainer> GetFromSystem(string systemId)
        {
            if (systemId == null) throw new ArgumentNullException(nameof(systemId), "The ElementId of the system should not be null.");

            return DoGetFromSystem(systemId);
        }

        /// <summary>
        /// The instances of the system with this id (the form the loading repositories call).
        /// </summary>
        public IEnumerable<IModelledInstanceContainer> GetFromSystem(ModelledSystemExtId systemId)
        {
            // A null system id object passes null on, so it raises the same ArgumentNullException.
            return GetFromSystem(systemId?.Value);
        }

        /// <summary>
        /// A null or blank system id is stored as ModelledSystemExtId.Empty.
        /// </summary>
        protected ModelledInstanceContainer Convert(RevitInstance instance, string systemId = null)
        {
            return new ModelledInstanceContainer(
                instance,
                instance.UniqueId,
                GetKeyValue(instance),
                instance.Label,
                !string.IsNullOrWhiteSpace(systemId) ? systemId : ModelledSystemExtId.Empty);
        }

        protected IEnumerable<ModelledInstanceContainer> DoGetFromSystem(string systemId)
        {
            // A missing element, or one that is not an MEP system, yields an empty sequence.
            var system = CurrentDocument.GetElement(systemId) as MEPSystem;
            if (system == null) yield break;

            var systemComponents = GetSystemElements(system, CurrentDocument).ToList();

            // Type ids are collected without duplicates, comparing their integer value, and
            // components with no valid type are left out.
            var elementTypeIds = systemComponents.Select(c => c.GetTypeId())
                .Where(id => id != ElementId.InvalidElementId)
                .DistinctByOrEmpty(id => id.IntegerValue)
                .ToList();

            var componentTypes = elementTypeIds.Select(CurrentDocument.GetElement).OfType<ElementType>().ToList();

            // Components are regrouped by type in the order of the types. For example, components
            // A(t1), B(t2), C(t1) come out as A, C, B.
            var instances =
                componentTypes
                .SelectMany(cType => systemComponents.Where(c => c.GetTypeId() == cType.Id))
                .Select(c => new RevitInstance(c))
                .ToList();

            foreach (RevitInstance instance in instances)
            {
                yield return Convert(instance, systemId);
            }
        }

        protected IEnumerable<Element> GetSystemElements(MEPSystem system, Document doc)
        {
            var systemGraph = SystemGraph.Create(system, doc);
            // Traversal starts one level deep with the flag's default bits. The
            // physical-connection bit is cleared below when the registry setting is off.
            var traverseSystemFlags = TraverseSystemFlags.OneLevelOnly;
            // The registry flag (the import dialog's "traverse physical connections") defaults to
            // true; only an explicit false stops the traversal along physical connections.
            if (!Desktop.Common.Registry.Registry.ReadBooleanDefaultTrue(Desktop.Common.Registry.Registry.Key.ImportSystemTraverseConnectors))
            {
                traverseSystemFlags &= ~TraverseSystemFlags.Physical;
            }
            systemGraph.Inspect(new TraverseSystemSetting(traverseSystemFlags));
            var systemComponents = systemGraph.GetComponentsSorted();

            return systemComponents;
        }
    }
}
