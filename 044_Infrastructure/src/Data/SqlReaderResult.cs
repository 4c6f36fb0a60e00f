/*
 * Reader result that is always successful: it wraps a DbDataReader, with Success set to true and
 * Error set to null, and none of these can be changed from outside.
 */
using System.Data.Common;

namespace Infrastructure.Data
{
	public class SqlReaderResult : ISqlReaderResult
	{
		public SqlReaderResult(DbDataReader reader)
		{
			Reader = reader;
			Success = true;
			Error = null;
		}

		public DbDataReader Reader { get; private set; }

		public bool Success { get; private set; }

		public DbException Error { get; private set; }
	}
}
