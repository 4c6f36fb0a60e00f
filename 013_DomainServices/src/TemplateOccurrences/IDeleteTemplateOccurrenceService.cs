using System.Collections.Generic;

namespace Domain.Services.TemplateOccurrences
{
	/// <summary>
	/// Contract for deleting template occurrences; the bool reports whether the delete succeeded.
	/// </summary>
	public interface IDeleteTemplateOccurrenceService
	{
		/// <summary>
		/// Deletes Occurrences
		/// </summary>
		/// <param name="occurrences">Occurrences to delete</param>
		/// <returns>True if delete succeded</returns>
		bool DeleteTemplateOccurrences(IEnumerable<TemplateOccurrence> occurrences);
	}
}
