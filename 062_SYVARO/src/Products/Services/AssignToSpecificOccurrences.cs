/*
 * Assigns a product to exactly the occurrences passed in, overwriting any existing product, and
 * returns the ids that the database reported as updated.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;

namespace SYVARO.Products.Services

{
	internal class AssignToSpecificOccurrences : AssignProductImplementation
	{
		private readonly ISqlExecuterWithParams sqlExecutor;
		private readonly IList<Occurrence> occurrences;

		public AssignToSpecificOccurrences(ISqlExecuterWithParams sqlExecutor, IList<Occurrence> occurrences)
		{
			this.sqlExecutor = sqlExecutor;
			this.occurrences = occurrences;
		}

		public override IAssignProductResult Assign(IProduct product)
		{
			// The ids go as one array parameter matched with ANY; an id with no matching row is
			// absent from the returned list, so that list can be shorter than the input.
			ISqlEnumerableResult result = sqlExecutor.ExecuteQuery(
				"UPDATE occurrence SET product_id=? WHERE occurrence_id = ANY(?) RETURNING occurrence_id",
				product.Id,
				occurrences.Select(o => o.Id).ToArray()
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
