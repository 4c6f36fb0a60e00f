/*
 * Loads template occurrences from template_occurrence_view, using the alias
 * article_std_room_quantity. When reloading, the sub_id attribute is added to the base key
 * attributes. Union adds it only if it is not already there.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class TemplateOccurrenceMapperBuilderBase : DbItemMapperBuilderBase<TemplateOccurrence>
	{		
		public TemplateOccurrenceMapperBuilderBase(IDbItemMapper<TemplateOccurrence> mapper, ISqlExecuter executer) : base(mapper, executer)
		{
			FromPart = " FROM template_occurrence_view article_std_room_quantity ";
		}

		protected override IEnumerable<DbAttributeDefinition> GetKeyAttributesForReload()
		{
			return base.GetKeyAttributesForReload().Union(AttributeDefinitions.Where(d => d.StringId == "sub_id"));
		}
	}
}
