/*
 * Matches domain occurrences to external occurrences by IFC GlobalId. Match loads each
 * occurrence's stored guids from the database and finds the GlobalId attribute definition. It then
 * indexes the external elements by their GlobalId value and links each occurrence to every
 * external element whose GlobalId is among its guids.
 */
using Domain;
using Domain.Services;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.Model;
using System.Linq;
using System.Collections.Generic;

namespace Integration.Ifc.Occurrences
{
	public class OccurrenceMatcherByGuid : IMatcher<IExternalOccurrence, Occurrence>
	{
		private readonly OccurrenceGuidLoader guidLoader;
		private readonly IfcExternalOccurrenceAttributeManager externalAttributeManager;

		public OccurrenceMatcherByGuid(OccurrenceGuidLoader guidLoader, IfcExternalOccurrenceAttributeManager externalAttributeManager)
		{
			this.guidLoader = guidLoader;
			this.externalAttributeManager = externalAttributeManager;
		}

		public SyncMatchResult<IExternalOccurrence, Occurrence> Match(IEnumerable<Occurrence> galtenixItems, IEnumerable<IExternalOccurrence> externalElements, bool oneToMany = false)
		{
			// Runs first because the loop below reads each occurrence's Guids.
			guidLoader.LoadGuidsFromDb(galtenixItems);

			var matchResult = new SyncMatchResult<IExternalOccurrence, Occurrence>();

			var allExternalAttibutes = externalAttributeManager.GetAllExternalAttributeDefinitions().AsListOrEmpty();

			// If no definition has the GlobalId key, matching cannot work, so Match throws instead
			// of returning a partial result.
			var guidAttribute = allExternalAttibutes.FirstOrDefault(g => g.StringId == IfcConfigKey.ToKey("GlobalId"));
			if (guidAttribute == null)
			{
				throw new System.InvalidOperationException("The external occurrences needs a GlobalId attribute");
			}

			// ToDictionary throws if two external elements have the same GlobalId value or if one
			// has a null value. Lookups use the exact, case-sensitive string.
			var miscDict = externalElements.ToDictionary(i => i.GetElementValue(guidAttribute).StringValue);

			foreach (var doOccurrence in galtenixItems)
			{
				// An occurrence with no guids goes to OnlyGaltenix; one whose guids match no
				// element is in neither list.
				if (!doOccurrence.Guids.IsNullOrEmpty())
				{
					var link = new LinkedItemBase<IExternalOccurrence, Occurrence>()
					{
						GaltenixItem = doOccurrence,
					};

					var ifcOccurrences = new List<IExternalOccurrence>();

					foreach (var guid in doOccurrence.Guids)
					{
						if (miscDict.ContainsKey(guid.Guid))
						{
							ifcOccurrences.Add(miscDict[guid.Guid]);
						}
					}
					
					if (ifcOccurrences.Any())
					{
						// For example, an occurrence with guids A, B and C, where only A and C
						// exist externally, is linked to those two elements. The state is
						// LinkedOneToMany even when only one element matches.
						link.State = LinkedItemStates.LinkedOneToMany;
						link.ExternalElements = ifcOccurrences;
						matchResult.Linked.Add(link);
					}
				}
				else
				{
					matchResult.OnlyGaltenix.Add(doOccurrence);
				}
			}
			return matchResult;
		}
	}
}
