/*
 * Picks the attributes used for basic text search from every property group of a mapper. An
 * attribute qualifies only if it is a DbAttributeDefinition with text data, is not a foreign key
 * id, is not shown as rich text, is not a DynGui attribute and has a label or long label.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Property
{
	public class ItemPropertyMapperSearchColumnBuilder
	{
		private readonly IItemPropertyMapper mapper;

		public ItemPropertyMapperSearchColumnBuilder( IItemPropertyMapper mapper )
		{
			this.mapper = mapper;
		}

		public IEnumerable<DbAttributeDefinition> GetBasicSearchAttributeDefinition()
		{
			// The query is deferred, so the groups are read when the result is enumerated, not
			// when this method is called.
			return mapper.PropertyGroups.SelectMany( g => g.Attributes ).OfType<DbAttributeDefinition>().Where( TextAttributeFilter );
		}

		private static bool SearchableAttributesFilter( AttributeDefinition def )
		{
			return
				( def.AttributeType.DataType != AttributeDataType.ForeignKeyId ) &&
				( def.AsDisplayableAttributeDefinition().ControlType != ControlType.RichText ) &&
				!def.IsDynGui() &&
				( !string.IsNullOrEmpty( def.Label ) || !string.IsNullOrEmpty( def.LongLabel ) );
		}

		private static bool TextAttributeFilter( AttributeDefinition def )
		{
			return SearchableAttributesFilter( def ) && ( def.AttributeType.DataType == AttributeDataType.Text );
		}
	}
}
