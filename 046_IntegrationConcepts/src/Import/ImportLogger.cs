/*
 * Collects import errors in the order they are logged. Each error is wrapped with the row and
 * column context when the caller supplies one.
 */
using Integration.Concepts.Import.Data;
using Integration.Concepts.Import.Errors;
using System.Collections.Generic;

namespace Integration.Concepts.Import
{
	public sealed class ImportLogger
	{
		private readonly List<IImportErrorWithContext> errors;

		public ImportLogger()
		{
			errors = new List<IImportErrorWithContext>();
		}
		public bool HasErrors => errors.Count > 0;
		/// <summary>
		/// SaveEntities returns this same list as a successful result's errors.
		/// </summary>
		public IEnumerable<IImportErrorWithContext> Errors => errors;

		public void LogError(IImportError error)
		{
			errors.Add(new ImportErrorWithContext(error));
		}

		public void LogError(IImportError error, IImportDataContext context)
		{
			errors.Add(new ImportErrorWithContext(context, error));
		}
	}
}
