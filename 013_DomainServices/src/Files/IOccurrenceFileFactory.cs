/*
 * Creates an occurrence file from a name, a temporary path and the linked occurrences.
 */
using System.Collections.Generic;

namespace Domain.Services.Files
{
	public interface IOccurrenceFileFactory
	{
		OccurrenceFile Create(string name, string path, IEnumerable<Occurrence> occurrences);
	}
}
