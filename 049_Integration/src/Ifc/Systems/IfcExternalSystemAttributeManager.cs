/*
 * Lists the attribute definitions available for IFC systems. When there is no object store, the
 * manager returns four built-in attributes: GlobalId, Name, Description and ObjectType. Otherwise
 * it gathers every property of every IfcSystem in the store and turns them into definitions
 * through the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc.Systems
{
    public class IfcExternalSystemAttributeManager : IfcExternalAttributeManager
    {
        public IfcExternalSystemAttributeManager(Func<IIfcObjectStore> getObjectStore)
            : base(getObjectStore)
        { }

        public override IEnumerable<Concepts.IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            var objectStore = GetObjectStore();
            if (objectStore == null)
            {
                return GetBuiltInProperties();
            }


            var properties = objectStore
                .GetAll<global::Ifc.Base.IfcClasses.IfcSystem>("", "", 5)
                .SelectMany(s => s.GetAllProperties());

            var definitions = CreateExternalAttributeDefinition(properties);
            // The fallback is chosen by Any() on the result. A store with no systems, or with
            // systems that have no properties, also yields the built-in list.
            return definitions.Any() ? definitions : GetBuiltInProperties();
        }

        private IEnumerable<Concepts.IExternalAttributeDefinition> GetBuiltInProperties()
        {
            return new List<Concepts.IExternalAttributeDefinition>
            {
                CreateBuiltInProperty("GlobalId"),
                CreateBuiltInProperty("Name"),
                CreateBuiltInProperty("Description"),
                CreateBuiltInProperty("ObjectType")
            };
        }
    }
}
