/*
 * Supplies the custom multi-select conditions for articles: responsibility, budget group, and one
 * condition per item classification type. Each offers a "not set" choice and draws its options
 * from the item cache. Each is registered under the StringId of the related entity's Code
 * property, so a lookup for that attribute finds it.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.FilterConditions.Providers
{
	public class ArticleFilterGroupProvider : FilterGroupProviderBase<Article>, IPerspectiveFilterGroupProvider
	{
		private readonly IItemCache cache;
		private readonly IItemPropertyMapper<Article> articleMapper;

		public ArticleFilterGroupProvider(IItemCache cache, IItemPropertyMapper<Article> articleMapper)
		{
			this.cache = cache;
			this.articleMapper = articleMapper;
		}

		protected override IEnumerable<IFilterCondition> Populate()
		{
			var helper = new FilterConditionProviderHelper<Article>(this.articleMapper);

			// AllowEmptyValue is called before any PossibleValues read, so the cached choices
			// include the "not set" entry.
			var responsibility = helper.GetRelationConditionFromCache<Responsibility>(article => article.Responsibility, r => r.CodeAndName, this.cache).AllowEmptyValue();
			RegisterCustomFilterCondition(this.articleMapper.GetProperty(x => x.Responsibility.Code).StringId, responsibility);

			var standardModelBudgetGroup = helper.GetRelationConditionFromCache<BudgetGroup>(article => article.BudgetGroup, b => b.CodeAndName, this.cache).AllowEmptyValue();
			RegisterCustomFilterCondition(this.articleMapper.GetProperty(x => x.BudgetGroup.Code).StringId, standardModelBudgetGroup);

			var classificationTypes = new List<IFilterCondition>();

			// Each classification type gets its own extra mapper keyed by its Id. Because foreach
			// gives every iteration a fresh classificationType, each predicate below keeps only
			// the entries of its own type.
			foreach (var classificationType in this.cache.Items<ClassificationType>().Where(t => t.IsItemClassification))
			{
				var extraMapper = this.articleMapper.GetExtraRelatedMapper<ClassificationEntry>(classificationType.Id);
				var condition = helper.GetRelationConditionFromCache(extraMapper, entry => entry.CodeAndName, this.cache, entry => entry.ClassificationType.Equals(classificationType)).AllowEmptyValue();
				RegisterCustomFilterCondition(extraMapper.GetProperty(x => x.Code).StringId, condition);
				classificationTypes.Add(condition);
			}
			// The result lists responsibility first, then budget group, then the classification
			// conditions in cache order.
			return new List<IFilterCondition>() { responsibility, standardModelBudgetGroup }.Union(classificationTypes);
		}
	}
}
