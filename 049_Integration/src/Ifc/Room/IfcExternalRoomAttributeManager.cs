/*
 * Lists the attribute definitions that can be read from IFC rooms. Definitions come from the
 * properties of every IfcSpace in the current object store, with a fixed set of built-in attribute
 * names used as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Ifc.Base;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc.Room
{
    public class IfcExternalRoomAttributeManager: IfcExternalAttributeManager
    {
        public IfcExternalRoomAttributeManager(Func<IIfcObjectStore> getObjectStore)
            : base(getObjectStore)
        {
        }

        public override IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            var objectStore = this.GetObjectStore();
            // With no object store loaded, the five built-in names are returned, so callers always
            // get a non-empty list.
            if (objectStore == null) return this.GetBuiltInProperties();

            var exSpaces = objectStore.GetAll<IfcSpace>();
            var exProperties = exSpaces.SelectMany(s => ((IfcRoot) s).GetAllProperties());
            var exPropertiesMap = this.CreateExternalAttributeDefinition(exProperties);
            // When the spaces carry no properties at all, this falls back to the same built-in
            // names used when there is no store.
            if (exPropertiesMap.Any())
            {
                return exPropertiesMap;
            }

            return this.GetBuiltInProperties();
        }

        private IEnumerable<IExternalAttributeDefinition> GetBuiltInProperties()
        {
            return new List<IExternalAttributeDefinition>
            {
                CreateBuiltInProperty("GlobalId"),
                CreateBuiltInProperty("Name"),
                CreateBuiltInProperty("Description"),
                CreateBuiltInProperty("ObjectType"),
                CreateBuiltInProperty("LongName")
            };
        }
    }
}
