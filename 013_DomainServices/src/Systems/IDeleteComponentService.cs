using System.Collections.Generic;

namespace Domain.Services.Systems
{
	/// <summary>
	/// Contract for deleting component occurrences as one batch.
	/// </summary>
	public interface IDeleteComponentService
	{
		/// <summary>
		/// Deletes Occurrences
		/// </summary>
		/// <param name="occurrences">Occurrences to delete</param>
		/// <returns>True if delete succeded</returns>
		bool DeleteComponents ( IEnumerable<Occurrence> occurrences );
	}
}
