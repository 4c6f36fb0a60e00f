/*
 * Sets the product on exactly the listed occurrences in one UPDATE and collects the returned
 * occurrence ids. The result is a success holding those ids, or a failure.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;

namespace Desktop.Common.Dialogs.Product
{
  public class AssignToSpecificOccurrences : AssignProductImplementation
  {
    private readonly ISqlExecuterWithParams sqlExecutor;
    private readonly IList<Domain.Occurrence> occurrences;

    public AssignToSpecificOccurrences(ISqlExecuterWithParams sqlExecutor, IList<Domain.Occurrence> occurrences)
    {
      this.sqlExecutor = sqlExecutor;
      this.occurrences = occurrences;
    }

    public override IAssignProductResult Assign(Domain.IProduct product)
    {
      var result = sqlExecutor.ExecuteQueryParams("UPDATE occurrence SET product_id=? WHERE occurrence_id = ANY(?) RETURNING occurrence_id", product.Id, occurrences.Select(o => o.Id).ToArray());
      var affectedOccurrenceIds = new List<int>();
      // Reads one row per updated occurrence until EOF. An empty list sends an empty array, which
      // matches no rows, so a successful query gives a success with no ids.
      while (!result.EOF)
      {
        affectedOccurrenceIds.Add(result.FieldGetIntByName("occurrence_id"));
        result.Skip(1);
      }

      return result.Success ? (IAssignProductResult)ResultContainer.Success(affectedOccurrenceIds) : ResultContainer.Failure();
    }
  }
}
