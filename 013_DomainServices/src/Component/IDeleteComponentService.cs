/*
 * Deletes a set of occurrences and reports the outcome as a boolean.
 */
using System.Collections.Generic;

namespace Domain.Services.Component
{
	public interface IDeleteComponentService
	{
		bool DeleteComponents(IEnumerable<Occurrence> occurrences);
	}
}
