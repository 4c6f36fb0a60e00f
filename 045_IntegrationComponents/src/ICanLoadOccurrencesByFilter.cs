using System.Collections.Generic;
using Infrastructure.ORM;

namespace Integration.Components
{
	/// <summary>
	/// Reads the planned occurrences that a database filter selects, without container wrapping.
	/// </summary>
	public interface ICanLoadOccurrencesByFilter
	{
		IEnumerable<Domain.Occurrence> LoadOccurrences(DbFilter filter);
	}
}
