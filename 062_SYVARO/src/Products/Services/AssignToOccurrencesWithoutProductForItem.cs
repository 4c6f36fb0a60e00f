/*
 * Assigns a product, in a single UPDATE, to a chosen set of occurrences plus every occurrence of
 * one article that still has no product.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;

namespace SYVARO.Products.Services
{
	internal class AssignToOccurrencesWithoutProductForItem : AssignProductImplementation
	{
		private readonly ISqlExecuterWithParams sqlExecutor;
		private readonly IEnumerable<Occurrence> occurrences;
		private readonly Domain.Article article;

		public AssignToOccurrencesWithoutProductForItem(ISqlExecuterWithParams sqlExecutor, Domain.Article article, IEnumerable<Occurrence> occurrences)
		{
			this.sqlExecutor = sqlExecutor;
			this.article = article;
			this.occurrences = occurrences;
		}

		public override IAssignProductResult Assign(IProduct product)
		{
			// The two conditions are joined by OR: a listed occurrence is updated even if it
			// already has a product or belongs to another article, and the article's unassigned
			// occurrences are updated even if they are not listed.
			ISqlEnumerableResult result = sqlExecutor.ExecuteQuery(
				"UPDATE occurrence SET product_id=? WHERE occurrence_id = ANY(?) OR (article_id = ? AND product_id IS NULL) RETURNING occurrence_id", 
				product.Id,
				occurrences.Select(o => o.Id).ToArray(), 
				article.Id
			);

			List<int> successList = new List<int>();

			while (!result.EOF)
			{
				successList.Add(result.FieldGetIntByName("occurrence_id"));
				result.Skip(1);
			}

			if (!result.Success)
			{
				return ResultContainer.Failure();
			}

			return ResultContainer.Success(successList);
		}
	}
}
