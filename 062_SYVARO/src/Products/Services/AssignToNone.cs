/*
 * Null strategy: assigns nothing, touches no data, and reports success with no affected
 * occurrences.
 */
using System.Linq;
using Domain;
using Infrastructure.Data;

namespace SYVARO.Products.Services
{
	internal class AssignToNone : AssignProductImplementation
	{
		public override IAssignProductResult Assign(IProduct product)
		{
			return ResultContainer.Success(Enumerable.Empty<int>());
		}
	}
}
