/*
 * Attribute definition manager for occurrences, which gives the generic base a
 * NonConfigAttributeIdTranslator along with the occurrence property mapper and the import
 * attribute provider.
 */
using Domain;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;

namespace Integration.Ifc.Occurrences
{
	public class OccurrenceConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<Occurrence>
	{
		public OccurrenceConfigurationAttributeDefinitionManager(IItemPropertyMapper<Occurrence> propertyMapper, SimpleImportAttributeProvider<Occurrence> importAttributesFactory)
			: base(new NonConfigAttributeIdTranslator(), propertyMapper, importAttributesFactory)
		{
		}
	}
}
