/*
 * Base for product-assignment strategies: each subclass's Assign picks its own occurrences and
 * reports success and the changed occurrence ids through the nested ResultContainer.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;

namespace SYVARO.Products.Services
{
	internal abstract class AssignProductImplementation : IAssignProduct
	{
		public abstract IAssignProductResult Assign(IProduct product);
		
		protected class ResultContainer : IAssignProductResult
		{
			public bool IsSuccessfull { get; private set; }
			public IEnumerable<int> AffectedOccurrenceIds { get; private set; }

			public static ResultContainer Success(IEnumerable<int> occurrenceIds)
			{
				return new ResultContainer
				{
					IsSuccessfull = true,
					AffectedOccurrenceIds = (occurrenceIds as IList<int>) ?? occurrenceIds.ToList()
				};
			}

			public static ResultContainer Failure()
			{
				return new ResultContainer
				{
					IsSuccessfull = false,
					AffectedOccurrenceIds = Enumerable.Empty<int>()
				};
			}
		}
	}
}
