using System.Collections.Generic;

namespace Domain.Services.File
{
	public interface IOccurrenceFileFactory : IAbstractFileFactory
	{
		/// <summary>
		/// Creates a file record linked to the given occurrences.
		/// </summary>
		OccurrenceFile Create(string name, string path, IEnumerable<Occurrence> occurrences);
	}
}
