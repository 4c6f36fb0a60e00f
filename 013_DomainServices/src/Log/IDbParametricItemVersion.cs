/*
 * Pairs a parametric item with its version information.
 */
using Infrastructure.ORM;

namespace Domain.Services.Log
{
	public interface IDbParametricItemVersion
	{
		VersionInfo Version { get; }

		DbParametricItem Item { get; }
	}
}
