/*
 * Declares adding a sequence of Occurrences to one System, returning a bool.
 */
using System.Collections.Generic;

namespace Domain.Services.Systems
{
	public interface IAddOccurrencesToSystemService
	{
		bool AddOccurrencesToSystem(System system, IEnumerable<Occurrence> occurrences);
	}
}
