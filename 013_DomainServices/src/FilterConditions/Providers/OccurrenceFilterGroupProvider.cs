/*
 * Builds the occurrence filter conditions once per Populate call. The responsibility condition
 * comes first, followed by one condition for each cached classification type flagged for
 * occurrences. Each condition is registered under the string id of the mapped property it filters,
 * so it can later be found by that column.
 */
using Infrastructure.ORM.Property.Mapper;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.FilterConditions.Providers
{
	/// <summary>
	/// Pick-list filters for occurrences: responsibility and one filter per occurrence
	/// classification type, each with a "not set" choice, registered like the article ones.
	/// </summary>
	public class OccurrenceFilterGroupProvider : FilterGroupProviderBase<Occurrence>
	{
		private readonly IItemCache cache;
		private readonly IItemPropertyMapper<Occurrence> occurrenceMapper;

		public OccurrenceFilterGroupProvider(IItemCache cache, IItemPropertyMapper<Occurrence> occurrenceMapper)
		{
			this.cache = cache;
			this.occurrenceMapper = occurrenceMapper;
		}

		protected override IEnumerable<IFilterCondition> Populate()
		{
			var helper = new FilterConditionProviderHelper<Occurrence>(this.occurrenceMapper);

			// Choices are the cached responsibilities shown by CodeAndName, and AllowEmptyValue
			// adds the entry for occurrences that have none.
			var responsibility = helper.GetRelationConditionFromCache<Responsibility>(occurrence => occurrence.Responsibility, r => r.CodeAndName, this.cache).AllowEmptyValue();
			// Registered under the id of the Responsibility.Code property, not under the relation
			// itself.
			RegisterCustomFilterCondition(this.occurrenceMapper.GetProperty(x => x.Responsibility.Code).StringId, responsibility);

			var conditions = new List<IFilterCondition> { responsibility };
			// When no cached type is flagged for occurrences, the result holds only the
			// responsibility condition.
			foreach (var classificationType in this.cache.Items<ClassificationType>().Where(t => t.IsOccurrenceClassification))
			{
				// Each classification type has its own extra related mapper, found by the type's
				// id.
				var extraMapper = this.occurrenceMapper.GetExtraRelatedMapper<ClassificationEntry>(classificationType.Id);
				// The predicate limits the choices to entries of this classification type, so
				// entries of other types never appear in this condition.
				var condition = helper.GetRelationConditionFromCache(extraMapper, entry => entry.CodeAndName, this.cache, entry => entry.ClassificationType.Equals(classificationType)).AllowEmptyValue();
				RegisterCustomFilterCondition(extraMapper.GetProperty(x => x.Code).StringId, condition);
				conditions.Add(condition);
			}

			return conditions;
		}
	}
}
