/*
 * Stores and removes the IFC GUIDs of an occurrence; removal works by occurrence id or by the
 * GUIDs. A delegate here resolves a key value to an Article.
 */
using System.Collections.Generic;

namespace Domain.Services.Occurrences
{
	public interface IOccurrenceIfcGuidPersister
	{
		void StoreInDb(int occurrenceId, IEnumerable<string> ifcGuids);

		void RemoveFromDb(int occurrenceId);
		void RemoveFromDb(IEnumerable<string> ifcGuids);
	}

	public delegate Article ResolveItemIdToObject(object keyValue);
}
