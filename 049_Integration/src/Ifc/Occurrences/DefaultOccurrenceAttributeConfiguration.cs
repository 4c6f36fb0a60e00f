/*
 * Builds the default attribute configuration for occurrences. It sets NeedsKey to false and adds
 * one element that maps the occurrence's ClassificationNumber property to the IFC Tag attribute as
 * the key element. It then builds and validates all elements against the given external attribute
 * manager.
 */
using IItemCache = Domain.Services.IItemCache;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.Ifc.Occurrences
{
	public class DefaultOccurrenceAttributeConfiguration : DefaultAttributeConfiguration
	{
		public DefaultOccurrenceAttributeConfiguration(string configType, IConfigurationAttributeDefinitionManager manager, IItemCache itemCache, IItemPropertyMapper<Occurrence> mapper, IExternalAttributeManager externalAttributeManager) : base(manager, configType, itemCache)
		{
			NeedsKey = false;

			var classication = mapper.GetProperty(x => x.ClassificationNumber);

			AddElement(classication.StringId, IfcConfigKey.ToKey("Tag"), AttributeConfigurationElementDirection.Key);

			// Runs after AddElement so that the Tag element is among the elements that get built
			// and validated.
			BuildAndValidateElements(externalAttributeManager);
		}
	}
}
