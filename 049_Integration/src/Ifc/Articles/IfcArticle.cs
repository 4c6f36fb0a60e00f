/*
 * Wraps one or more IFC elements or IFC type products as a single external article. The
 * constructor overload chosen fixes isTypeBased, and that flag decides two things. It decides
 * whether type keys in attribute definitions are reduced to plain keys before values are read from
 * the wrapped objects. It also decides whether GetInstances yields the wrapped elements themselves
 * or the elements that each wrapped type is assigned to. The property listing reads only the first
 * wrapped object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Model;
using Integration.Ifc.Model;
using IExProperty = Ifc.Base.IExProperty;

namespace Integration.Ifc.Articles
{
    [CLSCompliant(false)]
    public class IfcArticle : ManyIfcExternalObjects, IExternalArticle
    {
        /// <summary>
        /// Set only by the two IfcTypeProduct constructors; because it is readonly, an article
        /// never switches between element mode and type mode.
        /// </summary>
        private readonly bool isTypeBased = false;

        public IfcArticle(IEnumerable<IfcElement> ifcObjects) : base(ifcObjects)
        {
        }

        public IfcArticle(IfcElement ifcObject) : base(ifcObject)
        {
        }

        public IfcArticle(IEnumerable<IfcTypeProduct> ifcObjects) : base(ifcObjects)
        {
            isTypeBased = true;
        }

        public IfcArticle(IfcTypeProduct ifcObject) : base(ifcObject)
        {
            isTypeBased = true;
        }

        public List<IExProperty> AllExProperties
        {
            // First throws when the article wraps no objects; properties of the other objects in a
            // group are not included.
            get { return IfcObjects.First().GetAllProperties(); }
        }

        public override ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
        {
            // A type key is unwrapped only for type-based articles; an element-based article
            // passes the definition's StringId through unchanged, whether or not it is a type key.
            string key = (isTypeBased && IfcConfigKey.IsTypeKey(fromDefinition.StringId))
                ? IfcConfigKey.GetKeyFromTypeKey(fromDefinition.StringId)
                : fromDefinition.StringId;
            return GetMultipleElementsValue(key, null);
        }

        public override ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition,
            IGetElementValueRequestType getValueAsRequestType)
        {
            string key = (isTypeBased && IfcConfigKey.IsTypeKey(fromDefinition.StringId))
                ? IfcConfigKey.GetKeyFromTypeKey(fromDefinition.StringId)
                : fromDefinition.StringId;
            return GetMultipleElementsValue(key, getValueAsRequestType);
        }

        public IEnumerable<IfcSpatialStructureElement> GetContainedIn()
        {
            // Yields one entry per instance, with null where an instance has no containment
            // relation.
            return GetInstances().Select(s => s.ContainedInStructure.FirstOrDefault()?.RelatingStructure);
        }

        public IEnumerable<IfcElement> GetInstances()
        {
            if (isTypeBased)
            {
                var ifcObjectsToLoop = IfcObjects.OfType<IfcTypeProduct>();
                foreach (var ifcObject in ifcObjectsToLoop)
                {
                    // Follows each type's ObjectTypeOf relations to the objects it types and keeps
                    // only the IfcElement ones; the whole method runs lazily as an iterator.
                    var relTypeDefinition = ifcObject.ObjectTypeOf.SelectMany(rel => rel.RelatedObjects);
                    foreach (var ifcElement in relTypeDefinition.OfType<IfcElement>())
                    {
                        yield return ifcElement;
                    }
                }
            }
            else
            {
                foreach (var ifcElement in IfcObjects.OfType<IfcElement>())
                {
                    yield return ifcElement;
                }
            }
        }
    }
}
