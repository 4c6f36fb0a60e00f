/*
 * Assigns a product to a given set of occurrences, plus every occurrence of one article that has
 * no product yet, in a single UPDATE. It reports the occurrence ids the database returned as a
 * success result, or gives a failure result.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;

namespace Desktop.Common.Dialogs.Product
{
  public class AssignToOccurrencesWithoutProductForItem : AssignProductImplementation
  {
    private readonly ISqlExecuterWithParams sqlExecutor;
    private readonly IEnumerable<Domain.Occurrence> occurrences;
    private readonly Domain.Article article;

    public AssignToOccurrencesWithoutProductForItem(ISqlExecuterWithParams sqlExecutor, Domain.Article article, IEnumerable<Domain.Occurrence> occurrences)
    {
      this.sqlExecutor = sqlExecutor;
      this.article = article;
      this.occurrences = occurrences;
    }

    public override IAssignProductResult Assign(Domain.IProduct product)
    {
      // Example: occurrences 5 and 7, with article 3 whose occurrences 9 and 12 lack a product,
      // return ids 5, 7, 9 and 12. Article 3's occurrences that already have a product keep it
      // unless they are listed.
      var result = sqlExecutor.ExecuteQueryParams("UPDATE occurrence SET product_id=? WHERE occurrence_id = ANY(?) OR (article_id = ? AND product_id IS NULL) RETURNING occurrence_id", product.Id, occurrences.Select(o => o.Id).ToArray(), article.Id);
      var affectedOccurrenceIds = new List<int>();
      while (!result.EOF)
      {
        affectedOccurrenceIds.Add(result.FieldGetIntByName("occurrence_id"));
        result.Skip(1);
      }

      return result.Success ? (IAssignProductResult)ResultContainer.Success(affectedOccurrenceIds) : ResultContainer.Failure();
    }
  }
}
