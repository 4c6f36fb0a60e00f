/*
 * Assigns a product only to those occurrences of one article that have no product yet; occurrences
 * already linked to a product keep their product.
 */
using System.Collections.Generic;
using Infrastructure.Data;
using Article = Domain.Article;

namespace SYVARO.Products.Services
{
	internal class AssignToAllWithoutProductForItem : AssignProductImplementation
	{
		private readonly ISqlExecuterWithParams sqlExecutor;
		private readonly Article article;

		public AssignToAllWithoutProductForItem(ISqlExecuterWithParams sqlExecutor,Article article)
		{
			this.sqlExecutor = sqlExecutor;
			this.article = article;
		}

		public override IAssignProductResult Assign(Domain.IProduct product)
		{
			ISqlEnumerableResult result = sqlExecutor.ExecuteQuery("UPDATE occurrence SET product_id=? WHERE article_id = ? AND product_id IS NULL RETURNING occurrence_id", product.Id, article.Id);

			List<int> successList = new List<int>();

			// Collects the id of each row the UPDATE returned; if the article has no unassigned
			// occurrences the list stays empty and, provided the query succeeded, an empty success
			// is returned.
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
