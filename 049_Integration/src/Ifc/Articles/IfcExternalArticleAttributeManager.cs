/*
 * Lists the attribute definitions that an article configuration can map from the open IFC model.
 * It collects the properties of all elements and furnishing elements in the store and turns them
 * into definitions through the base class. It falls back to five built-in attributes when there is
 * no store, when reading fails, or when no definition results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts;

namespace Integration.Ifc.Articles
{
    public class IfcExternalArticleAttributeManager : IfcExternalAttributeManager
    {
        public IfcExternalArticleAttributeManager(Func<IIfcObjectStore> getObjectStore) : base(getObjectStore) { }

        public override IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            IIfcObjectStore ifcObjectStore = GetObjectStore();
            // A null store returns the built-in list rather than an empty one.
            if (ifcObjectStore == null)
            {
                return GetBuiltInProperties();
            }

            IList<IfcElement> allElements;
            IList<IfcFurnishingElement> allFurnishingElements;
            try
            {
                allElements = ifcObjectStore.GetAllWithSubtypes<IfcElement>();
                allFurnishingElements = ifcObjectStore.GetAllWithSubtypes<IfcFurnishingElement>();
            }
            catch (Exception)
            {
                // Any exception while reading the store is swallowed here and the built-in list is
                // returned instead.
                return GetBuiltInProperties();
            }

            List<IExProperty> properties = allElements.SelectMany(s => s.GetAllProperties()).ToList();
            // Properties of furnishing elements are appended to those of all elements before the
            // definitions are made.
            properties.AddRange(allFurnishingElements.SelectMany(s => s.GetAllProperties()));

            List<IExternalAttributeDefinition> result = CreateExternalAttributeDefinition(properties);

            if (result.Any())
            {
                return result;
            }

            // An empty result also falls back, so callers never receive an empty list from this
            // method.
            return GetBuiltInProperties();
        }

        private IEnumerable<IExternalAttributeDefinition> GetBuiltInProperties()
        {
            // Attribute names found on IFC objects, offered whatever the model contains.
            return new List<IExternalAttributeDefinition>
            {
                CreateBuiltInProperty("GlobalId"),
                CreateBuiltInProperty("Name"),
                CreateBuiltInProperty("Description"),
                CreateBuiltInProperty("ObjectType"),
                CreateBuiltInProperty("Tag")
            };
        }
    }
}
