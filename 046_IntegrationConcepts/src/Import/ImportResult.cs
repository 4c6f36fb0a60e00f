/*
 * Outcome of an import or update: the entities saved and the errors logged.
 */
using Integration.Concepts.Import.Errors;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Concepts.Import
{
	public sealed class ImportResult<T>
	{
		public ImportResult(IEnumerable<T> affectedItems, IEnumerable<IImportErrorWithContext> errors)
		{
			AffectedItems = affectedItems;
			Errors = errors;
		}
		public IEnumerable<T> AffectedItems { get; }
		/// <summary>
		/// Both derived properties enumerate their sequences on every access.
		/// </summary>
		public int AffectedRows => AffectedItems.Count();
		public IEnumerable<IImportErrorWithContext> Errors { get; }
		public bool HasErrors => Errors.Any();
	}
}
