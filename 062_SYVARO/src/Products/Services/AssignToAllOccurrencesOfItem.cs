/*
 * Assigns a product to every occurrence of one article, overwriting any product those occurrences
 * already had, and returns the ids of the updated rows.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.Data;
using Article = Domain.Article;

namespace SYVARO.Products.Services
{
	internal class AssignToAllOccurrencesOfItem : AssignProductImplementation
	{
		private readonly ISqlExecuterWithParams sqlExecutor;
		private readonly Article article;

		public AssignToAllOccurrencesOfItem(ISqlExecuterWithParams sqlExecutor, Article article)
		{
			this.sqlExecutor = sqlExecutor;
			this.article = article;
		}

		public override IAssignProductResult Assign(IProduct product)
		{
			ISqlEnumerableResult result = sqlExecutor.ExecuteQuery("UPDATE occurrence SET product_id=? WHERE article_id = ? RETURNING occurrence_id", product.Id, article.Id);

			List<int> successList = new List<int>();

			// Rows are read before Success is checked; if the query failed, the collected ids are
			// dropped and a failure result is returned.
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
