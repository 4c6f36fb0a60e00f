/*
 * Supplies the external attribute definitions for occurrences from the IFC object store. It
 * gathers the properties of every IfcElement, including subtypes, and turns them into definitions.
 * When no store is available or no properties are found, it falls back to four built-in
 * attributes: GlobalId, Name, Description and Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Occurrences;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Integration.Ifc.Occurrences
{
	public class IfcExternalOccurrenceAttributeManager : IfcExternalAttributeManager
	{
		public IfcExternalOccurrenceAttributeManager(Func<IIfcObjectStore> getObjectStore) : base(getObjectStore)
		{
		}

		public override IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
		{
			var store = GetObjectStore();
			// With no store, callers still get the built-in list instead of an empty one.
			if (store == null)
				return GetBuiltInProperties();

            var allIfcObjectsWithPropSets = store.GetAllWithSubtypes<IfcElement>().AsListOrEmpty();
		    var propertiesFromPropSets = allIfcObjectsWithPropSets.SelectMany(s => s.GetAllProperties());
		    var external = CreateExternalAttributeDefinition(propertiesFromPropSets);

			// An IFC model whose elements carry no property sets ends up here and also gets the
			// built-in list.
			if (!external.Any())
			{
				return GetBuiltInProperties();
			}

			return external;
		}

		IEnumerable<IExternalAttributeDefinition> GetBuiltInProperties()
		{
			return new List<IExternalAttributeDefinition>
			{
				CreateBuiltInProperty("GlobalId"),
				CreateBuiltInProperty("Name"),
				CreateBuiltInProperty("Description"),
				CreateBuiltInProperty("Tag"),
			};
		}
	}
}
