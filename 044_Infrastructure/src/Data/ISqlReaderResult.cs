/*
 * An ISqlResult that also carries a DbDataReader to read from.
 */
using System.Data.Common;

namespace Infrastructure.Data
{
	public interface ISqlReaderResult : ISqlResult
	{
		DbDataReader Reader { get; }
	}
}
